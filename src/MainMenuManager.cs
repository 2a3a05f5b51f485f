/*
 * Drives the main menu: showing it silences scenario and video-call audio, starts menu music,
 * force-finishes any dialog, closes the scenario selection and opens the menu's submenu; closing
 * it stops the menu music and hides the canvas. It also hands off to scenario selection when the
 * game starts and quits the application.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject mainMenuCanvas;
    [SerializeField]
    private ScenarioManager scenarioSelection;
    [SerializeField]
    private GameObject videoconferenceCanvas;
    [SerializeField]
    private GameObject clasroomCanvas;
    [SerializeField]
    private GameObject whiteScreenCanvas;
    [SerializeField]
    private DialogHandler dialogHandler;
    [SerializeField]
    private AudioPlayer audioPlayer;

    public bool canEnterPauseMenu;

    public static MainMenuManager instance;
    private UISubmenu correspondingSubmenu;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // GameManager's Start also reaches ShowMainMenu through its main menu state, so this can
        // run twice at launch.
        ShowMainMenu();
    }

    public void QuitGame()
    {
        Debug.Log("selected langauge: " + LocalizationSettings.SelectedLocale.name);
        Application.Quit();
    }

    /// <summary>
    /// Opens the Main Menu to the screen
    /// </summary>
    public void ShowMainMenu()
    {
        audioPlayer.StopVideoCallMusic();
        audioPlayer.StopVideoCallAmbience();
        audioPlayer.StopScenarioMusic();
        audioPlayer.StopScenarioAmbience();
        audioPlayer.PlayMainMenuMusic();
        dialogHandler.ForceFinishDialog();
        scenarioSelection.CloseScenarioSelection();
        // Reset each time the menu is shown, so the flag only reflects scenarios started since the
        // last return to the menu.
        scenarioSelection.playedAlreadyAScenarioInThisRun = false;
        mainMenuCanvas.SetActive(true);
        OpenSubmenu();
        Debug.Log("opening main menu");
    }

    public void OpenSubmenu()
    {
        if(correspondingSubmenu == null)
        {
            // Looked up once on first use and cached.
            correspondingSubmenu = GetComponent<UISubmenu>();
        }
        correspondingSubmenu.OpenSubmenu();
    }

    /// <summary>
    /// Opens the scenario selection screen
    /// </summary>
    public void StartGame()
    {
        scenarioSelection.ShowScenarioSelection();
    }

    public void OpenWebsite()
    {
        Application.OpenURL("https://www.university.example/diversity/campus/serious-game.html");
    }


    public void CloseMainMenu()
    {
        audioPlayer.StopMainMenuMusic();
        mainMenuCanvas.SetActive(false);
        scenarioSelection.CloseScenarioSelection();

    }
}
