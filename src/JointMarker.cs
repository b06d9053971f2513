/*
 * Describes a door on a room's edge and its data copy. JointMarkerData is a serializable copy of
 * one marker: room-local coordinates, in and out flags, connection state and a direction. The step
 * outward and the opposite direction are derived from that direction. JointMarker extends
 * EdgePoint. GetData builds the copy, computing direction from the marker's local position.
 * GetDoor caches the collider, renderer and LockedDoor that Hide and Emerge rely on. Hide slides a
 * locked door back along z with DOTween and turns it off, and Emerge reverses that.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public struct JointMarkerData {
    public JointMarker jointMarker;
    public int X;
    public int Y;
    public bool isConnected;
    public bool wayIn;
    public bool wayOut;
    public JointMarker.Direction direction;
    /// <summary>
    /// Dungeon-wide location, kept apart from the room-local X and Y; GetData does not set it.
    /// </summary>
    public Point locationOnDungeon;
    public Point locationOnRoom{
        get{ return new Point(X, Y); }
        set{
            X = value.x;
            Y = value.y;
        }
    }

    /// <summary>
    /// Unit grid step outward through this door, e.g. Left gives (-1, 0) and Up gives (0, 1);
    /// Improper gives (0, 0) and logs.
    /// </summary>
    public Point Translation{
        get{
            Point translate;
            translate = new Point();
            switch(direction){
            case JointMarker.Direction.Left:   translate = new Point(-1,0); break;
            case JointMarker.Direction.Right:  translate = new Point(1,0); break;
            case JointMarker.Direction.Up: translate = new Point(0,1); break;
            case JointMarker.Direction.Down:   translate = new Point(0,-1); break;
            default: translate = new Point(); Debug.Log("Tree is connected to improper JointMarker."); break;
           }
            return translate;
        }
    }

    /// <summary>
    /// The direction a door must face to meet this one: Left pairs with Right, Up with Down, and
    /// anything else gives Improper.
    /// </summary>
    public JointMarker.Direction reverseDirection{
        get{
            if(direction == JointMarker.Direction.Left){
                return JointMarker.Direction.Right;
            }
            if(direction == JointMarker.Direction.Right){
                return JointMarker.Direction.Left;
            }
            if(direction == JointMarker.Direction.Down){
                return JointMarker.Direction.Up;
            }
            if(direction == JointMarker.Direction.Up){
                return JointMarker.Direction.Down;
            }
            Debug.Log("This marker is improper.");
            return JointMarker.Direction.Improper;
        }
    }
}

public class JointMarker : EdgePoint {
    public enum Direction { Up, Right, Down, Left, Improper }

    Collider2D col;
    MeshRenderer rend;
    LockedDoor lockedDoor;
    public GameObject wayToRoom;
    public bool isConnected;
    public bool hasLockedDoor;

    /// <summary>
    /// Both flags default to true, and GetData copies them into the data.
    /// </summary>
    public bool wayIn
        = true;
    public bool wayOut
        = true;

    protected override void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position + Vector3.back * 4, 1);
    }

    public Point locationOnRoom{
        get{ return new Point(X, Y); }
        set{
            X = value.x;
            Y = value.y;
        }
    }

    /// <summary>
    /// The copy always starts with isConnected false, whatever this marker's own field holds. It
    /// reads room.roomData, so room must be assigned.
    /// </summary>
    public JointMarkerData GetData () {
        return new JointMarkerData() {
            jointMarker = this,
            X = X,
            Y = Y,
            wayIn = wayIn,
            wayOut = wayOut,
            locationOnRoom = locationOnRoom,
            isConnected = false,
            direction = GetDirectionFromRealPosition(transform.localPosition, room.roomData.roomWidth, room.roomData.roomHeight)
        };
    }

    /// <summary>
    /// Must run before Hide or Emerge. Until then col and rend are null and hasLockedDoor stays
    /// false, so Hide does nothing.
    /// </summary>
    public void GetDoor()
    {
        col = GetComponent<Collider2D>();
        rend = GetComponentInChildren<MeshRenderer>();
        lockedDoor = GetComponent<LockedDoor>();
        if (col == null)
        {
            Debug.Log("There is no collider in this object.");
        }
        if (rend == null)
        {
            Debug.Log("There is no MeshRenderer in this object.");
        }
        if(lockedDoor != null)
        {
            hasLockedDoor = true;
        }
    }

    public void Hide()
    {
        if(hasLockedDoor)
        {
            // Child colliders are disabled at once. The marker's own collider and renderer turn
            // off only when the one-second slide to world z 4.1 completes.
            Collider2D[] childColliders = GetComponentsInChildren<Collider2D>();
            foreach(Collider2D childCollider in childColliders)
            {
                childCollider.enabled = false;
            }
            transform.DOMoveZ(4.1f, 1).OnComplete(() =>
            {
                if (col != null)
                {
                    col.enabled = false;
                }
                if (rend != null)
                {
                    rend.enabled = false;
                }
            });
        }

    }

    public void HideWithSound()
    {
        Hide();
        // The sound plays even for a door without a lock, where Hide changes nothing.
        AudioSource source = GetComponent<AudioSource>();
        if(source != null)
        {
            source.Play();
        }
    }

    /// <summary>
    /// Stops a running slide. Own collider and renderer are always re-enabled. The child colliders,
    /// the slide back to z 0 and the sound apply only to locked doors.
    /// </summary>
    public void Emerge()
    {
        // A Hide still sliding would hide the door again when it completes.
        transform.DOKill();
        if (col != null)
        {
            col.enabled = true;
        }
        if (rend != null)
        {
            rend.enabled = true;
        }   
        if (hasLockedDoor)
        {
            Collider2D[] childColliders = GetComponentsInChildren<Collider2D>();
            foreach (Collider2D childCollider in childColliders)
            {
                childCollider.enabled = true;
            }
            transform.DOMoveZ(0, 1);
            AudioSource source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.Play();
            }
        }
    }

    public static Direction GetDirectionFromRealPosition(Vector2 position, int width, int height)
    {
        // Maps the local position onto a half-scale grid as (p + 2) / 2. For example, x = -2 gives
        // 0, which is Left, and (6, 4) gives (4, 3), which is Right. Left is tested before Down,
        // so a position rounding to (0, 0) is Left.
        Vector2 doorPosition = (position + Vector2.one * 2) * 0.5f;
        int roundedX = Mathf.RoundToInt(doorPosition.x);
        int roundedY = Mathf.RoundToInt(doorPosition.y);
        if (roundedX == 0)
        {
            return Direction.Left;
        }
        if (roundedY == 0)
        {
            return Direction.Down;
        }
        if (roundedX % 2 == 1)
        {
            return Direction.Up;
        }
        if (roundedY % 2 == 1)
        {
            return Direction.Right;
        }
        // Reached when both rounded coordinates are even and non-zero.
        throw new System.Exception("direction not found");
    }
}
