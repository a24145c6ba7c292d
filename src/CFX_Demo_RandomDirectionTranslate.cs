/*
 * Picks a random direction once, masks it per axis and adds baseDir, then moves along it in local
 * space each frame.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {

	public float speed = 30f;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	public bool gravity = false;
	private Vector3 dir;

	void Start () {
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		// Scale multiplies per component, so the default axis keeps only z.
		dir.Scale(axis);
		dir += baseDir;
	}

	void Update () {
		transform.Translate(dir*speed*Time.deltaTime);
		if(gravity) {
			transform.Translate(Physics.gravity*Time.deltaTime);
		}
	}
}
