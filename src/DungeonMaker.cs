/*
 * Builds a floor from room prefabs in two steps: random layouts are tried in grid coordinates
 * until one fits, and the winning layout is then instantiated at world positions. A layout grows
 * room by room from free doors of placed rooms, keeping rooms from overlapping and marking each
 * pair of joined doors as connected. Afterwards each real room's JointMarkers are paired by index
 * with the layout's marker data. The rooms are destroyed when the component is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays out the current floor from room prefabs: the starting room first, then each room joined door to door
/// to a room already placed, zone by zone, the last one with the stairs.
/// </summary>
public class DungeonMaker : MonoBehaviour
{
    /// <summary>
    /// Must include a room with hasStartingPoint and, for the last room of a floor, one with
    /// hasStairs.
    /// </summary>
    public RoomComponent[] roomPrefabs;
    /// <summary>
    /// World units a grid step, as JointMarker.GetDirectionFromRealPosition reads a door's position.
    /// </summary>
    public float gridSize = 2f;
    public int maxAttempts = 100;

    /// <summary>
    /// The rooms instantiated for the current floor, which OnDisable destroys.
    /// </summary>
    List<GameObject> madeRooms = new List<GameObject>();

    void Start()
    {
        MakeRoom();
    }

    public void MakeRoom()
    {
        FloorManager floorManager = FloorManager.instance;
        // The floor number wraps by maxFloor: with a maxFloor of 6, floor 7 uses the room counts
        // at index 1.
        List<int> roomCounts = floorManager.roomCountsForEachFloor[floorManager.FloorNum % floorManager.maxFloor];
        List<RoomData> layout = null;
        // Attempts 0 to 99 each try a fresh random layout. Reaching attempt 100 throws instead of
        // looping forever.
        for (int attempt = 0; layout == null; attempt++)
        {
            if (attempt == maxAttempts)
                throw new System.Exception("No layout found for floor " + floorManager.FloorNum);
            layout = TryLayout(roomCounts);
        }
        foreach (RoomData data in layout)
        {
            GameObject room = Instantiate(data.room.gameObject);
            // Translation is in grid steps, and gridSize turns it into world units: (5,-3) becomes
            // (10,-6).
            room.transform.position = new Vector3(data.translation.x, data.translation.y) * gridSize;
            RoomData madeData = data;
            madeData.realRoom = room;
            // Found with the same inactive-included child search as in Place, so marker i here is
            // the door that markerDatas[i] describes.
            JointMarker[] markers = room.GetComponentsInChildren<JointMarker>(true);
            for (int i = 0; i < markers.Length; i++)
            {
                JointMarkerData marker = madeData.markerDatas[i];
                marker.jointMarker = markers[i];
                madeData.markerDatas[i] = marker;
                // Copies the connected flag onto the real marker before GetDoor runs on it.
                markers[i].isConnected = marker.isConnected;
                markers[i].GetDoor();
            }
            room.GetComponent<RoomComponent>().roomData = madeData;
            madeRooms.Add(room);
        }
    }

    /// <summary>
    /// One random try; null where a room found no free door to join.
    /// </summary>
    List<RoomData> TryLayout(List<int> roomCounts)
    {
        // The start room sits at the grid origin in zone 0 at depth 0. First throws if no prefab
        // has a starting point.
        var rooms = new List<RoomData> { Place(roomPrefabs.First(prefab => prefab.roomData.hasStartingPoint), new Point(), 0, 0) };
        // The total includes the start room. Counts [3, 2] give 5 rooms: the start room, two more
        // in zone 0 and two in zone 1.
        int total = roomCounts.Sum();
        for (int zone = 0; zone < roomCounts.Count; zone++)
        {
            // Zone 0 starts at 1 because the start room already counts toward it.
            for (int i = zone == 0 ? 1 : 0; i < roomCounts[zone]; i++)
            {
                // True only for the floor's final room, which then must be a stairs room. Every
                // earlier room must not be one. With a total of 5, the room placed while
                // rooms.Count is 4 is the stairs room.
                bool last = rooms.Count == total - 1;
                // A zone grows from its own rooms, and its first room from the zone before.
                int parentZone = rooms.Any(room => room.zoneIndex == zone) ? zone : zone - 1;
                // Lists every pairing of a free exit door in the parent zone with an entry door,
                // facing the opposite way, on any eligible prefab. The new room's origin is the
                // exit's dungeon point plus its Translation, minus the entry's own grid point, so
                // an entry at (0,3) puts the origin three steps below. Candidates whose boundary
                // meets a placed room are dropped, and the entry's index is found by its location
                // in the room.
                var options = (from parent in Enumerable.Range(0, rooms.Count)
                               where rooms[parent].zoneIndex == parentZone
                               from wayOut in Enumerable.Range(0, rooms[parent].markerDatas.Count)
                               let door = rooms[parent].markerDatas[wayOut]
                               where door.wayOut && !door.isConnected
                               from prefab in roomPrefabs
                               where !prefab.roomData.hasStartingPoint && prefab.roomData.hasStairs == last
                               from wayIn in prefab.GetComponentsInChildren<JointMarker>(true).Select(marker => marker.GetData())
                               where wayIn.wayIn && wayIn.direction == door.reverseDirection
                               let translation = door.locationOnDungeon + door.Translation + new Point(-wayIn.X, -wayIn.Y)
                               let candidate = Place(prefab, translation, zone, rooms[parent].roomDepth + 1)
                               where !rooms.Any(room => room.boundary.Intersects(candidate.boundary))
                               select new { parent, wayOut, candidate, entry = candidate.markerDatas.FindIndex(m => m.locationOnRoom == wayIn.locationOnRoom) })
                              .ToList();
                // A dead end discards the whole try, and MakeRoom starts a new one from scratch.
                if (options.Count == 0)
                    return null;
                // Random.Range with ints excludes its upper bound, so every option can be chosen
                // and none past the end.
                var chosen = options[Random.Range(0, options.Count)];
                // Both doors are marked connected, so neither is offered again in later steps of
                // this try.
                Connect(rooms[chosen.parent].markerDatas, chosen.wayOut);
                Connect(chosen.candidate.markerDatas, chosen.entry);
                rooms.Add(chosen.candidate);
            }
        }
        return rooms;
    }

    RoomData Place(RoomComponent prefab, Point translation, int zone, int depth)
    {
        // Starts from the prefab's data and sets the placement on it. The marker list is rebuilt
        // for each placement, with each door's dungeon point being its room point shifted by the
        // translation.
        RoomData data = prefab.roomData;
        data.room = prefab;
        data.translation = translation;
        data.zoneIndex = zone;
        data.roomDepth = depth;
        data.markerDatas = prefab.GetComponentsInChildren<JointMarker>(true).Select(marker =>
        {
            JointMarkerData markerData = marker.GetData();
            markerData.locationOnDungeon = markerData.locationOnRoom + translation;
            return markerData;
        }).ToList();
        return data;
    }

    /// <summary>
    /// Reads the entry, sets its flag and stores it back at the same index.
    /// </summary>
    static void Connect(List<JointMarkerData> markers, int index)
    {
        JointMarkerData marker = markers[index];
        marker.isConnected = true;
        markers[index] = marker;
    }

    /// <summary>
    /// Removes the rooms it made. They leave the scene at once, so that Find* sees only the next floor's.
    /// </summary>
    void OnDisable()
    {
        // Deactivating first takes a room out of the scene straight away, before Destroy removes
        // it later in the frame. The null check skips rooms already destroyed, and clearing the
        // list leaves nothing for a later MakeRoom to destroy twice.
        foreach (GameObject room in madeRooms)
        {
            if (room != null)
            {
                room.SetActive(false);
                Destroy(room);
            }
        }
        madeRooms.Clear();
    }
}
