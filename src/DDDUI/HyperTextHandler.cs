/*
 * Chooses one of three HyperText style sets from the input device: keyboard when no joystick is
 * present, playstation when the first joystick's name contains "PlayStation", and xbox otherwise.
 * SetDeviceType checks one Rewired player's joysticks when called, and with automatic set, Update
 * checks every connected joystick each frame.
 */
using Candlelight.UI;
using Rewired;
using UnityEngine;

namespace DDDUI
{
    public class HyperTextHandler : MonoBehaviour
    {
        public HyperTextStyles playstation;
        public HyperTextStyles xbox;
        public HyperTextStyles keyboard;

        public bool automatic;

        HyperText text;

        public void SetDeviceType(Player input)
        {
            // The component is fetched here, so this works even before Update has run.
            text = GetComponent<HyperText>();
            if (input.controllers.Joysticks.Count == 0)
                text.Styles = keyboard;
            else if (input.controllers.Joysticks[0].name.Contains("PlayStation"))
                text.Styles = playstation;
            else
                text.Styles = xbox;
        }

        private void Update()
        {
            if (automatic)
            {
                text = GetComponent<HyperText>();
                // Counts joysticks known to ReInput as a whole, not only those assigned to a
                // player.
                int joystickCount = ReInput.controllers.GetControllerCount(ControllerType.Joystick);

                if (joystickCount == 0)
                    text.Styles = keyboard;
                else if (ReInput.controllers.GetControllerNames(ControllerType.Joystick)[0].Contains("PlayStation"))
                    text.Styles = playstation;
                else
                    text.Styles = xbox;
            }
        }
    }
}
