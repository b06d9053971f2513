/*
 * Each frame, moves the camera to the mean position of the active players whose stats exist. The
 * camera keeps its own depth.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the camera over the middle of the active players.
/// </summary>
public class CameraFollowPlayer : MonoBehaviour
{
    void Update()
    {
        SetCameraPosition();
    }

    public void SetCameraPosition()
    {
        PlayerStatus players = PlayerStatus.instance;
        Vector3[] positions = Enumerable.Range(0, players.status.Length)
            .Where(i => players.status[i] == PlayerStatus.CharacterStatus.Active && players.playerStats[i] != null)
            .Select(i => players.playerStats[i].transform.position).ToArray();
        // With no active player, the camera stays where it was, and there is no division by zero.
        if (positions.Length == 0)
            return;
        // Sums the positions and scales by one over the count: players at (0,0) and (4,2) give
        // (2,1).
        Vector3 center = positions.Aggregate((a, b) => a + b) * (1f / positions.Length);
        transform.position = new Vector3(center.x, center.y, transform.position.z);
    }
}
