/*
 * Holds the object a pickup should fly toward; the props read target each frame and stay put while
 * it is null.
 */
using UnityEngine;

public class PropMoveHandle : MonoBehaviour {
    [System.NonSerialized]
    public GameObject target;
	
}
