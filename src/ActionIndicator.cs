/*
 * Pulses scale between the starting size and twice it, one full grow-and-shrink cycle per second.
 */
using UnityEngine;

public class ActionIndicator : MonoBehaviour {

    private float scaleChangeFactor = 2f;
    private float scaleIncreaseFactor = 1f;
    private Vector3 minScale = Vector3.zero;

    void Start() {
        minScale = this.transform.localScale;
    }

    void Update()
    {
        transform.localScale = minScale + (minScale * Mathf.PingPong(Time.time * scaleChangeFactor, scaleIncreaseFactor));
    }
}
