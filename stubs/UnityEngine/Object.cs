// Stand-in for the Unity engine: UnityEngine.Object and the plain asset types. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. An object that was destroyed, or a component that was made with
    /// new and never attached, compares equal to null and is false.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool IsAlive
        {
            get { return !destroyed; }
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && obj.IsAlive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.IsAlive;
            bool bNull = ReferenceEquals(b, null) || !b.IsAlive;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineLoop.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineLoop.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            EngineLoop.ScheduleDestroy(obj);
        }

        /// <summary>
        /// This is an empty body in the stub, so nothing is marked, while Unity keeps the object
        /// alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectOfType<T>(false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return EngineLoop.FindComponents<T>(includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return EngineLoop.FindComponents<T>(includeInactive).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Only the parameterless constructor runs here, while Unity's CreateInstance also
            // calls the new object's Awake and OnEnable.
            return new T();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; set; }

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    /// <summary>
    /// Art is not shipped: a sprite is a blank placeholder named by its Resources path.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManagementPlaceholder
    {
    }
}

namespace UnityEngine.Localization.Pseudo
{
    internal static class PseudoPlaceholder
    {
    }
}

namespace List.ListSelection
{
    internal static class ListSelectionPlaceholder
    {
    }
}
