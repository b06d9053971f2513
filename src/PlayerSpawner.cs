using System.Linq;
using UnityEngine;
using DDDControl;

/// <summary>
/// In the starting room: where the players' characters come in.
/// </summary>
public class PlayerSpawner : MonoBehaviour
{
    public Transform[] spawnPositions;

    /// <summary>
    /// The first floor's spawner brings the players in; on later floors they are already there.
    /// </summary>
    void Start()
    {
        if (PlayerStatus.instance.playerStats.All(stats => stats == null))
            SpawnCharacters();
    }

    public void SpawnCharacters()
    {
        foreach (Player player in PlayerManager.instance.players)
        {
            GameObject character = Instantiate(FloorManager.instance.playerPrefab);
            character.transform.position = spawnPositions[player.playerIndex].position;
            character.GetComponent<PlayerControl>().playerIndex = player.playerIndex;
            PlayerStatus.instance.playerStats[player.playerIndex] = character.GetComponent<Stats>();
            PlayerStatus.instance.status[player.playerIndex] = PlayerStatus.CharacterStatus.Active;
        }
        if (PlayerStatus.instance.uiRefreshEvent != null)
            PlayerStatus.instance.uiRefreshEvent();
    }
}
