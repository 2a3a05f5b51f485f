/*
 * Central state switch: each game state sets which handler the Escape input drives and shows or
 * hides the main menu, pause and scenario canvases through the other managers' static instances,
 * then records the state. At Start it enters the main menu state, relying on those managers having
 * set their instances in Awake, which Unity runs before any Start.
 */
using UnityEngine;
using UnityEngine.Localization.Pseudo;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public GameState currentGameState { get; private set; }

    public AudioPlayer audioPlayer;

    private void Awake()
    {
        // Each new instance overwrites the reference; there is no duplicate check.
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        SwitchState(GameState.MainMenu);

        Debug.Log("open main menu in gm");
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Opens/Closes the corresponding canvas when switching states!
    /// </summary>
    /// <param name="nextState"></param>
    public void SwitchState(GameState nextState)
    {
        switch (nextState)
        {
            case GameState.MainMenu:
                Debug.Log("acutally opening mmm in gm");
                InputManager.Instance.SetEscapeInMainAndPauseMenu();

                MainMenuManager.instance.ShowMainMenu();
                PauseMenuManager.instance.HidePauseCanvas();
                ScenarioManager.instance.HideVideoconferenceAndClassroom();

                currentGameState = GameState.MainMenu;

                break;
            // Pausing leaves the underlying scene canvases as they are and only opens the pause
            // menu on top, unlike the menu and scene states.
            case GameState.Pause:
                InputManager.Instance.SetEscapeInMainAndPauseMenu();

                PauseMenuManager.instance.OpenPauseMenu();

                currentGameState = GameState.Pause;

                break;
            case GameState.Classroom:

                InputManager.Instance.SetEscapeInDialog();

                MainMenuManager.instance.CloseMainMenu();
                PauseMenuManager.instance.HidePauseCanvas();
                ScenarioManager.instance.ShowClassroom();

                currentGameState = GameState.Classroom;

                break;
            case GameState.VideoCall:

                InputManager.Instance.SetEscapeInDialog();

                MainMenuManager.instance.CloseMainMenu();
                PauseMenuManager.instance.HidePauseCanvas();
                ScenarioManager.instance.ShowVideoconference();

                currentGameState = GameState.VideoCall;

                break;
            case GameState.Transition:
                // This handles the state transition before/after the start/outro of a scenario
                InputManager.Instance.SetEscapeInDialog();

                // Only the Escape binding changes here; no canvas is shown or hidden.
                currentGameState = GameState.Transition;

                break;
        }
    }

}
