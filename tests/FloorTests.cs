/*
 * Checks the floor manager and the dungeon layout: moving to the next floor, reloading, the
 * start-floor and floor-name rules, door directions, locked doors hiding and emerging, and
 * rectangle overlap. AssertLayout is the shared check run after each floor is built, reading every
 * RoomComponent's room data.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class FloorTests : HostTest
{
    static RoomComponent[] Rooms() => Object.FindObjectsOfType<RoomComponent>();

    static void AssertPlayersOnSpawner()
    {
        // Both characters must stand exactly on the spawner's first two spawn positions.
        PlayerSpawner spawner = Object.FindObjectOfType<PlayerSpawner>();
        for (int i = 0; i < 2; i++)
            Assert.Equal(spawner.spawnPositions[i].position, PlayerStatus.instance.playerStats[i].transform.position);
    }

    /// <summary>The floor's rooms: as many a zone as FloorDB says, none overlapping, every join door to door.</summary>
    static void AssertLayout(int floor)
    {
        RoomData[] rooms = Rooms().Select(r => r.roomData).ToArray();
        // Room counts per zone, in zone order, must equal FloorDB's roomCountPerZone for the
        // floor, indexed by floor number.
        Assert.Equal(FloorDB.list[floor].roomCountPerZone, rooms.GroupBy(r => r.zoneIndex).OrderBy(g => g.Key).Select(g => g.Count()));
        // Exactly one room has the starting point, at the origin, and exactly one has the stairs,
        // in the highest zone.
        Assert.Equal(new Point(), rooms.Single(r => r.hasStartingPoint).translation);
        Assert.Equal(rooms.Max(r => r.zoneIndex), rooms.Single(r => r.hasStairs).zoneIndex);
        foreach (RoomData room in rooms)
        {
            // A room's world position is twice its grid translation, so translation (3, -1) puts
            // it at (6, -2).
            Assert.Equal(new Vector3(room.translation.x, room.translation.y) * 2, room.realRoom.transform.position);
            // Single holds because each room intersects itself; any second match would be an
            // overlap, and since touching edges count as intersecting, rooms may not even touch.
            Assert.Single(rooms, other => other.boundary.Intersects(room.boundary));
        }
        var doors = rooms.SelectMany(r => r.markerDatas).Where(d => d.isConnected).ToArray();
        // Rooms joined by rooms.Length - 1 links, each link counted by a door on both sides, give
        // twice that many connected doors, so 5 rooms give 8.
        Assert.Equal(2 * (rooms.Length - 1), doors.Length);
        foreach (JointMarkerData door in doors)
            Assert.Single(doors, other => other.locationOnDungeon == door.locationOnDungeon + door.Translation && other.direction == door.reverseDirection);
    }

    [Fact]
    public void ToNextFloorBuildsTheNextFloorAndCarriesThePlayersIntoIt()
    {
        FloorManager floors = StartGame();
        Assert.Equal("dungeon", floors.currentFloorName);
        AssertLayout(1);
        GameObject[] oldRooms = Rooms().Select(r => r.gameObject).ToArray();
        // An enemy and a dropped weapon are made so the check below can show the floor change
        // destroys them.
        Stats enemy = Scenes.Make<Stats>("Enemy");
        GameObject item = ItemSpawner.instance.GetWeapon();
        Stats[] players = PlayerStatus.instance.playerStats.Take(2).ToArray();
        players[0].transform.position = new Vector3(30, 40);

        floors.ToNextFloor();
        // The second ToNextFloor comes during the first one's transition: the floor is still 1
        // after 1 s and becomes 2, not 3, by 1.6 s, with dungeon recorded as cleared.
        floors.ToNextFloor();
        Host.Run(1);
        Assert.Equal(1, floors.FloorNum);
        Host.Run(0.6f);
        Assert.Equal(new[] { GameProgress.Stages.dungeon }, PlayerStatus.instance.progress.clearedStages);
        Assert.Equal(2, floors.FloorNum);
        Assert.Equal("ice", floors.currentFloorName);
        Assert.True(oldRooms.All(r => r == null) && enemy == null && item == null);
        // The same two character objects carry over to the new floor and are placed on the
        // spawner.
        Assert.Equal(players, PlayerStatus.instance.playerStats.Take(2));
        AssertLayout(2);
        AssertPlayersOnSpawner();
        // The camera sits at the midpoint between both players at z -10.
        Vector3 middle = (players[0].transform.position + players[1].transform.position) * 0.5f;
        Assert.Equal(new Vector3(middle.x, middle.y, -10), Camera.main.transform.position);
        AudioSource music = Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("ice", music.clip.name);
        // Two more seconds leave the floor at 2, so the second call left nothing pending.
        Host.Run(2);
        Assert.Equal(2, floors.FloorNum);
    }

    [Fact]
    public void ReloadFloorKeepsTheFloorAndRespawnsThePlayers()
    {
        FloorManager floors = StartGame();
        // The light intensity is lowered so the reload can be seen to reset it to 1.
        Object.FindObjectOfType<LightModifier>().intensity = 0.2f;
        GameObject[] oldRooms = Rooms().Select(r => r.gameObject).ToArray();
        Stats[] players = PlayerStatus.instance.playerStats.Take(2).ToArray();
        players[1].transform.position = new Vector3(-20, 5);

        floors.ReloadFloor();
        // ToNextFloor right after ReloadFloor does not advance: after 1.6 s the floor is still 1
        // and no stage is cleared, while the old rooms and characters are gone and two new
        // PlayerControls stand on the spawner.
        floors.ToNextFloor();
        Host.Run(1.6f);
        Assert.Equal(1, floors.FloorNum);
        Assert.Empty(PlayerStatus.instance.progress.clearedStages);
        Assert.True(oldRooms.All(r => r == null) && players.All(p => p == null));
        AssertLayout(1);
        Assert.Equal(2, Object.FindObjectsOfType<PlayerControl>().Length);
        AssertPlayersOnSpawner();
        Assert.Equal(1f, Object.FindObjectOfType<LightModifier>().intensity);
    }

    [Fact]
    public void StartFloorFloorNumAndFloorNameFollowTheirRules()
    {
        // With Bo lacking the tutorial achievement the game starts on floor 0; once both profiles
        // have it, it starts on floor 1.
        DDDControl.PlayerManager manager = Join(Profile("Ann"), Profile("Bo", false));
        Host.LoadScene(1);
        Assert.Equal(0, FloorManager.instance.startFloor);
        manager.players[1].profile = Profile("Bo");
        Host.LoadScene(1);
        Assert.Equal(1, FloorManager.instance.startFloor);
        Host.LoadScene(1);
        FloorManager floors = FloorManager.instance;
        // The override decides FloorNum, and after setting -1, FloorNum still reads 3.
        floors.startFloorOverride = 3;
        Assert.Equal(3, floors.FloorNum);
        floors.FloorNum = -1;
        Assert.Equal(3, floors.FloorNum);
        floors.FloorNum = 7;
        Assert.Equal("dungeon", floors.currentFloorName);
        floors.FloorNum = 6;
        Assert.Equal("tutorial", floors.currentFloorName);
    }

    [Fact]
    public void DoorDirectionsComeFromTheirPlaceOnTheRoomsEdge()
    {
        // For a 6 by 6 room, x -2 gives Left, y -2 Down, y 10 Up and x 10 Right, while (6, 6)
        // matches no edge and throws.
        Assert.Equal(JointMarker.Direction.Left, JointMarker.GetDirectionFromRealPosition(new Vector2(-2, 6), 6, 6));
        Assert.Equal(JointMarker.Direction.Down, JointMarker.GetDirectionFromRealPosition(new Vector2(6, -2), 6, 6));
        Assert.Equal(JointMarker.Direction.Up, JointMarker.GetDirectionFromRealPosition(new Vector2(4, 10), 6, 6));
        Assert.Equal(JointMarker.Direction.Right, JointMarker.GetDirectionFromRealPosition(new Vector2(10, 4), 6, 6));
        Assert.Equal(JointMarker.Direction.Left, JointMarker.GetDirectionFromRealPosition(new Vector2(-2, 4), 6, 6));
        Assert.Throws<System.Exception>(() => JointMarker.GetDirectionFromRealPosition(new Vector2(6, 6), 6, 6));
    }

    [Fact]
    public void LockedDoorsHideAndEmergeOthersStay()
    {
        JointMarker locked = null, open = null;
        Host.Build(() =>
        {
            locked = Scenes.Make("Locked", null, typeof(Collider2D), typeof(AudioSource), typeof(LockedDoor), typeof(JointMarker)).GetComponent<JointMarker>();
            Scenes.Make("Bars", locked.transform, typeof(Collider2D), typeof(MeshRenderer));
            open = Scenes.Make("Open", null, typeof(Collider2D), typeof(JointMarker)).GetComponent<JointMarker>();
        });
        locked.GetDoor();
        open.GetDoor();
        MeshRenderer bars = locked.GetComponentInChildren<MeshRenderer>();
        // HideWithSound on a locked door turns off every collider, its own and the bars', and
        // plays its sound; Hide on a door without LockedDoor leaves its collider on.
        locked.HideWithSound();
        open.Hide();
        Assert.All(locked.GetComponentsInChildren<Collider2D>(), c => Assert.False(c.enabled));
        Assert.True(locked.GetComponent<AudioSource>().isPlaying);
        Assert.True(open.GetComponent<Collider2D>().enabled);
        // Halfway through, the door has sunk to between z 1 and 4 with the bars still shown; after
        // 1.05 s it rests at z 4.1 and the bars are hidden.
        Host.Run(0.5f);
        Assert.InRange(locked.transform.position.z, 1f, 4f);
        Assert.True(bars.enabled);
        Host.Run(0.55f);
        Assert.Equal(4.1f, locked.transform.position.z);
        Assert.False(bars.enabled);

        // Emerge shows the bars and turns the colliders on at once, then raises the door back to z
        // 0 over about a second.
        locked.Emerge();
        Assert.True(bars.enabled);
        Assert.All(locked.GetComponentsInChildren<Collider2D>(), c => Assert.True(c.enabled));
        Host.Run(1.05f);
        Assert.Equal(0f, locked.transform.position.z);
        // Emerging while a Hide is only half done must still end with the bars shown.
        locked.Hide();
        Host.Run(0.5f);
        locked.Emerge();
        Host.Run(1.05f);
        Assert.True(bars.enabled);
    }

    [Fact]
    public void RectanglesTouchingAtAnEdgeIntersectAndBoundaryTakesOnlyTheRoomsSize()
    {
        // Rectangles sharing the edge x = 2 intersect; a gap from 2 to 3 keeps them apart.
        var square = new Rectangle(new Point(0, 0), new Point(2, 2));
        Assert.True(square.Intersects(new Rectangle(new Point(2, 0), new Point(4, 2))));
        Assert.False(square.Intersects(new Rectangle(new Point(3, 0), new Point(5, 2))));
        // Setting the boundary (1, 2)–(7, 6) on a 6 by 4 room gives translation (1, 2); after a 4
        // by 4 boundary at (5, 5) is set, boundary still reads as the 6 by 4 rectangle at (1, 2).
        var room = new RoomData { roomWidth = 6, roomHeight = 4 };
        room.boundary = new Rectangle(new Point(1, 2), new Point(7, 6));
        Assert.Equal(new Point(1, 2), room.translation);
        room.boundary = new Rectangle(new Point(5, 5), new Point(9, 9));
        Assert.True(room.boundary.isSameRect(new Rectangle(new Point(1, 2), new Point(7, 6))));
    }
}
