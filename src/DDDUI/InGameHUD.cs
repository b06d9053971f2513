/*
 * Registers itself as the static instance and as PlayerStatus's UI refresh callback, and hides all
 * player HUDs at start. SetHPBar and SetStaminaBar keep one bar per target in static dictionaries.
 * A repeat call restarts the existing bar's timer, while a first call instantiates the prefab
 * under this HUD. SetUpHUD creates four PlayerInfo objects on first use, then shows the HUD of
 * each present player and fills it for active ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;

namespace DDDUI
{
    public class InGameHUD : MonoBehaviour
    {
        public PlayerHUD[] huds;
        [System.NonSerialized]
        public PlayerInfo[] infos;

        public GameObject hpBarPrefab;
        public GameObject staminaBarPrefab;

        /// <summary>
        /// Static, so entries outlive this component. HPBar removes its own entry when it destroys
        /// itself.
        /// </summary>
        public static Dictionary<Transform, HPBar> usedHPBars =
            new Dictionary<Transform, HPBar>();
        public static Dictionary<Transform, StaminaBar> usedStaminaBars =
            new Dictionary<Transform, StaminaBar>();

        public static InGameHUD instance;

        private void Start()
        {
            PlayerStatus.instance.uiRefreshEvent = SetUpHUD;

            instance = this;

            foreach(var hud in huds)
                hud.gameObject.SetActive(false);
        }

        /// <summary>
        /// Attach HPBar to target transform.
        /// </summary>
        /// <param name="targetTransform">Transform to attach the HPBar on</param>
        /// <param name="stats">The target's current stat</param>
        public static void SetHPBar(Transform targetTransform, Stats stats)
        {
            // On refresh, the new stats argument is ignored, and the bar keeps the stats it was
            // first given.
            if (usedHPBars.ContainsKey(targetTransform))
            {
                usedHPBars[targetTransform].Refresh();
                return;
            }
                

            // The prefab is loaded from Resources only when the inspector field is empty.
            if(instance.hpBarPrefab == null)
                instance.LoadHPPrefab();

            GameObject go = Instantiate(instance.hpBarPrefab);
            go.transform.SetParent(instance.transform);
            // SetParent keeps world transform by default, which changes local scale, so scale is
            // reset to one.
            go.transform.localScale = Vector3.one;
            HPBar bar = go.GetComponent<HPBar>();
            bar.SetTarget(targetTransform, stats);

            usedHPBars.Add(targetTransform, bar);
        }

        /// <summary>
        /// Attach StaminaBar to target transform.
        /// </summary>
        /// <param name="targetTransform">Transform to attach the StaminaBar on</param>
        /// <param name="stats">The target's current stat</param>
        public static void SetStaminaBar(Transform targetTransform, Stats stats)
        {
            if (usedStaminaBars.ContainsKey(targetTransform))
            {
                usedStaminaBars[targetTransform].Refresh();
                return;
            }


            if (instance.staminaBarPrefab == null)
                instance.LoadStaminaPrefab();

            GameObject go = Instantiate(instance.staminaBarPrefab);
            go.transform.SetParent(instance.transform);
            go.transform.localScale = Vector3.one;
            StaminaBar bar = go.GetComponent<StaminaBar>();
            bar.SetTarget(targetTransform, stats);

            usedStaminaBars.Add(targetTransform, bar);
        }

        void LoadHPPrefab()
        {
            hpBarPrefab = Resources.Load<GameObject>("HPbar");
        }

        void LoadStaminaPrefab()
        {
            staminaBarPrefab = Resources.Load<GameObject>("StaminaBar");
        }

        /// <summary>
        /// Set the HUD in the UI.
        /// </summary>
        public void SetUpHUD()
        {
            if (infos == null)
                InstantiateInfo();

            foreach(var player in DDDControl.PlayerManager.instance.players)
            {
                if (player == null)
                    continue;

                // Every present player's HUD is shown, but only players with Active status get it
                // filled below.
                huds[player.playerIndex].gameObject.SetActive(true);

                if (PlayerStatus.instance.status[player.playerIndex] != 
                    PlayerStatus.CharacterStatus.Active)
                    continue;

                Debug.Log("Setting HUD... : " + player.name);
                huds[player.playerIndex].SetHUD(player, 
                    PlayerStatus.instance.playerStats[player.playerIndex]);
                infos[player.playerIndex].SetInfo(
                    PlayerStatus.instance.playerStats[player.playerIndex].GetComponent<PlayerControl>());
            }
        }

        void InstantiateInfo()
        {
            // Exactly four slots, so playerIndex must be 0 to 3 here and in huds.
            infos = new PlayerInfo[4];
            for(int i = 0; i < infos.Length; i++)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("playerInfo"));
                // Passing false keeps the prefab's local position, rotation and scale.
                go.transform.SetParent(transform, false);
                infos[i] = go.GetComponent<PlayerInfo>();
            }
        }
    }
}
