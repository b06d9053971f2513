// Stand-in for Candlelight's HyperText (Candlelight.UI): a Text whose link and tag styles come from a
// HyperTextStyles asset. No rendering: the styles in use are kept for the game's code and the host to read.
using UnityEngine;
using UnityEngine.UI;

namespace Candlelight.UI
{
    public class HyperText : Text
    {
        public HyperTextStyles Styles;
    }

    public class HyperTextStyles : ScriptableObject { }
}
