using UnityEngine;

/// <summary>
/// Marks a door marker as a locked door, which JointMarker hides and brings back.
/// </summary>
public class LockedDoor : MonoBehaviour
{
}
