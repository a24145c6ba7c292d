// Stand-in for the Unity engine: rendering (Renderer, MeshRenderer, Material, Shader, Texture2D, Sprite), Gizmos,
// Cursor and AnimationCurve. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly string[] builtIn = { "Standard", "Unlit/Color", "Unlit/Texture", "Hidden/Internal-Colored", "Sprites/Default", "UI/Default" };
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary> One of a few built-in shaders by name, else null. </summary>
        public static Shader Find(string name)
        {
            // Only these six names resolve here; Unity's Shader.Find returns any shader in the
            // project or build by name, and null for others.
            if (Array.IndexOf(builtIn, name) < 0) return null;
            Shader shader;
            if (!found.TryGetValue(name, out shader) || shader.destroyed)
            {
                shader = new Shader();
                shader.objectName = name;
                found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            objectName = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            objectName = source.name;
            shader = source.shader;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// Draws nothing; `material` hands out the renderer's own copy of the shared material.
    /// </summary>
    public class Renderer : Component
    {
        private Material _sharedMaterial;
        private bool ownsMaterial;

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set
            {
                _sharedMaterial = value;
                ownsMaterial = false;
            }
        }

        public Material material
        {
            get
            {
                if (!ownsMaterial && _sharedMaterial != null)
                {
                    _sharedMaterial = new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" };
                    ownsMaterial = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                ownsMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary> The editor's scene drawing; never drawn by the stand-in. </summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// These draw calls do nothing in the stub, unlike Unity, where they draw into the Scene
        /// view from OnDrawGizmos.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        /// <summary>
        /// Leaves the cursor unchanged in the stub, while Unity swaps the mouse cursor for the
        /// texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Keys joined by straight lines; before the first and after the last key the curve holds their values.
    /// </summary>
    public class AnimationCurve
    {
        private readonly List<Keyframe> keyList = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            keyList.AddRange(keys);
            keyList.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Joins keys with straight lines, whereas Unity blends them with each key's tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keyList.Count == 0) return 0f;
            if (time <= keyList[0].time) return keyList[0].value;
            for (int i = 1; i < keyList.Count; i++)
            {
                Keyframe a = keyList[i - 1];
                Keyframe b = keyList[i];
                if (time <= b.time)
                {
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            }
            return keyList[keyList.Count - 1].value;
        }
    }
}
