using System;
using System.Linq;
using UnityEngine;
using Rewired;
using DDDControl;
using Player = DDDControl.Player;

namespace DDDUI
{
    /// <summary>
    /// The lobby's four slots. A controller's Accept joins the first free slot; the countdown runs while every
    /// joined player is ready.
    /// </summary>
    public class PlayerList : MonoBehaviour
    {
        public PlayerListComponent[] slots;
        public LobbyPlayerStatus[] statuses = new LobbyPlayerStatus[4];
        public Countdown countdown;

        void Update()
        {
            // Once the countdown has reached 0 and the game is loading, nobody joins.
            if (countdown.loadingStage)
                return;
            foreach (Rewired.Player input in ReInput.players.GetPlayers())
            {
                if (!input.GetButtonDown("Accept") || PlayerManager.instance.players.Any(player => player.control == input))
                    continue;
                int slot = Array.IndexOf(statuses, LobbyPlayerStatus.Empty);
                if (slot < 0)
                    return;
                var newPlayer = new Player { playerIndex = slot, name = input.name, control = input };
                PlayerManager.instance.players.Add(newPlayer);
                statuses[slot] = LobbyPlayerStatus.Selected;
                countdown.DisableCountdown();
                slots[slot].SetPlayer(newPlayer);
            }
        }

        public void SetReady(Player player)
        {
            statuses[player.playerIndex] = LobbyPlayerStatus.Ready;
            StartCountdownIfAllReady();
        }

        /// <summary>
        /// Refused once the game is loading, so Ready's Smash stops before the profile is taken off.
        /// </summary>
        public void SetNotReady(Player player)
        {
            if (countdown.loadingStage)
                throw new InvalidOperationException("The game is loading");
            statuses[player.playerIndex] = LobbyPlayerStatus.Selected;
            countdown.DisableCountdown();
        }

        /// <summary>
        /// The slot is free again; the players left, if any, may all be ready.
        /// </summary>
        public void SetEmpty(Player player)
        {
            statuses[player.playerIndex] = LobbyPlayerStatus.Empty;
            StartCountdownIfAllReady();
        }

        /// <summary>
        /// The countdown starts when there are joined players and every one of them is ready.
        /// </summary>
        void StartCountdownIfAllReady()
        {
            if (statuses.Contains(LobbyPlayerStatus.Ready) && !statuses.Contains(LobbyPlayerStatus.Selected))
                countdown.SetCountdown();
        }
    }
}
