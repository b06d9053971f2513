/*
 * Names the three states a lobby player slot can be in.
 */
using UnityEngine;
namespace DDDUI
{
    public enum LobbyPlayerStatus
    {
        Empty = 0,
        Selected = 1,
        Ready = 2
    }
}
