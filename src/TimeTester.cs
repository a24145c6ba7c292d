/*
 * Drives two test objects from the time manager's delta: the paddle turns 90 degrees each elapsed
 * second, and the clock hand sweeps 6 degrees per second, a full turn per minute.
 */
using UnityEngine;
using Galtefen.Factory;

public class TimeTester : MonoBehaviour {

    public Transform paddle;
    public Transform clockHand;

    private float rotationInterval = 1f;  // Once every second
    private float rotationCounter = 0f;

    void Start() {
    }

    void Update() {

        rotationCounter += TimeManager.Instance.DeltaTime;
        if(rotationCounter >= rotationInterval) {
            paddle.Rotate(new Vector3(0f, 90f, 0f));
            rotationCounter = 0f;
        }

        clockHand.Rotate(new Vector3(0f, 0f, (-6f * TimeManager.Instance.DeltaTime)));

    }
}
