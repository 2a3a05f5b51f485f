/*
 * Builds the game's keyboard and mouse bindings in code as three named action maps, all created
 * when an instance is constructed. Each new Input System map starts disabled, so callers switch a
 * group of actions on or off through that map's Enable and Disable. The Pause map holds no
 * actions.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: UI navigation, pause and dialog confirmation, each map with its own
/// Enable and Disable.
/// </summary>
public class DiversiTalesInputActions
{
    public UIActions UI { get; } = new UIActions();
    public PauseActions Pause { get; } = new PauseActions();
    public DialogActions Dialog { get; } = new DialogActions();

    /// <summary>
    /// One action map, switched on and off as a whole.
    /// </summary>
    public abstract class ActionMap
    {
        /// <summary>
        /// Each subclass constructor fills this map with its actions, and the map is never replaced
        /// afterwards.
        /// </summary>
        protected readonly InputActionMap map;

        protected ActionMap(string name)
        {
            map = new InputActionMap(name);
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }

    public class UIActions : ActionMap
    {
        public InputAction Up { get; }
        public InputAction Right { get; }
        public InputAction Down { get; }
        public InputAction Left { get; }
        public InputAction Submit { get; }
        public InputAction Escape { get; }

        public UIActions() : base("UI")
        {
            // Each direction answers to its arrow key and to the matching WASD key, and the action
            // fires from either binding.
            Up = map.AddAction("Up", binding: "<Keyboard>/upArrow");
            Up.AddBinding("<Keyboard>/w");
            Right = map.AddAction("Right", binding: "<Keyboard>/rightArrow");
            Right.AddBinding("<Keyboard>/d");
            Down = map.AddAction("Down", binding: "<Keyboard>/downArrow");
            Down.AddBinding("<Keyboard>/s");
            Left = map.AddAction("Left", binding: "<Keyboard>/leftArrow");
            Left.AddBinding("<Keyboard>/a");
            // Enter is also bound to DialogConfirm, so with both the UI and Dialog maps enabled,
            // one Enter press reaches both actions.
            Submit = map.AddAction("Submit", binding: "<Keyboard>/enter");
            Escape = map.AddAction("Escape", binding: "<Keyboard>/escape");
        }
    }

    public class PauseActions : ActionMap
    {
        /// <summary>
        /// This map holds no actions, so enabling it does not make any input respond.
        /// </summary>
        public PauseActions() : base("Pause")
        {
        }
    }

    public class DialogActions : ActionMap
    {
        public InputAction DialogConfirm { get; }
        public InputAction DialogConfirmMouse { get; }

        public DialogActions() : base("Dialog")
        {
            DialogConfirm = map.AddAction("DialogConfirm", binding: "<Keyboard>/space");
            DialogConfirm.AddBinding("<Keyboard>/enter");
            // Mouse clicks get an action of their own, so callers can tell a pointer confirmation
            // from a key confirmation.
            DialogConfirmMouse = map.AddAction("DialogConfirmMouse", binding: "<Mouse>/leftButton");
        }
    }
}
