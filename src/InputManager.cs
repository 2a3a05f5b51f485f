/*
 * Sets up the generated input actions and wires them to menu navigation, pausing and dialog: arrow
 * and submit actions drive the NavigationManager, dialog confirm advances the dialog, and Escape
 * is switched between menu navigation and the pause toggle depending on context. GameManager and
 * the pause menu call the two Escape methods as states change.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    public DiversiTalesInputActions inputActions;

    [SerializeField]
    private NavigationManager navigationManager;
    [SerializeField]
    private PauseMenuManager pauseMenuManager;

    [SerializeField]
    private PauseButtonController pauseButtonController;
    
    [SerializeField]
    private DialogHandler dialogHandler;

    public static InputManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        if (inputActions == null)
        {
            inputActions = new DiversiTalesInputActions();
        }

        inputActions.UI.Enable();
        inputActions.Pause.Enable();

        // These lookups include inactive objects and replace whatever was assigned in the
        // Inspector.
        navigationManager = FindObjectOfType<NavigationManager>(true);
        pauseMenuManager = FindObjectOfType<PauseMenuManager>(true);

        inputActions.UI.Up.performed += navigationManager.SelectUp;
        inputActions.UI.Right.performed += navigationManager.SelectRight;
        inputActions.UI.Down.performed += navigationManager.SelectDown;
        inputActions.UI.Left.performed += navigationManager.SelectLeft;
        inputActions.UI.Submit.performed += navigationManager.Submit;
        inputActions.Dialog.DialogConfirm.performed += FindObjectOfType<DialogHandler>(true).ContinueDialog;
        // Mouse confirm goes through a check so a click on the pause button does not also advance
        // the dialog.
        inputActions.Dialog.DialogConfirmMouse.performed += CheckIfDialogOrPause;
    }

    /// <summary>
    /// Removing a handler that is not subscribed has no effect, so this works from either Escape
    /// mode.
    /// </summary>
    public void SetEscapeInMainAndPauseMenu()
    {
        inputActions.UI.Escape.performed -= pauseMenuManager.TogglePause;
        inputActions.UI.Escape.performed += navigationManager.HitEscape;
    }

    public void SetEscapeInDialog()
    {
        inputActions.UI.Escape.performed -= navigationManager.HitEscape;
        inputActions.UI.Escape.performed += pauseMenuManager.TogglePause;
    }

    public void CheckIfDialogOrPause(InputAction.CallbackContext context)
    {
        if (!pauseButtonController.isPointerOverPauseButton) 
        { 
            dialogHandler.ContinueDialog(context);
        }
    }
}
