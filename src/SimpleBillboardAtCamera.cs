/*
 * Points the object's forward axis at the main camera every frame.
 */
using UnityEngine;

public class SimpleBillboardAtCamera : MonoBehaviour {

    void Update() {

        transform.LookAt(Camera.main.transform);
    }

}
