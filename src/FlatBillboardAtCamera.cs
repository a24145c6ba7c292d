/*
 * Faces the main camera each frame but keeps only yaw, so the object stays upright.
 */
using UnityEngine;

public class FlatBillboardAtCamera : MonoBehaviour {

    private Vector3 rot;

    void Update() {

        transform.LookAt(Camera.main.transform);

        rot = transform.rotation.eulerAngles;
        rot.x = 0f;
        rot.z = 0f;
        transform.rotation = Quaternion.Euler(rot);
    }
}
