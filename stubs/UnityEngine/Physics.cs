// Stand-in for the Unity engine: physics queries (Ray, RaycastHit, Physics.Raycast against axis-aligned box
// colliders), LayerMask with the project's layers, Collider, BoxCollider and Rigidbody (no simulation).
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + _direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    /// <summary>
    /// A set of layers as bits. The layer names are the engine's built-in ones plus the project's.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "FactoryMachines";
            names[9] = "ShopFloor";
        }

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary> Distance along the ray to this collider, or a negative number on a miss. </summary>
        internal virtual float intersect(Ray ray)
        {
            return -1f;
        }
    }

    /// <summary>
    /// An axis-aligned box: the transform's position plus center, of size scaled by the world scale.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override float intersect(Ray ray)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 mid = transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i];
                float d = ray.direction[i];
                float lo = mid[i] - Math.Abs(half[i]);
                float hi = mid[i] + Math.Abs(half[i]);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }

    /// <summary> Keeps the velocity that forces give it; nothing moves it. </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
            velocity += force;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// The nearest enabled collider on an active object of a layer in layerMask that the ray meets within
        /// maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                float t = c.intersect(ray);
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}
