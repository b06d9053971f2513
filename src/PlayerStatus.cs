using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The players' state in the game scene: their characters, statuses, golds and progress. It raises the
/// events that the HUD and the game over listen to.
/// </summary>
public class PlayerStatus : MonoBehaviour
{
    /// <summary>
    /// Standby is down, with a revive still to come.
    /// </summary>
    public enum CharacterStatus
    {
        Empty,
        Active,
        Standby,
        Dead
    }

    public static PlayerStatus instance;

    public CharacterStatus[] status = new CharacterStatus[4];
    public Stats[] playerStats = new Stats[4];
    public int[] playerGolds = new int[4];
    public GameProgress progress;

    public Action<bool> allDeadEvent;
    public Action cancelGameOverEvent;
    public Action uiRefreshEvent;

    void Awake()
    {
        instance = this;
        progress = GetComponent<GameProgress>();
    }

    /// <summary>
    /// The one way a player's status changes in play. The last Active player going down raises
    /// allDeadEvent, with whether a revive can still come; a player coming back raises
    /// cancelGameOverEvent.
    /// </summary>
    public void SetStatus(int playerIndex, CharacterStatus newStatus)
    {
        CharacterStatus oldStatus = status[playerIndex];
        status[playerIndex] = newStatus;
        if (uiRefreshEvent != null)
        {
            uiRefreshEvent();
        }
        if (newStatus == CharacterStatus.Active && oldStatus != CharacterStatus.Active)
        {
            if (cancelGameOverEvent != null)
            {
                cancelGameOverEvent();
            }
        }
        else if (oldStatus == CharacterStatus.Active && !status.Contains(CharacterStatus.Active))
        {
            if (allDeadEvent != null)
            {
                allDeadEvent(status.Contains(CharacterStatus.Standby));
            }
        }
    }
}
