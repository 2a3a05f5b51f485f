using UnityEngine;
using UnityEngine.InputSystem;

public class PauseMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject pauseCanvas;
    [SerializeField]
    private MainMenuManager mainMenu;
    [SerializeField]
    private ScenarioManager scenarioManager;

    public static PauseMenuManager instance;
    private UISubmenu uISubmenu;
    private BaseButtonLogic responseButton;
    private GameState previousState;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        HidePauseCanvas();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Opens/Closes the pause menu via the in-game button
    /// </summary>
    public void TogglePauseFromButton()
    {
        // Button and key share this logic; the canvas's active state is the single source of pause
        // state.
        if (pauseCanvas.gameObject.activeSelf)
        {
            ClosePauseMenu();
        }
        else
        {
            OpenPauseMenu();
        }
    }

    /// <summary>
    /// Opens/Closes the pause menu via the corresponding keyboard button
    /// </summary>
    /// <param name="context"></param>
    public void TogglePause(InputAction.CallbackContext context)
    {
        Debug.Log("pause performed");
        if (pauseCanvas.gameObject.activeSelf)
        {
            ClosePauseMenu();
        }
        else
        {
            OpenPauseMenu();
        }
    }

    public void HidePauseCanvas()
    {
        pauseCanvas.SetActive(false);
    }

    public void ClosePauseMenu()
    {
        // Cleared first so the menu's selection does not linger once the dialog regains focus.
        NavigationManager.instance.ResetSelectedButton();
        HidePauseCanvas();

        InputManager.Instance.SetEscapeInDialog();

        // Undoes the freeze from OpenPauseMenu; also runs from ReturnToMainMenu.
        Time.timeScale = 1;

        // Dialog actions were disabled while paused so confirm could not advance text under the
        // menu.
        InputManager.Instance.inputActions.Dialog.Enable();

        // When there's a response button, handle it
        if (responseButton != null)
        {
            // Restores the response that was selected before pausing.
            responseButton.SelectButton(false, false);
        }
        else
        {
            // When there's a response handler and it is waiting for a response, then select that
            if (FindObjectOfType<DialogHandler>(true).bWaitingForResponse)
            {
                // With no remembered button, the response list is reopened so keyboard focus
                // returns to it.
                FindObjectOfType<ResponseHandler>(true).responseSubmenu.OpenSubmenu();
            }
        }
    }


    public void OpenPauseMenu()
    {
        InputManager.Instance.SetEscapeInMainAndPauseMenu();

        // Freezes time-based updates while the menu is open.
        Time.timeScale = 0;

        // Remember the selection only when a response is awaited; otherwise it is cleared so a
        // stale button is not reselected.
        if (NavigationManager.instance.currentlySelectedButton != null && FindObjectOfType<DialogHandler>(true).bWaitingForResponse)
        {
            responseButton = NavigationManager.instance.currentlySelectedButton;
        }
        else
        {
            responseButton = null;
        }

        if (uISubmenu == null)
        {
            uISubmenu = GetComponent<UISubmenu>();
        }

        InputManager.Instance.inputActions.Dialog.Disable();

        pauseCanvas.SetActive(true);
        uISubmenu.OpenSubmenu();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    public void ReturnToPauseMenuFromSettings()
    {
        // uISubmenu is set on first OpenPauseMenu, so this must not run before the menu was ever
        // opened.
        uISubmenu.OpenSubmenu();
    }

    public void ReturnToMainMenu()
    {
        // Unpauses and restores time scale before leaving the scenario.
        ClosePauseMenu();
        scenarioManager.GoToMainMenu();
    }
}
