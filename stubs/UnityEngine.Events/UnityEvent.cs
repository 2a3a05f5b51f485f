// Stand-in for the Unity engine: UnityEvent and the pointer event interfaces. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent listeners are the ones the scene sets up (a target object, a method name and fixed
    /// arguments); they are copied by Instantiate. Runtime listeners are added in code.
    /// </summary>
    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public object[] arguments;
        }

        private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        protected List<Delegate> runtimeCalls = new List<Delegate>();

        /// <summary>
        /// What the inspector does (stand-in): call the named method on the target with these
        /// arguments; with none given, a one-parameter method gets the event's value.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        internal UnityEventBase CloneWith(Func<Object, Object> mapTarget)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.runtimeCalls = new List<Delegate>();
            copy.persistentCalls = persistentCalls
                .Select(c => new PersistentCall { target = mapTarget(c.target), methodName = c.methodName, arguments = c.arguments })
                .ToList();
            return copy;
        }

        protected void InvokeAll(object[] eventArguments)
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (!call.target)
                {
                    continue;
                }
                object[] arguments = call.arguments.Length > 0 ? call.arguments : eventArguments;
                MethodInfo method = FindMethod(call.target.GetType(), call.methodName, arguments.Length);
                if (method == null && call.arguments.Length == 0)
                {
                    // A listener without parameters ignores the event's value.
                    arguments = call.arguments;
                    method = FindMethod(call.target.GetType(), call.methodName, 0);
                }
                if (method == null)
                {
                    Debug.LogError("No method " + call.methodName + " on " + call.target);
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] filled = parameters.Select((p, i) => i < arguments.Length ? arguments[i] : p.DefaultValue).ToArray();
                Run(() => method.Invoke(call.target, filled));
            }
            foreach (Delegate call in runtimeCalls.ToList())
            {
                Run(() => call.DynamicInvoke(eventArguments));
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName, int argumentCount)
        {
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName)
                .Where(m => m.GetParameters().Length >= argumentCount && m.GetParameters().Skip(argumentCount).All(p => p.IsOptional))
                .OrderBy(m => m.GetParameters().Length)
                .FirstOrDefault();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            runtimeCalls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            runtimeCalls.Remove(call);
        }

        public void Invoke()
        {
            InvokeAll(new object[0]);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            runtimeCalls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            runtimeCalls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>
    /// The body is empty here, unlike Unity's EventSystem, which routes pointer and navigation
    /// input to UI objects.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and nothing is kept, unlike Unity, where the event
        /// data holds a reference to it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// Carries no pointer position, button or hover data, unlike Unity's PointerEventData.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
