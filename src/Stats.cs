using System;
using UnityEngine;

[Serializable]
public struct StatStruct
{
    public float maxHP;
    public float maxStamina;
}

/// <summary>
/// A character's stats, a player's or an enemy's.
/// </summary>
public class Stats : MonoBehaviour
{
    public float currentHP;
    public float currentStamina;
    public StatStruct currentStats;
}
