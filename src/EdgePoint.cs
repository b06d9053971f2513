/*
 * Holds a room reference and X, Y grid coordinates, drawn in the editor as a blue sphere.
 */
using UnityEngine;

public class EdgePoint : MonoBehaviour
{

    public RoomComponent room;
    public int X;
    public int Y;

    protected virtual void OnDrawGizmos()
    {
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(transform.position + Vector3.back * 4, 1);
    }

}
