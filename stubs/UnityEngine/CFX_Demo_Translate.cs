// Stand-in for the effect pack's CFX_Demo_Translate (CFX_AutoStopLoopedEffect disables it to stop the motion).
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour {

	public float speed = 30f;
	public Vector3 direction = Vector3.forward;

	void Update () {
		// Local space, like the other demo translators.
		transform.Translate(direction*speed*Time.deltaTime);
	}
}
