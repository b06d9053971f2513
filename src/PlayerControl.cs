using UnityEngine;

/// <summary>
/// On a player's character.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    public int playerIndex;
}
