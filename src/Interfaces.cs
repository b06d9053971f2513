/*
 * Small contracts used between gameplay objects: things a player can activate or that show prompt
 * text, things that judge incoming attacks, things that accept a target, and a hitstop multiplier
 * source.
 */
using System;
using UnityEngine;

internal interface IHitStopMultiplier
{
    float hitStopMultiplier { get; }
}

/// <summary>
/// Adds a flag so an object can show its text while refusing activation.
/// </summary>
public interface IInteractableOrNot : Iinteractable, IShowingText
{
    bool isInteractable { get; }
}

public interface Iinteractable : IShowingText
{
    void Activate(PlayerControl control);
}

public interface IShowingText
{
    string DisplayText();
    Transform GetTransform();
}

public interface IHittable
{
    AttackListener.AttackResultType ValidateAttack(AttackData adata, Guid attackId);
}

public interface ITargetSeeker
{
    void SetTarget(Transform target);
}
