// Stand-in for the Unity Input System: action maps fired by the keys and mouse button the host types. Not the package.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action { get; internal set; }

            public bool ReadValueAsButton()
            {
                return action != null && action.pressCount > 0;
            }
        }

        internal readonly List<string> bindings = new List<string>();
        internal int pressCount;

        public string name { get; private set; }
        public InputActionType type { get; private set; }
        public InputActionMap actionMap { get; internal set; }

        // As in the package, adding a handler that is already there does nothing.
        private Action<CallbackContext> onStarted;
        private Action<CallbackContext> onPerformed;
        private Action<CallbackContext> onCanceled;

        public event Action<CallbackContext> started { add { onStarted = AddOnce(onStarted, value); } remove { onStarted -= value; } }
        public event Action<CallbackContext> performed { add { onPerformed = AddOnce(onPerformed, value); } remove { onPerformed -= value; } }
        public event Action<CallbackContext> canceled { add { onCanceled = AddOnce(onCanceled, value); } remove { onCanceled -= value; } }

        private static Action<CallbackContext> AddOnce(Action<CallbackContext> handlers, Action<CallbackContext> handler)
        {
            return handlers != null && handlers.GetInvocationList().Contains(handler) ? handlers : handlers + handler;
        }

        /// <summary>
        /// With no type given, this stub makes a Button action, while the package defaults to
        /// Value; the stored type never changes how presses are handled here.
        /// </summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Button, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null)
            {
                bindings.Add(binding);
            }
        }

        public bool enabled
        {
            get { return actionMap != null && actionMap.enabled; }
        }

        public void AddBinding(string path)
        {
            bindings.Add(path);
        }

        internal void Press(string path)
        {
            if (!enabled || !bindings.Contains(path))
            {
                return;
            }
            pressCount++;
            if (pressCount == 1)
            {
                Raise(onStarted);
                Raise(onPerformed);
            }
        }

        internal void Release(string path)
        {
            if (!bindings.Contains(path) || pressCount == 0)
            {
                return;
            }
            pressCount--;
            if (pressCount == 0 && enabled)
            {
                Raise(onCanceled);
            }
        }

        internal void Cancel()
        {
            if (pressCount > 0)
            {
                pressCount = 0;
                Raise(onCanceled);
            }
        }

        /// <summary>
        /// Each handler runs on its own; one that throws is logged and the others still run.
        /// </summary>
        private void Raise(Action<CallbackContext> handlers)
        {
            if (handlers == null)
            {
                return;
            }
            CallbackContext context = new CallbackContext { action = this };
            foreach (Action<CallbackContext> handler in handlers.GetInvocationList().Cast<Action<CallbackContext>>())
            {
                try
                {
                    handler(context);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> actions = new List<InputAction>();

        public string name { get; private set; }
        public bool enabled { get; private set; }

        public InputActionMap(string name = null)
        {
            this.name = name;
            InputSystem.maps.Add(this);
        }

        public IReadOnlyList<InputAction> actionsList
        {
            get { return actions; }
        }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Button, string binding = null)
        {
            InputAction action = new InputAction(name, type, binding);
            action.actionMap = this;
            actions.Add(action);
            return action;
        }

        public void Enable()
        {
            enabled = true;
        }

        /// <summary>
        /// A held action is cancelled when its map is disabled.
        /// </summary>
        public void Disable()
        {
            if (!enabled)
            {
                return;
            }
            foreach (InputAction action in actions)
            {
                action.Cancel();
            }
            enabled = false;
        }

        internal void Press(string path)
        {
            foreach (InputAction action in actions.ToList())
            {
                action.Press(path);
            }
        }

        internal void Release(string path)
        {
            foreach (InputAction action in actions.ToList())
            {
                action.Release(path);
            }
        }
    }

    /// <summary>
    /// The body is empty here, unlike the package, where an asset holds action maps.
    /// </summary>
    public class InputActionAsset : ScriptableObject
    {
    }

    /// <summary>
    /// Where the host's key presses come in (stand-in): a control path such as "&lt;Keyboard&gt;/enter".
    /// </summary>
    public static class InputSystem
    {
        internal static readonly List<InputActionMap> maps = new List<InputActionMap>();

        public static void Press(string controlPath)
        {
            foreach (InputActionMap map in maps.ToList())
            {
                map.Press(controlPath);
            }
        }

        public static void Release(string controlPath)
        {
            foreach (InputActionMap map in maps.ToList())
            {
                map.Release(controlPath);
            }
        }

        internal static void Reset()
        {
            maps.Clear();
            Mouse.current.EndFrame();
        }
    }

    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue()
        {
            return value;
        }
    }

    public class Mouse
    {
        /// <summary>
        /// Always an instance here, unlike the package, where Mouse.current is null when no mouse
        /// is connected.
        /// </summary>
        public static Mouse current { get; } = new Mouse();

        public Vector2Control delta { get; } = new Vector2Control();

        /// <summary>
        /// Moves the pointer; the delta lasts until the end of the frame (stand-in).
        /// </summary>
        public void Move(Vector2 movement)
        {
            delta.value = movement;
        }

        internal void EndFrame()
        {
            delta.value = Vector2.zero;
        }
    }
}
