using UnityEngine;
using UnityEngine.UI;
using DDDControl;

namespace DDDUI
{
    /// <summary>
    /// One player's panel: the profile's name in the player's colour, and HP and stamina bars.
    /// </summary>
    public class PlayerHUD : MonoBehaviour
    {
        public Text playerName;
        public RectTransform hpBar;
        public RectTransform staminaBar;

        Stats stats;

        public void SetHUD(Player player, Stats playerStats)
        {
            stats = playerStats;
            playerName.text = player.profile.name;
            playerName.color = PlayerColor.GetBrightColor(player.playerIndex);
            Update();
        }

        void Update()
        {
            if (stats == null)
                return;
            hpBar.localScale = new Vector3(Mathf.Clamp01(stats.currentHP / stats.currentStats.maxHP), 1, 1);
            staminaBar.localScale = new Vector3(Mathf.Clamp01(stats.currentStamina / stats.currentStats.maxStamina), 1, 1);
        }

        /// <summary>
        /// The item's picture in Resources/Items, else the blank placeholder there.
        /// </summary>
        public static Sprite GetImage(Item item)
        {
            Sprite image = Resources.Load<Sprite>("Items/" + item.name);
            return image != null ? image : Resources.Load<Sprite>("Items/blank");
        }
    }
}
