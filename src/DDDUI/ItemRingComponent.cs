/*
 * Shows one item's sprite, looked up through PlayerHUD.GetImage, and keeps that image upright
 * while the parent ring rotates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class ItemRingComponent : MonoBehaviour
    {

        Image child;

        public void SetItemImage(Item item)
        {
            if (child == null)
                child = GetComponentInChildren<Image>(true);
            child.sprite = PlayerHUD.GetImage(item);
        }

        void Update()
        {
            child.transform.rotation = Quaternion.identity;
        }
    }
}
