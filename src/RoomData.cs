/*
 * Describes one room: its prefab, size, feature flags, door data, placement offset, zone and
 * depth.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public struct RoomData {
	public RoomComponent room;
    public GameObject realRoom;
    public string id;
    [NonSerialized]
    public string realRoomPath;
    public int roomWidth;
    public int roomHeight;

    public bool hasStartingPoint;
    public bool hasStairs;
    public bool hasShop;
    [NonSerialized]
    public List<JointMarkerData> markerDatas;
    public Point translation;
    /// <summary>
    /// The room-sized rectangle shifted by translation. Setting it changes only translation, and
    /// only when the given size matches roomWidth and roomHeight. For example, a 10x8 room accepts
    /// (3,4)-(13,12) and moves to (3,4), while any other size is ignored.
    /// </summary>
    public Rectangle boundary {
        get {
            return new Rectangle (new Point(), new Point (roomWidth, roomHeight)) + translation;
        }
        set {
            if(value.Size.x == roomWidth)
            {
                if(value.Size.y == roomHeight)
                {
                    translation = value.BottomLeft;
                }
            }
        }
    }
    [NonSerialized]
    public int zoneIndex;
    public int roomDepth;
}
