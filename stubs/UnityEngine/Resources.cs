// Stand-in for Unity's Resources: loads the repo's JSON prefabs and assets and its blank materials.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads Resources/&lt;path&gt;.prefab, .asset or .mat (the first that exists) beside the running
    /// assembly, once per path; a missing resource loads as null.
    /// </summary>
    public static class Resources
    {
        private const BindingFlags instanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            Object found;
            if (loaded.TryGetValue(path, out found))
            {
                return found;
            }

            // Reads JSON text files under a Resources folder beside the running assembly, whereas
            // Unity loads assets from the project's Resources folders built into the player.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".prefab"))
            {
                found = loadPrefab(parse(file + ".prefab"));
            }
            else if (File.Exists(file + ".asset"))
            {
                JsonElement definition = parse(file + ".asset");
                // Awake and OnEnable run inside CreateInstance, before setFields applies the JSON
                // values; Unity deserializes a loaded asset's fields before calling them.
                ScriptableObject asset = ScriptableObject.CreateInstance(findType(definition.GetProperty("type").GetString()));
                asset.name = name;
                setFields(asset, definition, null);
                found = asset;
            }
            else if (File.Exists(file + ".mat"))
            {
                // A .mat gives a blank material with no shader and only a name, while Unity loads
                // the saved material with its shader and properties.
                found = new Material((Shader)null) { name = name };
            }

            loaded[path] = found;
            return found;
        }

        #region Prefabs

        private static JsonElement parse(string file)
        {
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                return document.RootElement.Clone();
            }
        }

        /// <summary>
        /// The asset is built while Engine.buildingAsset is set, so it stays out of the scene; its
        /// factory builds each instance afresh from the same definition and only then wakes it.
        /// </summary>
        private static GameObject loadPrefab(JsonElement definition)
        {
            bool wasBuildingAsset = Engine.buildingAsset;
            Engine.buildingAsset = true;
            GameObject asset;
            try
            {
                asset = buildTree(definition);
            }
            finally
            {
                Engine.buildingAsset = wasBuildingAsset;
            }

            // Each instance is rebuilt from the JSON, so changes made to the loaded asset at
            // runtime do not reach its copies, whereas Unity's Instantiate clones the object as it
            // now is.
            asset.prefabFactory = () =>
            {
                GameObject copy = buildTree(definition);
                copy.name += "(Clone)";
                JsonElement active;
                copy.SetActive(!definition.TryGetProperty("active", out active) || active.GetBoolean());
                return copy;
            };
            return asset;
        }

        /// <summary>
        /// Builds the objects under an inactive root, then sets the component fields, so that every
        /// {"child": ...} reference finds its object in this same copy.
        /// </summary>
        private static GameObject buildTree(JsonElement definition)
        {
            Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
            List<KeyValuePair<Component, JsonElement>> components = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = buildObject(definition, null, "", objects, components);
            foreach (KeyValuePair<Component, JsonElement> component in components)
            {
                setFields(component.Key, component.Value, objects);
            }
            return root;
        }

        private static GameObject buildObject(JsonElement definition, GameObject parent, string path, Dictionary<string, GameObject> objects, List<KeyValuePair<Component, JsonElement>> components)
        {
            GameObject gameObject = new GameObject(definition.GetProperty("name").GetString());
            JsonElement value;
            if (parent == null)
            {
                // The asset root stays inactive after loading, while a Unity prefab asset keeps
                // the active state it was saved with.
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.transform.SetParent(parent.transform, false);
                if (definition.TryGetProperty("active", out value) && !value.GetBoolean())
                {
                    gameObject.SetActive(false);
                }
            }
            objects.TryAdd(path, gameObject);

            if (definition.TryGetProperty("layer", out value))
            {
                gameObject.layer = value.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(value.GetString()) : value.GetInt32();
            }
            if (definition.TryGetProperty("tag", out value))
            {
                gameObject.tag = value.GetString();
            }
            if (definition.TryGetProperty("position", out value))
            {
                gameObject.transform.localPosition = (Vector3)convert(value, typeof(Vector3), null);
            }
            if (definition.TryGetProperty("rotation", out value))
            {
                gameObject.transform.localRotation = Quaternion.Euler((Vector3)convert(value, typeof(Vector3), null));
            }
            if (definition.TryGetProperty("scale", out value))
            {
                gameObject.transform.localScale = (Vector3)convert(value, typeof(Vector3), null);
            }

            if (definition.TryGetProperty("components", out value))
            {
                foreach (JsonElement component in value.EnumerateArray())
                {
                    components.Add(new KeyValuePair<Component, JsonElement>(gameObject.AddComponent(findType(component.GetProperty("type").GetString())), component));
                }
            }
            if (definition.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    string name = child.GetProperty("name").GetString();
                    buildObject(child, gameObject, path == "" ? name : path + "/" + name, objects, components);
                }
            }
            return gameObject;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Finds a class by full or short name in the loaded assemblies (engine objects only).
        /// </summary>
        private static Type findType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                found = all.FirstOrDefault(t => t != null && (t.FullName == name || t.Name == name) && typeof(Object).IsAssignableFrom(t));
                if (found != null)
                {
                    return types[name] = found;
                }
            }
            throw new InvalidOperationException("Resources: no class named '" + name + "'");
        }

        /// <summary>
        /// Sets each key but "type": a public or [SerializeField] field of the class or a base
        /// class, else a public settable property. An unknown key is logged as an error.
        /// </summary>
        private static void setFields(object target, JsonElement definition, Dictionary<string, GameObject> objects)
        {
            foreach (JsonProperty entry in definition.EnumerateObject())
            {
                if (entry.Name == "type")
                {
                    continue;
                }
                FieldInfo field = null;
                for (Type type = target.GetType(); type != null && field == null; type = type.BaseType)
                {
                    field = type.GetField(entry.Name, instanceMembers);
                    if (field != null && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    {
                        field = null;
                    }
                }
                // When no field matches, a public settable property is set as well; Unity's script
                // serialization fills fields only.
                PropertyInfo property = field == null ? target.GetType().GetProperty(entry.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (field != null)
                {
                    field.SetValue(target, convert(entry.Value, field.FieldType, objects));
                }
                else if (property != null && property.CanWrite)
                {
                    property.SetValue(target, convert(entry.Value, property.PropertyType, objects));
                }
                else
                {
                    Debug.LogError("Resources: " + target.GetType().Name + " has no serialized field '" + entry.Name + "'");
                }
            }
        }

        private static object convert(JsonElement value, Type type, Dictionary<string, GameObject> objects)
        {
            JsonElement reference;
            if (value.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("child", out reference))
            {
                GameObject child;
                if (objects == null || !objects.TryGetValue(reference.GetString(), out child))
                {
                    throw new InvalidOperationException("Resources: no child '" + reference.GetString() + "' in the prefab");
                }
                return objectOfType(child, type);
            }
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("resource", out reference))
            {
                return objectOfType(Load(reference.GetString()), type);
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt32());
            }
            if (type == typeof(LayerMask))
            {
                return (LayerMask)(value.ValueKind == JsonValueKind.Array ? LayerMask.GetMask(value.EnumerateArray().Select(e => e.GetString()).ToArray()) : value.GetInt32());
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                float[] n = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                if (type == typeof(Vector2))
                {
                    return new Vector2(n[0], n[1]);
                }
                return type == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = value.EnumerateArray().Select(e => convert(e, itemType, objects)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(itemType, items.Count);
                    Array.Copy(items.ToArray(), array, items.Count);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                items.ForEach(item => list.Add(item));
                return list;
            }
            // Numbers (to int, float, double...), bools and strings.
            return JsonSerializer.Deserialize(value.GetRawText(), type);
        }

        /// <summary>
        /// The object itself when it fits the field, else its component of the field's type.
        /// </summary>
        private static object objectOfType(Object found, Type type)
        {
            if (found == null || type.IsInstanceOfType(found))
            {
                return found;
            }
            GameObject gameObject = found as GameObject;
            if (gameObject != null && typeof(Component).IsAssignableFrom(type))
            {
                return gameObject.GetComponent(type);
            }
            throw new InvalidOperationException("Resources: " + found.name + " is not a " + type.Name);
        }

        #endregion
    }
}
