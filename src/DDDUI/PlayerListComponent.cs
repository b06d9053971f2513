using UnityEngine;
using DDDControl;

namespace DDDUI
{
    /// <summary>
    /// One lobby slot: it shows the join prompt, the profile select, the new profile panel or the ready view.
    /// </summary>
    public class PlayerListComponent : MonoBehaviour
    {
        public GameObject joinPanel;
        public ProfileSelect profileSelect;
        public GameObject newProfilePanel;
        public Ready ready;

        Player player;

        public void SetPlayer(Player newPlayer)
        {
            player = newPlayer;
            joinPanel.SetActive(false);
            profileSelect.gameObject.SetActive(true);
            profileSelect.SetPlayer(player, this);
        }

        public void SetNewProfile()
        {
            newProfilePanel.SetActive(true);
            newProfilePanel.GetComponentInChildren<VisualKeyboard>().SetPlayer(player, this);
        }

        /// <summary>
        /// Back before the profile step: the player leaves and the slot is free again.
        /// </summary>
        public void ReturnSelectCharacter()
        {
            profileSelect.gameObject.SetActive(false);
            PlayerManager.instance.players.Remove(player);
            GetComponentInParent<PlayerList>().SetEmpty(player);
            joinPanel.SetActive(true);
        }

        public void SetReady(int profileIndex)
        {
            ready.gameObject.SetActive(true);
            ready.Initialize(profileIndex, player, this);
        }

        public void ReturnSelectProfile(int profileIndex)
        {
            profileSelect.gameObject.SetActive(true);
            profileSelect.SetProfile(profileIndex);
        }
    }
}
