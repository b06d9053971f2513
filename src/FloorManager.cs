/*
 * Tracks which floor the game is on and rebuilds the dungeon when the party advances or retries.
 * Initialize fills per-floor room counts from FloorDB and the list of floor names, and the lazy
 * instance getter runs it on first access. ToNextFloor and ReloadFloor share one busy flag, then
 * start a coroutine that waits for the fake scene load and regenerates. Both regeneration paths
 * destroy every non-player Stats object, rebuild rooms through dungeonMaker, place the players,
 * and reset the HUD, items, camera and music. The next-floor path moves existing players, while
 * the reload path destroys and respawns them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DDDControl;
using DDDUI;

public class FloorManager : MonoBehaviour {

    public List<List<int>> roomCountsForEachFloor = new List<List<int>>();
    public GameObject playerPrefab;

    public DungeonMaker dungeonMaker;
    public int startFloorOverride;
    /// <summary>
    /// -1 means not yet computed; the first read caches the result, so later changes to the
    /// override or to achievements have no effect.
    /// </summary>
    private int _startFloor = -1;
    public int startFloor
    {
        get
        {
            if (_startFloor != -1)
            {
                return _startFloor;
            }
            // A positive override wins; otherwise floor 1 is chosen only if every player has the
            // "tutorial" achievement, else floor 0. With no players, All returns true, giving 1.
            if (startFloorOverride > 0)
            {
                _startFloor = startFloorOverride;
            }
            else if (PlayerManager.instance.players.All(player => player.profile.achievements.ContainsKey("tutorial")))
            {
                _startFloor = 1;
            }
            else
            {
                _startFloor = 0;
            }
            return _startFloor;
        }
    }

    /// <summary>
    /// -1 marks the field as unset, and FloorNum then falls back to startFloor. The setter ignores
    /// negative values, so assigning -1 leaves the current floor unchanged.
    /// </summary>
    private int floorNum = -1;
    public int FloorNum
    {
        get
        {
            if(floorNum == -1)
            {
                floorNum = startFloor;
            }
            return floorNum;
        }
        set
        {
            if(value >= 0)
            {
                floorNum = value;
            }
        }
    }

    public int maxFloor;

    public static FloorManager _instance;
    public static FloorManager instance
    {
        get
        {
            if (_instance)
            {
                return _instance;
            }
            // Initializes the first FloorManager found in the scene; Initialize assigns _instance,
            // which is then returned.
            FindObjectOfType<FloorManager>().Initialize();
            return _instance;
        }
    }

    public InGameHUD hud;

    public List<string> floorList;

    public string currentFloorName
    {
        get
        {
            // Wraps the floor number into the name list, e.g. with maxFloor 6, floor 7 gives 7 % 6
            // = 1, "dungeon".
            return floorList[FloorNum % maxFloor];
        }
    }

    public void Initialize()
    {
        hud = FindObjectOfType<InGameHUD>();
        _instance = this;
        roomCountsForEachFloor.Clear();
        var floorData = FloorDB.list;
        // maxFloor is the FloorDB entry count and serves as the wrap-around modulus in
        // currentFloorName.
        maxFloor = floorData.Count;
        for (int i = 0; i < floorData.Count; i++)
        {
            roomCountsForEachFloor.Add(floorData[i].roomCountPerZone);
        }
        string[] floorNames =
        {
            "tutorial",
            "dungeon",
            "ice",
            "lava",
            "city",
            "void"
        };
        floorList = floorNames.ToList();
    }

    /// <summary>
    /// One flag guards both the next-floor and reload paths. It is set before the coroutine starts
    /// and cleared at its end, so any call made while loading is ignored.
    /// </summary>
    private bool loadingNextFloor = false;

    public void ToNextFloor()
    {
        if (loadingNextFloor)
        {
            return;
        }
        loadingNextFloor = true;
        // Progress is saved before the load starts.
        PlayerStatus.instance.progress.SaveState();
        StartCoroutine(ToNextFloorCoroutine());
    }

    IEnumerator ToNextFloorCoroutine()
    {
        yield return SceneLoader.FakeLoadScene();
        if (PlayerStatus.instance.progress != null)
        {
            // Records the floor just finished, read before floorNum++ changes currentFloorName.
            PlayerStatus.instance.progress.AddClearedStage(currentFloorName);
        }
        // Increments the backing field directly, bypassing the setter.
        floorNum++;
        LoadNextFloor();
        loadingNextFloor = false;
    }

    void LoadNextFloor()
    {
        // Calls the dungeon maker's OnDisable by name before the rooms are rebuilt.
        dungeonMaker.SendMessage("OnDisable");
        Stats[] otherStats = FindObjectsOfType<Stats>();
        if (otherStats.Length > 0)
        {
            for (int i = 0; i < otherStats.Length; i++)
            {
                // Only Stats objects without a PlayerControl, such as spawned enemies, are
                // destroyed; players carry over.
                if (otherStats[i].GetComponent<PlayerControl>() == null)
                {
                    Destroy(otherStats[i].gameObject);
                }
            }
        }
        dungeonMaker.MakeRoom();
        var spawner = FindObjectOfType<PlayerSpawner>();
        // Four player slots; only Active players are moved, each to the spawn position with the
        // same index.
        for (int i = 0; i < 4; i++)
        {
            if (PlayerStatus.instance.status[i] == PlayerStatus.CharacterStatus.Active)
            {
                PlayerStatus.instance.playerStats[i].transform.position = spawner.spawnPositions[i].position;
            }
        }
        hud.SetUpHUD();
        ItemSpawner.instance.ClearItemGameObjects();
        System.GC.Collect();
        CameraFollowPlayer camera = FindObjectOfType<CameraFollowPlayer>();
        camera.SetCameraPosition();

        MusicManager.SetInitialMusic();
    }

    public void ReloadFloor()
    {
        if (loadingNextFloor)
        {
            return;
        }
        loadingNextFloor = true;
        StartCoroutine(ReloadFloorCoroutine());
    }

    IEnumerator ReloadFloorCoroutine()
    {
        yield return SceneLoader.FakeLoadScene();
        ReloadCurrentFloor();
        // Light is restored only on the reload path.
        LightModifier.RestoreLight();
        loadingNextFloor = false;
    }

    void ReloadCurrentFloor()
    {
        dungeonMaker.SendMessage("OnDisable");
        Stats[] otherStats = FindObjectsOfType<Stats>();
        if (otherStats.Length > 0)
        {
            for (int i = 0; i < otherStats.Length; i++)
            {
                if (otherStats[i].GetComponent<PlayerControl>() == null)
                {
                    Destroy(otherStats[i].gameObject);
                }
            }
        }

        dungeonMaker.MakeRoom();
        PlayerSpawner spawner = FindObjectOfType<PlayerSpawner>();
        for (int i = 0; i < 4; i++)
        {
            if (PlayerStatus.instance.status[i] == PlayerStatus.CharacterStatus.Active)
            {
                // Unlike LoadNextFloor, active players are destroyed here and recreated by
                // SpawnCharacters below.
                Destroy(PlayerStatus.instance.playerStats[i].gameObject);
            }
        }
        spawner.SpawnCharacters();
        hud.SetUpHUD();
        ItemSpawner.instance.ClearItemGameObjects();
        System.GC.Collect();
        CameraFollowPlayer camera = FindObjectOfType<CameraFollowPlayer>();
        camera.SetCameraPosition();

        MusicManager.SetInitialMusic();
    }
}
