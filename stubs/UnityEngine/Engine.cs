// Stand-in for the Unity engine: the engine's own loop (Engine, not Unity's API: scenes, frames, the script lifecycle),
// plus Time, Debug, Application, Screen and SceneManagement.SceneManager.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs what the engine would: registered scenes, frames, and the scripts' Awake, OnEnable, Start, Update,
    /// OnDisable and OnDestroy.
    /// </summary>
    public static class Engine
    {
        /// <summary> While true, new GameObjects belong to an asset being loaded (not to the scene). </summary>
        internal static bool buildingAsset;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Component> sceneComponents = new List<Component>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();

        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static int pendingScene = -1;
        private static int errorCount;

        public static int CurrentScene { get; private set; } = -1;

        public static int ErrorCount
        {
            get { return errorCount; }
        }

        internal static void countError()
        {
            errorCount++;
        }

        #region Scenes

        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>
        /// Destroys every scene object (assets stay), then builds the scene registered for buildIndex.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            Action build;
            if (!scenes.TryGetValue(buildIndex, out build))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been registered");
                return;
            }
            destroyScene();
            CurrentScene = buildIndex;
            build();
        }

        internal static void scheduleLoad(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        private static void destroyScene()
        {
            foreach (GameObject g in sceneObjects.ToArray())
            {
                if (!g.destroyed && g.transform.parentTransform == null) destroyNow(g);
            }
            pendingDestroys.RemoveAll(o => o.destroyed);
            sceneObjects.RemoveAll(g => g.destroyed);
            sceneComponents.RemoveAll(c => c.destroyed);
        }

        #endregion

        #region Frames

        /// <summary>
        /// One frame of `seconds` unscaled time: Start where due, every Update, then the end of the frame
        /// (pending destroys, a pending scene load, input edges).
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            for (int i = 0; i < sceneComponents.Count; i++)
            {
                if (sceneComponents[i] is MonoBehaviour b && !b.started && b.enabled && !b.destroyed && b.go.isLive)
                {
                    b.started = true;
                    invoke(b, "Start");
                }
            }
            foreach (Component c in sceneComponents.ToArray())
            {
                if (c is MonoBehaviour b && b.started && b.enabled && !b.destroyed && b.go.isLive)
                {
                    invoke(b, "Update");
                }
            }

            endFrame();
        }

        private static void endFrame()
        {
            while (pendingDestroys.Count > 0)
            {
                Object o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                destroyNow(o);
            }
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
            sceneObjects.RemoveAll(g => g.destroyed);
            sceneComponents.RemoveAll(c => c.destroyed);
            Input.endFrame();
        }

        /// <summary>
        /// Destroys every scene object now and clears pending work, errors, input, time and the quit flag.
        /// Registered scenes and loaded resources stay.
        /// </summary>
        public static void Reset()
        {
            destroyScene();
            pendingDestroys.Clear();
            pendingScene = -1;
            CurrentScene = -1;
            errorCount = 0;
            Input.reset();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Application.quitRequested = false;
            UnityEngine.EventSystems.EventSystem.pointerOverUI = false;
        }

        #endregion

        #region Lifecycle

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls the parameterless method of that name (any access, most derived class that declares it), if any;
        /// an exception from it is logged and counted.
        /// </summary>
        internal static void invoke(Object target, string methodName)
        {
            Type type = target.GetType();
            MethodInfo method;
            if (!methods.TryGetValue((type, methodName), out method))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                {
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null) break;
                }
                methods[(type, methodName)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary> Awake (once) then OnEnable, for a component of a live object. </summary>
        internal static void awakeAndEnable(Component c)
        {
            if (c.destroyed || !c.go.isLive) return;
            if (!c.awoken)
            {
                c.awoken = true;
                invoke(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enableCalled && !b.destroyed && b.go.isLive)
            {
                b.enableCalled = true;
                invoke(b, "OnEnable");
            }
        }

        internal static void disable(Component c)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                invoke(b, "OnDisable");
            }
        }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy where due, children along with a GameObject.
        /// </summary>
        internal static void destroyNow(Object o)
        {
            if (!Object.isAlive(o)) return;
            if (o is GameObject g)
            {
                if (g.isLive) GameObject.deactivateTree(g);
                destroyTree(g);
                Transform p = g.transform.parentTransform;
                if (p != null) p.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                disable(c);
                if (c.awoken) invoke(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static void destroyTree(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToArray())
            {
                destroyTree(child.gameObject);
            }
            foreach (Component c in g.components.ToArray())
            {
                if (c.awoken && !c.destroyed) invoke(c, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        #endregion
    }

    /// <summary>
    /// Frame timing; the stand-in's Engine.RunFrame sets it.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Engine.countError();
            Console.Out.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.countError();
            Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + firstFrame(exception));
        }

        private static string firstFrame(Exception exception)
        {
            string trace = exception.StackTrace;
            if (string.IsNullOrEmpty(trace)) return "";
            string line = trace.Split('\n')[0].Trim();
            return "(" + line + ")";
        }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary> Loads the scene at the end of the frame. </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.scheduleLoad(sceneBuildIndex);
        }
    }
}
