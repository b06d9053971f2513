using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    /// <summary>
    /// The player's number over its character, in the player's colour. It hides while it has no character.
    /// </summary>
    public class PlayerInfo : MonoBehaviour
    {
        public Text label;

        Transform target;

        public void SetInfo(PlayerControl control)
        {
            target = control.transform;
            label.text = (control.playerIndex + 1).ToString() + "P";
            label.color = PlayerColor.GetBrightColor(control.playerIndex);
            gameObject.SetActive(true);
            Update();
        }

        void Update()
        {
            if (target == null)
            {
                gameObject.SetActive(false);
                return;
            }
            GetComponent<RectTransform>().anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }
    }
}
