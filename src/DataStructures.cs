/*
 * Plain data containers shared across gameplay. They cover cutscene steps, dialogue lines, music
 * clips, projectile spread settings, spawn, floor and shop tables, skill and item text, accessory
 * and weapon definitions, consumables, attack parameters and loaded reserved actions. None has
 * behaviour. The types marked Serializable can be stored by Unity and edited in the Inspector when
 * used as fields of components or assets, while the others are only filled in code.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// Serializable lets Unity store arrays of these steps on a component and edit them in the
/// Inspector.
/// </summary>
[Serializable]
public struct CutsceneElement
{
    public Action action;
    public string message;

    /// <summary>
    /// The kinds of step a cutscene element can perform; each element pairs one action with a
    /// message string.
    /// </summary>
    public enum Action
    {
        PullCamera,
        ReturnCamera,
        FreezeAllCharacter,
        DefrostAllCharacter,
        ShowDialogue,
        ClearDialogue,
        AllowInput,
        SetTrigger,
        UpdateCamera,
        SetAnimationTrigger,
        StopMusic,
        StartMusic,
        FadeOutMusic,
        SetSkippable,
        SetUnskippable,
    }
}
public struct Dialogue
{
    public string key;
    public string speaker;
    public string text;
}
[Serializable]
public struct MusicClip
{
    public string name;
    public AudioClip clip;
}
[Serializable]
public struct ProjectileOption
{
    public string projectileName;
    public float randomness;
    public float deltaAngle;
    public int shotCount;
    public float initialDistance;
    public bool faceFront;
}
public struct SpawnData
{
    public string floor;
    public string name;
    public int max;
    public float cost;
}
public struct FloorData
{
    public int floorNumber;
    public List<int> roomCountPerZone;
}
public struct ShopData
{
    public string key;
    public int price;
    public float rate;
}
public struct SkillText
{
    public string name;
    public string text;
    public int floor;
}
public struct ItemDesciption
{
    public string name;
    public string text;
}
public struct AccessoryData
{
    public string name;
    public StatStruct spec;
    public string tag;
}
public struct ConsumableData
{
    public int maxStack;
    public float useTime;
    public string projectile;
    public string useEffect;
    public float stamina;
    public bool reusable;
    public string type;
}
/// <summary>
/// Describes one hit as passed to IHittable.ValidateAttack. It holds the attacker, where and in
/// which direction the hit lands, base and elemental damage with their multipliers, and the
/// feedback values: shake, knockback, stun and hitstop.
/// </summary>
public struct AttackData
{
    public Stats attacker;
    public Vector2 attackPosition;
    public Vector2 attackDirection;
    public float damageMultiplier;
    public float elementalMultiplier;
    public float damage;
    public float fireDamage;
    public float iceDamage;
    public float lightningDamage;
    public float shakeTime;
    public bool ignoreDefense;
    public float knockBack;
    public float stun;
    public float hitStop;
    public bool enemyOnly;
    public bool repeat;
    public float repeatPerSecond;
}

public struct WeaponData
{
    public string weaponType;
    public string rightHandModel;
    public string leftHandModel;
    public string effectOverrideBasic;
    public string effectOverrideSmall;
    public string tag;
}

/// <summary>
/// Per-move tuning, all expressed as multipliers and feedback values rather than absolute damage.
/// </summary>
public struct Attack
{
    public float damageMultiplier;
    public float stunMultiplier;
    public float elementalMultiplier;
    public float shakeTime;
    public string effect;
    public float hitstop;
    public bool ignoreDefense;
    public float knockBack;
}

/// <summary>
/// The lowercase forms event and string are C# keywords, so these field names could not be written
/// that way without an @ prefix.
/// </summary>
public struct LoadedReservedAction
{
    public string Event;
    public string String;
    public float Value;
}
