using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// References into the scene that SceneBuilder made: managers, canvases, named buttons and the
/// parts that Program, the screen printer and the tests look at.
/// </summary>
public class GameScene
{
    // Managers
    public GameManager GameManager;
    public DataPersistenceManager DataPersistence;
    public InputManager Input;
    public NavigationManager Navigation;
    public LocalizationManager Localization;
    public UISoundManager UISounds;
    public BoolValueHandler Bools;
    public DialogAssetHandler DialogAssets;
    public EventHandler Events;
    public AudioPlayer AudioPlayer;
    public VolumeManager Volume;
    public AudioMixer Mixer;
    public MainMenuManager MainMenu;
    public ScenarioManager Scenarios;
    public ReplayScenarioSelection Replay;
    public DialogHandler Dialog;
    public ResponseHandler Responses;
    public DialogTimer Timer;
    public LogManager Log;
    public InfoScreenManager InfoScreen;
    public PauseMenuManager PauseMenu;
    public SettingsManager Settings;
    public WhiteScreenManager WhiteScreen;

    // Data
    public List<ScenarioSO> ScenarioAssets = new List<ScenarioSO>();

    // Canvases and panels
    public GameObject MainMenuCanvas;
    public GameObject ScenarioSelection;
    public GameObject ModeSelection;
    public GameObject SubjectSelection;
    public GameObject ReplayPanel;
    public GameObject VideoCallCanvas;
    public GameObject ClassroomCanvas;
    public GameObject DialogCanvas;
    public GameObject DialogBox;
    public GameObject Disclaimer;
    public GameObject ResponseBox;
    public GameObject TimerObject;
    public GameObject InfoScreenCanvas;
    public GameObject ScenarioPanel;
    public GameObject InformationPanel;
    public GameObject NoScenarioInfo;
    public GameObject PauseCanvas;
    public GameObject SettingsPanel;
    public GameObject WhiteScreenCanvas;

    // Images
    public Image WhiteScreenImage;
    public Image CallPortrait;
    public Image ClassroomBackground;
    public Image ClassroomCharacter;
    public Image TimerFill;
    public Image LanguageFlag;

    // Texts
    public TextMeshProUGUI LineText;
    public TextMeshProUGUI SpeakerText;
    public TextMeshProUGUI HiddenLineText;
    public TextMeshProUGUI InfoText;
    public TextMeshProUGUI ResolutionText;
    public List<TextMeshProUGUI> LogTexts = new List<TextMeshProUGUI>();

    // Sliders
    public Slider ProgressSlider;
    public Slider MasterSlider;
    public Slider MusicSlider;
    public Slider SfxSlider;

    // Buttons, by object name
    public Dictionary<string, BaseButtonLogic> Buttons = new Dictionary<string, BaseButtonLogic>();
    public List<ResponseButton> ResponseButtons = new List<ResponseButton>();
    public List<ScenarioInfo> ScenarioInfos = new List<ScenarioInfo>();
    public LanguageSelectionButton LanguageButton;
    public ResolutionSelectionButton ResolutionButton;
    public ToggleButton TextScrollToggle;
    public ToggleButton DialogTimerToggle;
    public ToggleButton FullscreenToggle;
    public ToggleButton TextColorsToggle;
    public SliderButton MasterVolumeButton;
    public SliderButton MusicVolumeButton;
    public SliderButton SfxVolumeButton;
    public Button ReplayModeButton;
    public ReplayScenarioButton ReplayButtonPrefab;

    /// <summary>
    /// The button logic on the object of that name (null if there is none).
    /// </summary>
    public BaseButtonLogic GetButton(string name)
    {
        BaseButtonLogic button;
        Buttons.TryGetValue(name, out button);
        return button;
    }

    /// <summary>
    /// The first active object of that name, depth-first through the scene's roots; exact name
    /// first, then ignoring case.
    /// </summary>
    public static GameObject FindActive(string name)
    {
        GameObject found = null;
        foreach (GameObject root in EngineLoop.Roots)
        {
            found = FindIn(root, name, false);
            if (found != null)
            {
                return found;
            }
        }
        foreach (GameObject root in EngineLoop.Roots)
        {
            found = FindIn(root, name, true);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static GameObject FindIn(GameObject go, string name, bool ignoreCase)
    {
        if (go == null || !go.activeSelf)
        {
            return null;
        }
        bool match = ignoreCase
            ? string.Equals(go.name, name, System.StringComparison.OrdinalIgnoreCase)
            : go.name == name;
        if (match)
        {
            return go;
        }
        foreach (Transform child in go.transform)
        {
            GameObject found = FindIn(child.gameObject, name, ignoreCase);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Gives the replay buttons the game clones at run time readable names, e.g. "Replay
    /// Diversity" (the clones are all named after the prefab).
    /// </summary>
    public void NameReplayButtons()
    {
        if (ReplayPanel == null)
        {
            return;
        }
        HashSet<string> used = new HashSet<string>();
        foreach (ReplayScenarioButton button in ReplayPanel.GetComponentsInChildren<ReplayScenarioButton>(true))
        {
            if (button == null || button.correspondingScenario == null)
            {
                continue;
            }
            string name = "Replay " + button.correspondingScenario.scenarioType;
            if (used.Contains(name))
            {
                name = "Replay " + button.correspondingScenario.scenarioID;
            }
            used.Add(name);
            button.gameObject.name = name;
        }
    }
}
