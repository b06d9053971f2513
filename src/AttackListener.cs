/*
 * Holds the two outcomes an attack can have: hit or ignored.
 */
using UnityEngine;

public class AttackListener : MonoBehaviour
{
    public enum AttackResultType
    {
        Hit,
        Ignored
    }
}
