namespace DDDControl
{
    /// <summary>
    /// One joined player: its slot, its controller and its profile.
    /// </summary>
    public class Player
    {
        public int playerIndex;
        public string name;
        public Rewired.Player control;
        public Profile profile;
    }
}
