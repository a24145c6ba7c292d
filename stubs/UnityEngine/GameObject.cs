// Stand-in for the Unity engine: GameObject (components, activation, layer, tag, the prefab-asset marks the
// Resources loader sets).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene (or of a prefab asset): a Transform plus components, active or not.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        /// <summary> Set by the Resources loader on a prefab asset root: builds a fresh, woken instance. </summary>
        internal Func<GameObject> prefabFactory;

        /// <summary> Part of a loaded asset: not in the scene, no script of it runs. </summary>
        internal bool isAsset;

        private Transform _transform;

        public GameObject(string name)
        {
            objectName = name;
            isAsset = Engine.buildingAsset;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            if (!isAsset) Engine.sceneObjects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        #region Activation

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue) return false;
                Transform p = _transform.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary> In the scene, active in the hierarchy and not destroyed: its scripts run. </summary>
        internal bool isLive
        {
            get { return !isAsset && !destroyed && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasLive = isLive;
            activeSelfValue = value;
            bool nowLive = isLive;
            if (!wasLive && nowLive) activateTree(this);
            else if (wasLive && !nowLive) deactivateTree(this);
        }

        internal static void activateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.isLive) return;
                Engine.awakeAndEnable(c);
            }
            foreach (Transform child in g._transform.children.ToArray())
            {
                if (child.gameObject.isLive) activateTree(child.gameObject);
            }
        }

        internal static void deactivateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Engine.disable(c);
            }
            foreach (Transform child in g._transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue) deactivateTree(child.gameObject);
            }
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds a component; on an active scene object its Awake and OnEnable run at once, else when it is activated.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return _transform;
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (!isAsset) Engine.sceneComponents.Add(c);
            if (isLive) Engine.awakeAndEnable(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// This object's and its descendants' components of type T, depth first; inactive objects only when asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            collect(this, typeof(T), includeInactive, found);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)(object)found[i];
            return result;
        }

        private static void collect(GameObject g, Type type, bool includeInactive, List<Component> found)
        {
            if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) return;
            foreach (Component c in g.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (Transform child in g._transform.children)
            {
                collect(child.gameObject, type, includeInactive, found);
            }
        }

        #endregion
    }
}
