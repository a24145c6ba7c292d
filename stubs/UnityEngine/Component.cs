// Stand-in for the Unity engine: Component, Behaviour (enabled) and MonoBehaviour (the base of every script).
namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject; forwards the GameObject's name, tag and component lookups.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go != null ? go.transform : null; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled; OnEnable/OnDisable follow the change on an active object.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool enableCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go == null || !go.isLive) return;
                if (value) Engine.awakeAndEnable(this);
                else Engine.disable(this);
            }
        }
    }

    /// <summary>
    /// The base of every script; the stand-in finds its Awake, OnEnable, Start, Update, OnDisable and OnDestroy.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }
}
