// Stand-in for the Unity engine: Object (names, Instantiate, Destroy, FindObjectsOfType, the destroyed-is-null
// comparison), HideFlags and ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    /// <summary>
    /// Base of everything the engine owns. Once destroyed it compares equal to null and converts to false.
    /// </summary>
    public class Object
    {
        internal string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.objectName : objectName; }
            set { if (this is Component c && c.go != null) c.go.objectName = value; else objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        internal static bool isAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !isAlive(b);
            if (ReferenceEquals(b, null)) return !isAlive(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return isAlive(o);
        }

        public override bool Equals(object other)
        {
            if (other == null) return !isAlive(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        #region Instantiate

        /// <summary>
        /// Copies a prefab asset (its loader builds a fresh instance) or, for a component of one, the same component
        /// of the new instance.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g)
            {
                if (g.prefabFactory != null) return g.prefabFactory();
                throw new NotSupportedException("Instantiate: only prefab assets can be copied by the stand-in ('" + g.name + "')");
            }
            if (original is Component c)
            {
                GameObject copy = (GameObject)Instantiate(c.gameObject);
                return copy.GetComponent(c.GetType());
            }
            throw new NotSupportedException("Instantiate: cannot copy a " + original.GetType().Name);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        #endregion

        #region Destroy

        /// <summary>
        /// Destroys the object at the end of the frame (a GameObject takes its children along).
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!isAlive(obj)) return;
            if (!Engine.pendingDestroys.Contains(obj)) Engine.pendingDestroys.Add(obj);
        }

        #endregion

        #region Find

        /// <summary>
        /// Every scene object of type T on an active GameObject (no assets).
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject g in Engine.sceneObjects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (g is T gt) found.Add(gt);
                foreach (Component c in g.components)
                {
                    if (!c.destroyed && c is T ct) found.Add(ct);
                }
            }
            return found.ToArray();
        }

        #endregion
    }

    /// <summary>
    /// A data asset; scripts derive from it and make instances with CreateInstance.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.invoke(so, "Awake");
            Engine.invoke(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
