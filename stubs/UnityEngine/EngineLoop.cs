// Stand-in for the Unity engine: the scene, the player loop, coroutines and cloning. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;

namespace UnityEngine
{
    /// <summary>
    /// Holds the one scene and runs it: Awake and OnEnable when an object is first active, Start
    /// before its first Update, Update every frame at a fixed step, coroutines after Update, and
    /// destroys at the end of the frame. An exception in one callback is logged and the loop goes on.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 60f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        public static bool SceneLoaded { get; private set; }
        public static int FrameCount { get; private set; }

        public static IReadOnlyList<GameObject> Roots
        {
            get { return roots; }
        }

        /// <summary>
        /// Empties the scene and the stand-in's static state, for a new scene in the same process.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                // Awoken behaviours get OnDestroy but no OnDisable here, unlike Unity, where
                // destroying a scene's objects calls OnDisable on enabled behaviours before
                // OnDestroy.
                MarkDestroyed(root);
            }
            roots.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            SceneLoaded = false;
            FrameCount = 0;
            Time.Reset();
            InputSystem.InputSystem.Reset();
            LocalizationSettings.Reset();
            Application.isQuitRequested = false;
            Cursor.lockState = CursorLockMode.None;
            Random.InitState(0);
            Debug.exceptionCount = 0;
            Debug.errorCount = 0;
        }

        public static void MakePrefab(GameObject root)
        {
            root.isPrefabRoot = true;
            roots.Remove(root);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isPrefabRoot && !roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static bool IsSceneRoot(GameObject go)
        {
            return roots.Contains(go);
        }

        /// <summary>
        /// Awake and OnEnable on every active object, in the order the scene holds them.
        /// </summary>
        public static void LoadScene()
        {
            SceneLoaded = true;
            foreach (GameObject root in roots.ToList())
            {
                Activate(root);
            }
        }

        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            FrameCount++;
            Time.Advance(FrameStep);
            // Only Start and Update are sent each frame; FixedUpdate, LateUpdate and the other
            // per-frame messages Unity sends are never called here.
            List<Behaviour> behaviours = AllBehaviours().ToList();
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.ReadyToResume())
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Mouse.current.EndFrame();
            foreach (Object obj in pendingDestroys.ToList())
            {
                DestroyNow(obj);
            }
            pendingDestroys.Clear();
        }

        /// <summary>
        /// OnApplicationQuit on every component of the scene.
        /// </summary>
        public static void Quit()
        {
            foreach (Behaviour behaviour in AllBehaviours(true).ToList())
            {
                Call(behaviour, "OnApplicationQuit");
            }
        }

        private static IEnumerable<Behaviour> AllBehaviours(bool includeInactive = false)
        {
            return FindComponents<Behaviour>(includeInactive);
        }

        internal static IEnumerable<T> FindComponents<T>(bool includeInactive)
        {
            foreach (GameObject root in roots.ToList())
            {
                foreach (T found in root.GetComponentsInChildren<T>(includeInactive))
                {
                    yield return found;
                }
            }
        }

        #region Lifecycle

        internal static void ComponentAdded(Component component)
        {
            if (SceneLoaded && component is Behaviour behaviour && component.gameObject.activeInHierarchy)
            {
                Wake(behaviour);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!SceneLoaded)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive)
            {
                Activate(go);
            }
            else if (!isActive && wasActive)
            {
                Deactivate(go);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!SceneLoaded || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (behaviour.enabledValue)
            {
                Wake(behaviour);
            }
            else if (behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToList())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (component is Behaviour behaviour && component)
                {
                    Wake(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabledValue && !behaviour.onEnableCalled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
            foreach (Component component in go.components.ToList())
            {
                if (component is Behaviour behaviour && behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = false;
                    if (behaviour is MonoBehaviour mono)
                    {
                        StopAllCoroutines(mono);
                    }
                    Call(behaviour, "OnDisable");
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                roots.Remove(go);
                MarkDestroyed(go);
                return;
            }
            if (obj is Behaviour behaviour && behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Call(behaviour, "OnDisable");
            }
            if (obj is Component component)
            {
                if (component is MonoBehaviour mono)
                {
                    StopAllCoroutines(mono);
                }
                // OnDestroy is sent here even to a component that was never awoken, unlike Unity,
                // which sends OnDestroy only to objects that were once active.
                Call(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (Component component in go.components.ToList())
            {
                if (component is MonoBehaviour mono)
                {
                    StopAllCoroutines(mono);
                }
                if (SceneLoaded && component is Behaviour behaviour && behaviour.awoken)
                {
                    Call(component, "OnDestroy");
                }
                component.destroyed = true;
            }
            go.destroyed = true;
        }

        /// <summary>
        /// Calls a message method such as Awake or Update, private ones included, logging what it
        /// throws.
        /// </summary>
        internal static void Call(Component target, string methodName)
        {
            MethodInfo method = FindMessage(target.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                // The returned value is dropped, so a Start written as an IEnumerator never runs
                // its body here, unlike Unity, which runs such a Start as a coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string methodName)
        {
            if (methodCache.TryGetValue((type, methodName), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                found = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            methodCache[(type, methodName)] = found;
            return found;
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner && c.root == routine).ToList())
            {
                coroutine.Stop();
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList())
            {
                coroutine.Stop();
            }
        }

        /// <summary>
        /// Runs the routine's chain until it yields something to wait for, or ends.
        /// </summary>
        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.chain.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.Stop();
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.chain.Pop();
                    if (coroutine.chain.Count == 0)
                    {
                        coroutine.Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.chain.Push(nested);
                    continue;
                }
                coroutine.Wait(current);
                return;
            }
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Clones a GameObject's hierarchy, or the hierarchy of a component's object: serialized fields
        /// are copied, lists and UnityEvents as new copies, references into the original point at the
        /// clone's parts.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool loaded = SceneLoaded;
            SceneLoaded = false;
            GameObject copy = CloneObjects(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            copy.transform.SetParent(parent, false);
            SceneLoaded = loaded;
            if (loaded && copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return map[original];
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform sourceRect && copy.transform is RectTransform copyRect)
            {
                copyRect.sizeDelta = sourceRect.sizeDelta;
                copyRect.anchoredPosition = sourceRect.anchoredPosition;
            }
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneObjects(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(EngineLoop).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType || JsonUtility.IsSerialized(field))
                    {
                        field.SetValue(to, MapValue(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case UnityEventBase unityEvent:
                    return unityEvent.CloneWith(target => (Object)MapValue(target, map));
                case string:
                    return value;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(MapValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(MapValue(item, map));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    /// <summary>
    /// A running routine: a chain of nested enumerators and what its top one waits for. The wait
    /// start is kept here, so one WaitForSeconds instance can be yielded again and again.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> chain = new Stack<IEnumerator>();
        internal bool done;
        private object waitingOn;
        private int yieldFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            chain.Push(root);
        }

        internal void Stop()
        {
            done = true;
        }

        internal void Wait(object instruction)
        {
            waitingOn = instruction;
            yieldFrame = EngineLoop.FrameCount;
            if (instruction is WaitForSeconds wait)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }

        internal bool ReadyToResume()
        {
            switch (waitingOn)
            {
                case WaitForSeconds:
                    return Time.time >= resumeTime - 0.0001f;
                case Coroutine other:
                    return other.done;
                default:
                    return EngineLoop.FrameCount > yieldFrame;
            }
        }
    }
}
