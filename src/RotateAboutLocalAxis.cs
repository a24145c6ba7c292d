/*
 * Spins the object about one of its own axes at m_Frequency turns per second, using the time
 * manager's delta when one exists.
 */
using UnityEngine;
using Galtefen.Factory;

public class RotateAboutLocalAxis : MonoBehaviour {

    public Axis m_localAxisOfRotation;

    public float m_Frequency;

    // Update is called once per frame
    void Update() {
        // Frequency 0.5 at a 0.02 s delta gives 3.6 degrees this frame.
        float angleAroundAxis = 360.0f * m_Frequency * (TimeManager.Instance != null ? TimeManager.Instance.DeltaTime : Time.deltaTime);

        Vector3 axisFacing = Vector3.up;

        switch (m_localAxisOfRotation) {
            case Axis.X:
                axisFacing = Vector3.right;
                break;
            case Axis.Y:
                axisFacing = Vector3.up;
                break;
            case Axis.Z:
                axisFacing = Vector3.forward;
                break;
        }

        // Multiplying on the right applies the turn in local space.
        transform.localRotation *= Quaternion.AngleAxis(angleAroundAxis, axisFacing);
    }            
}
