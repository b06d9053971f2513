using UnityEngine;

/// <summary>
/// On the root of a room prefab: the room's size, doors and role in the layout.
/// </summary>
public class RoomComponent : MonoBehaviour
{
    public RoomData roomData;
}
