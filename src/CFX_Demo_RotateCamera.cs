/*
 * Orbits rotationCenter about world up at speed degrees per second while the static rotating flag
 * holds.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour {

	public float speed = 30f;
	public Transform rotationCenter;

	public static bool rotating = true;

	// Update is called once per frame
	void Update () {
		if(rotating) {
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
