using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stages cleared in this run, and the golds and statuses that a Continue goes back to.
/// </summary>
public class GameProgress : MonoBehaviour
{
    public enum Stages
    {
        tutorial,
        dungeon,
        ice,
        lava,
        city,
        @void
    }

    public List<Stages> clearedStages = new List<Stages>();

    int[] savedGolds;
    PlayerStatus.CharacterStatus[] savedStatus;

    public void AddClearedStage(string stageName)
    {
        clearedStages.Add((Stages)Enum.Parse(typeof(Stages), stageName));
    }

    public void SaveState()
    {
        savedGolds = (int[])PlayerStatus.instance.playerGolds.Clone();
        savedStatus = (PlayerStatus.CharacterStatus[])PlayerStatus.instance.status.Clone();
    }

    public void LoadState()
    {
        savedGolds.CopyTo(PlayerStatus.instance.playerGolds, 0);
        savedStatus.CopyTo(PlayerStatus.instance.status, 0);
    }
}
