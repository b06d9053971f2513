/*
 * Drives the per-player profile step of the lobby through two panels that hand control back and
 * forth via a PlayerListComponent. ProfileSelect reads the slot player's Rewired input each frame.
 * Horizontal scrolls through ProfileManager.profiles. Use opens new-profile creation. Cancel goes
 * back to character select. Accept assigns the profile and moves on to the Ready panel, or shakes
 * if the profile is taken or none exist. Ready shows the chosen profile and registers the player
 * as ready with its parent PlayerList; Smash undoes all of that and returns to profile selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;
using Player = DDDControl.Player;
namespace DDDUI
{
    public class ProfileSelect : MonoBehaviour
    {
        public Text profileName;
        public Text playerIndex;
        public GameObject leftArrow;
        public GameObject rightArrow;
        public HyperTextHandler text;
        public Color availableProfileColor;
        public Color usedProfileColor;
        PlayerListComponent listComponent;
        Player player;
        /// <summary>
        /// Index into ProfileManager.profiles; it is kept between 0 and Count - 1 by the arrow
        /// checks in Update.
        /// </summary>
        int currentProfileIndex;
        /// <summary>
        /// Set on enable so the first Update is ignored, and the button press that opened this
        /// panel is not read a second time here.
        /// </summary>
        bool skippingThisFrame;

        public void SetPlayer(Player newPlayer, PlayerListComponent list)
        {
            listComponent = list;
            player = newPlayer;
            // With no saved profiles there is nothing to index, so SetProfile is skipped and a
            // placeholder in the used colour is shown instead.
            if (ProfileManager.profiles.Count == 0)
            {
                profileName.text = "Empty";
                profileName.color = usedProfileColor;
            }
            else
            {
                SetProfile(0);
            }
            // playerIndex is zero-based, so player 0 is labelled "1P".
            playerIndex.text = (player.playerIndex + 1).ToString() + "P";
            playerIndex.color = PlayerColor.GetBrightColor(player.playerIndex);
            text.SetDeviceType(player.control);
        }

        public void SetProfile(int index)
        {
            profileName.text = ProfileManager.profiles[index].name;
            currentProfileIndex = index;
            // Each arrow shows only when a move that way is possible; with 3 profiles at index 2,
            // the left arrow is on and the right one is off.
            leftArrow.SetActive(currentProfileIndex > 0);
            rightArrow.SetActive(currentProfileIndex < (ProfileManager.profiles.Count - 1));
        }

        private void OnEnable()
        {
            skippingThisFrame = true;
        }

        private void Update()
        {
            if (skippingThisFrame)
            {
                skippingThisFrame = false;
                return;
            }

            Rewired.Player input = player.control;
            bool profileUsed = false;
            if (ProfileManager.profiles.Count != 0)
            {
                // Checked every frame, since another player can claim this profile while it is on
                // screen.
                profileUsed = DDDControl.PlayerManager.instance.IsProfileUsed(ProfileManager.profiles[currentProfileIndex]);
                if (profileUsed)
                {
                    profileName.color = usedProfileColor;
                }
                else
                {
                    profileName.color = availableProfileColor;
                }
            }

            if (input.GetButtonDown("Use"))
            {
                gameObject.SetActive(false);
                listComponent.SetNewProfile();
            }
            else if (input.GetButtonDown("Cancel"))
            {
                listComponent.ReturnSelectCharacter();
            }
            else if (input.GetNegativeButtonDown("Horizontal") && currentProfileIndex > 0)
            {
                // The prefix decrement already updates the field; SetProfile then writes the same
                // value and refreshes the name and arrows.
                SetProfile(--currentProfileIndex);
            }
            else if (input.GetButtonDown("Horizontal") && currentProfileIndex < (ProfileManager.profiles.Count - 1))
            {
                SetProfile(++currentProfileIndex);
            }
            else if (input.GetButtonDown("Accept"))
            {
                // Accept is refused when another player has this profile or when the list is
                // empty, because there is nothing valid to assign.
                if (profileUsed || ProfileManager.profiles.Count == 0)
                {
                    iTween.ShakePosition(gameObject, Vector2.one * 0.2f, 0.3f);
                }
                else
                {
                    gameObject.SetActive(false);
                    player.profile = ProfileManager.profiles[currentProfileIndex];
                    listComponent.SetReady(currentProfileIndex);
                }
            }
        }
    }

    public class Ready : MonoBehaviour
    {
        public Text profileName;
        public Text inputType;
        public HyperTextHandler text;
        int profileIndex;
        Player player;
        PlayerListComponent listComponent;

        public void Initialize(int _profileIndex, Player _player, PlayerListComponent list)
        {
            profileName.text = ProfileManager.profiles[_profileIndex].name;
            profileIndex = _profileIndex;
            player = _player;
            listComponent = list;

            text.SetDeviceType(player.control);
            // Tells the enclosing PlayerList this player is ready; the Smash branch in Update
            // reverses this with SetNotReady.
            GetComponentInParent<PlayerList>().SetReady(player);
            inputType.text = (player.playerIndex + 1).ToString() + "P";
            inputType.color = PlayerColor.GetBrightColor(player.playerIndex);
        }

        void Start()
        {
            // Start runs before the first Update, so a panel that was never given a player hides
            // itself here before Update could use the null player.
            if (player == null)
            {
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (player.control.GetButtonDown("Smash"))
            {
                try
                {
                    GetComponentInParent<PlayerList>().SetNotReady(player);
                    // Hands the stored profile index back, so the profile select resumes from the
                    // profile this player had chosen.
                    listComponent.ReturnSelectProfile(profileIndex);
                    player.profile = null;
                    gameObject.SetActive(false);
                }
                catch
                {

                }
            }
        }
    }
}
