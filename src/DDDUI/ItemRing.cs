/*
 * Shows a ring of inventory icons over a target's screen position. SetItemRing caches the child
 * components and hides the ring. RefreshItemRing spaces one component per item evenly around the
 * circle and shows the first item's name. RotateItemRing shows the ring and turns its container
 * back one step, and Update eases it to zero each frame, giving a one-slot spin. While visible,
 * the ring hides itself one second after the last refresh or rotation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class ItemRing : MonoBehaviour
    {

        public Transform target;

        ItemRingComponent[] components;
        Text itemName;

        public void SetItemRing(Transform _target)
        {
            components = GetComponentsInChildren<ItemRingComponent>();
            itemName = GetComponentInChildren<Text>();
            target = _target;

            gameObject.SetActive(false);
        }

        public void RefreshItemRing(ItemSlot<Weapon> inventory)
        {
            if (gameObject.activeSelf)
            {
                CancelInvoke("DisableSelf");
                Invoke("DisableSelf", 1);
            }

            // Step angle per item; for example, 4 items give 90, placing item i at -90 × i
            // degrees.
            float rotationDegree = 360f / inventory.Count;
            int i = 0;

            foreach (Item item in inventory)
            {
                components[i].gameObject.SetActive(true);
                components[i].SetItemImage(item);
                components[i].transform.localRotation = 
                    Quaternion.Euler(0, 0, -1 * rotationDegree * i);
                i++;
            }

            // Components beyond the item count are hidden.
            for (; i < components.Length; i++)
                components[i].gameObject.SetActive(false);
            
            if(inventory.Count != 0)
                itemName.text = GetItemDisplayName(inventory.Peek());
            else
                itemName.text = string.Empty;
        }

        string GetItemDisplayName(Item item)
        {
            // Type checks run in order and the first match wins. An item of no listed type shows
            // its bare name.
            if(item is Weapon)
                return string.Format(LangDB.dictionary["useItem_weapon"], item.name);

            if (item is Potion)
                return string.Format(LangDB.dictionary["useItem_potion"], item.name);

            if (item is Throwable)
                return string.Format(LangDB.dictionary["useItem_throw"], item.name);

            if (item is Accessory)
                return string.Format(LangDB.dictionary["useItem_accessory"], item.name);

            return item.name;
        }

        public void RotateItemRing(ItemSlot<Weapon> inventory)
        {
            gameObject.SetActive(true);
            // Calling Update at once positions the ring in this same call instead of on the next
            // frame.
            Update();

            CancelInvoke("DisableSelf");
            Invoke("DisableSelf", 1);

            float rotationDegree = 0;

            // With one item or none, the step stays 0, so the ring does not turn.
            if (inventory.Count > 1)
                rotationDegree = 360f / inventory.Count;

            components[0].transform.parent.rotation = Quaternion.Euler(0, 0, -1 * rotationDegree);
        }

        public void DisableSelf()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            // Eases the container's rotation back toward zero over about one second, undoing the
            // offset set by RotateItemRing.
            iTween.RotateUpdate(components[0].transform.parent.gameObject, Vector3.zero, 1);
            GetComponent<RectTransform>().anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }
    }
}
