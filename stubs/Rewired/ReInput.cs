// Stand-in for Rewired, the input device layer: four players and the System player, their buttons by action
// name, and joysticks. The host's side presses and releases buttons and plugs in joysticks; a button is
// "down" only in the frame in which it went down.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Joystick
    {
        public string name;
    }

    public class Player
    {
        public string name;
        public readonly ControllerHelper controllers = new ControllerHelper();
        readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
        HashSet<string> down = new HashSet<string>();

        public class ControllerHelper
        {
            public readonly List<Joystick> Joysticks = new List<Joystick>();
        }

        static string Key(string action, bool negative) => negative ? "-" + action : action;

        /// <summary>The host's side: the button goes down in the next frame and stays held until Release.</summary>
        public void Press(string action, bool negative = false)
        {
            held.Add(Key(action, negative));
            pressed.Add(Key(action, negative));
        }

        public void Release(string action, bool negative = false) => held.Remove(Key(action, negative));

        internal void NextFrame()
        {
            down = new HashSet<string>(pressed);
            pressed.Clear();
        }

        public bool GetButtonDown(string actionName) => down.Contains(actionName);
        public bool GetButton(string actionName) => held.Contains(actionName);
        public bool GetNegativeButtonDown(string actionName) => down.Contains(Key(actionName, true));
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();

        public class PlayerHelper
        {
            internal readonly List<Player> all = new List<Player>();
            /// <summary>The four players, then the System player.</summary>
            public IList<Player> AllPlayers => all;
            public IList<Player> GetPlayers(bool includeSystemPlayer = false) => all.Where(p => includeSystemPlayer || p.name != "System").ToList();
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            public int GetControllerCount(ControllerType type) => type == ControllerType.Joystick ? joysticks.Count : 1;
            public string[] GetControllerNames(ControllerType type) =>
                type == ControllerType.Joystick ? joysticks.Select(j => j.name).ToArray() : new[] { type.ToString() };

            /// <summary>The host's side: plugs in a joystick and gives it to a player.</summary>
            public Joystick Connect(string name, Player owner)
            {
                var joystick = new Joystick { name = name };
                joysticks.Add(joystick);
                owner.controllers.Joysticks.Add(joystick);
                return joystick;
            }
        }

        internal static void NextFrame() => players.all.ForEach(p => p.NextFrame());

        internal static void Reset()
        {
            players.all.Clear();
            for (int i = 0; i < 4; i++) players.all.Add(new Player { name = "Player" + i });
            players.all.Add(new Player { name = "System" });
            controllers.joysticks.Clear();
        }

        static ReInput() => Reset();
    }
}
