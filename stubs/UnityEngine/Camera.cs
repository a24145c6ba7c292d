// Stand-in for the Unity engine: Camera, a pinhole camera at its transform looking along forward, over the whole
// screen.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        /// <summary> The first enabled camera on an active object tagged MainCamera. </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        private float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private float tanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }
        }

        /// <summary> The ray from the near plane through a screen point (pixels, y up from the bottom). </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(nx * tanHalfFov * aspect, ny * tanHalfFov, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        /// <summary> Screen pixels of a world point; z is its depth along the camera's forward. </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-9f) return new Vector3(0f, 0f, 0f);
            float nx = local.x / (local.z * tanHalfFov * aspect);
            float ny = local.y / (local.z * tanHalfFov);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
