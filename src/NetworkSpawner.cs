/*
 * Holds a prefab reference in objectToSpawn with no behaviour of its own.
 */
using UnityEngine;


public class NetworkSpawner : MonoBehaviour {
    public GameObject objectToSpawn;
}
