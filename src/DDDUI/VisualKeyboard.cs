using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DDDControl;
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
    /// The slot's player moves the focus with Horizontal, types the focused letter with Accept, erases
    /// with Cancel and saves the new profile with Use.
    /// </summary>
    public class VisualKeyboard : MonoBehaviour
    {
        public string keys = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        public Text profileName;
        public Color keyColor = Color.white;
        public Color focusedKeyColor = Color.red;
        PlayerListComponent listComponent;
        Player player;
        int focusedKey;
        /// <summary>
        /// Skips the first Update after enabling, so the Use press that opened this panel is not
        /// read again here.
        /// </summary>
        bool skippingThisFrame;

        void Start()
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                // The child at index i gets keys[i]. Having more children than characters throws
                // an index error.
                transform.GetChild(i).SendMessage("SetLetter", keys[i], SendMessageOptions.DontRequireReceiver);
            }
        }

        public void SetPlayer(Player newPlayer, PlayerListComponent list)
        {
            player = newPlayer;
            listComponent = list;
        }

        void OnEnable()
        {
            skippingThisFrame = true;
            profileName.text = string.Empty;
            Focus(0);
        }

        void Focus(int index)
        {
            focusedKey = index;
            VisualKey[] visualKeys = GetComponentsInChildren<VisualKey>();
            for (int i = 0; i < visualKeys.Length; i++)
                visualKeys[i].letter.color = i == index ? focusedKeyColor : keyColor;
        }

        void Update()
        {
            if (skippingThisFrame)
            {
                skippingThisFrame = false;
                return;
            }

            Rewired.Player input = player.control;
            if (input.GetButtonDown("Use"))
            {
                // An empty name, or one that a saved profile already has, is refused with a shake
                // and nothing is saved.
                if (profileName.text.Length == 0 || ProfileManager.profiles.Any(profile => profile.name == profileName.text))
                {
                    iTween.ShakePosition(listComponent.newProfilePanel, Vector2.one * 0.2f, 0.3f);
                }
                else
                {
                    ProfileManager.profiles.Add(new Profile { name = profileName.text });
                    ProfileManager.Save();
                    listComponent.newProfilePanel.SetActive(false);
                    listComponent.ReturnSelectProfile(ProfileManager.profiles.Count - 1);
                }
            }
            else if (input.GetButtonDown("Cancel"))
            {
                // Cancel erases the last letter; with nothing typed it goes back to the profile select.
                if (profileName.text.Length > 0)
                {
                    profileName.text = profileName.text.Remove(profileName.text.Length - 1);
                }
                else
                {
                    listComponent.newProfilePanel.SetActive(false);
                    listComponent.profileSelect.gameObject.SetActive(true);
                }
            }
            else if (input.GetNegativeButtonDown("Horizontal") && focusedKey > 0)
            {
                Focus(focusedKey - 1);
            }
            else if (input.GetButtonDown("Horizontal") && focusedKey < transform.childCount - 1)
            {
                Focus(focusedKey + 1);
            }
            else if (input.GetButtonDown("Accept"))
            {
                profileName.text += keys[focusedKey];
            }
        }
    }
}
