using UnityEngine;

/// <summary>
/// Stands where a downed player waits to be revived.
/// </summary>
public class ReviveStandby : MonoBehaviour
{
}
