using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DDDControl
{
    /// <summary>
    /// The players who joined in the lobby, kept across scenes.
    /// </summary>
    public class PlayerManager : MonoBehaviour
    {
        public static PlayerManager instance;

        public List<Player> players = new List<Player>();

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool IsProfileUsed(Profile profile)
        {
            return players.Any(player => player.profile == profile);
        }
    }
}
