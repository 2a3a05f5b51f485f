// Stand-in for the Unity engine: Resources from Assets/Resources, and JsonUtility. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from Assets/Resources: a .json file becomes the ScriptableObject type asked for,
    /// a .xml or .txt file a TextAsset. Art and sound are not shipped: a sprite, clip or mixer group
    /// with no file is a blank placeholder named by its path. Each path loads once.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static string assetsRoot;

        /// <summary>
        /// The Assets folder: found upward from the current folder or the program's folder.
        /// </summary>
        public static string AssetsRoot
        {
            get
            {
                if (assetsRoot == null)
                {
                    assetsRoot = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory);
                }
                return assetsRoot;
            }
            set { assetsRoot = value; }
        }

        private static string FindAssets(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(Path.Combine(candidate, "Resources")))
                {
                    return candidate;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (loaded.TryGetValue(path, out Object cached))
            {
                return type.IsInstanceOfType(cached) ? cached : null;
            }
            string folder = Path.Combine(AssetsRoot ?? ".", "Resources");
            string file = new[] { ".json", ".xml", ".txt" }.Select(ext => Path.Combine(folder, path + ext)).FirstOrDefault(File.Exists);
            Object asset = file == null ? Placeholder(type) : LoadFile(file, type);
            if (asset != null)
            {
                asset.name = file == null ? path : Path.GetFileName(path);
                loaded[path] = asset;
            }
            return asset;
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string folder = Path.Combine(AssetsRoot ?? ".", "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            string resources = Path.Combine(AssetsRoot, "Resources");
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(resources, f), null).Replace('\\', '/'))
                .Select(p => Load(p, type))
                .Where(a => a != null)
                .ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            string text = File.ReadAllText(file);
            if (Path.GetExtension(file) != ".json" || type == typeof(TextAsset))
            {
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(text) : null;
            }
            return (Object)JsonUtility.FromJson(text, type == typeof(Object) ? typeof(ScriptableObject) : type);
        }

        private static Object Placeholder(Type type)
        {
            // For a missing sprite, audio clip or mixer group, this stub returns a new blank
            // object, while Unity's Resources.Load gives null for a path with no asset. Every
            // other type still gives null.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(AudioMixerGroup))
            {
                return (Object)Activator.CreateInstance(type);
            }
            return null;
        }
    }

    /// <summary>
    /// JSON of an object's serialized fields (public, or marked [SerializeField]), through
    /// System.Text.Json. An engine-object field holds the Resources path of its asset.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = CreateOptions(false);
        private static readonly JsonSerializerOptions pretty = CreateOptions(true);

        private static JsonSerializerOptions CreateOptions(bool indented)
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(UseSerializedFields);
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                TypeInfoResolver = resolver,
                WriteIndented = indented,
                IncludeFields = true
            };
            // This stub reads and writes enums by name, while Unity's JsonUtility writes them as
            // integers.
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            // This stub builds a new instance of any type, ScriptableObject subclasses included,
            // while Unity's JsonUtility.FromJson throws for types derived from MonoBehaviour or
            // ScriptableObject and needs FromJsonOverwrite for them.
            return JsonSerializer.Deserialize(json, type, compact);
        }

        /// <summary>
        /// Whether the engine serializes this field: public or [SerializeField], not static,
        /// readonly or [NonSerialized] (stand-in, shared with the host's scene builder).
        /// </summary>
        public static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized
                && (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null);
        }

        private static void UseSerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            if (info.CreateObject == null && !info.Type.IsAbstract && !info.Type.IsValueType)
            {
                info.CreateObject = () => Activator.CreateInstance(info.Type, true);
            }
            List<Type> chain = new List<Type>();
            for (Type t = info.Type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized))
                {
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    property.Set = field.SetValue;
                    if (typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        property.CustomConverter = (JsonConverter)Activator.CreateInstance(typeof(AssetPathConverter<>).MakeGenericType(field.FieldType));
                    }
                    info.Properties.Add(property);
                }
            }
        }

        private sealed class AssetPathConverter<T> : JsonConverter<T> where T : Object
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return reader.TokenType == JsonTokenType.String ? Resources.Load<T>(reader.GetString()) : null;
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                if (value)
                {
                    // In this stub, an engine-object reference is written as the asset's name
                    // string and read back through Resources.Load, while Unity's JsonUtility
                    // writes such a reference as an instance ID.
                    writer.WriteStringValue(value.name);
                }
                else
                {
                    writer.WriteNullValue();
                }
            }
        }
    }
}
