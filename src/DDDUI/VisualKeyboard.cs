using UnityEngine;
using UnityEngine.UI;
namespace DDDUI
{
    public class VisualKey : MonoBehaviour
    {
        public Text letter;
        Button button;

        public void SetLetter(char letterToSet)
        {
            letter.text = letterToSet.ToString();
        }
    }
    /// <summary>
    /// Gives each child key one letter from keys, in child order.
    /// </summary>
    public class VisualKeyboard : MonoBehaviour
    {
        public string keys = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        void Start()
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                // The child at index i gets keys[i]. Having more children than characters throws
                // an index error.
                transform.GetChild(i).SendMessage("SetLetter", keys[i], SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
