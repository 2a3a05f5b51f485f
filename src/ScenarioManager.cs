/*
 * Runs the game's scenario loop as a scene singleton: it opens the selection menus, chooses a
 * scenario, plays it through one coroutine and records the result for saving. A run goes video
 * call intro, classroom main dialog, video call feedback, then the outro. White-screen fades cover
 * each state switch, and both input maps are turned off during every transition. Only one run
 * exists at a time, because each starter stops playScenarioRoutine before replacing it, and fades
 * are serialized through fadeRoutine the same way. LoadGame must run before picking, playing,
 * saving or the progress bar, since it builds scenarioList and the three per-type played lists
 * they read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioManager : MonoBehaviour, IDataPersistence
{
    [SerializeField] private DialogHandler dialogHandler;

    public GameState currentGameState { get; private set; }

    public ScenarioSO currentScenario;

    [SerializeField] private GameObject videoconferenceCanvas;
    [SerializeField] private Image classroomPortrait;

    [SerializeField] private GameObject clasroomCanvas;
    [SerializeField] private Image classroomBackgroundImage;
    [SerializeField] private Image videoconferencePortrait;

    [SerializeField]
    private List<ScenarioSO> scenarios;

    [SerializeField]
    private GameObject scenarioSelectionGO;

    [SerializeField]
    private GameObject scenarioSelectionModeGO;

    [SerializeField]
    private GameObject scenarioThemeSelectionGO;

    [SerializeField]
    private TextAsset betweenScenariosDialog; //dialog between the conversations with the ai

    [SerializeField]
    private TextAsset startCallDialog; //dialog to start the video conferenece - only played the first time

    public List<ScenarioSO> listOfAllScenarios;

    /// <summary>
    /// Runtime wrappers built from listOfAllScenarios by InitializeScenarios. Every pick and ID
    /// lookup searches this list, not the ScriptableObjects.
    /// </summary>
    public List<Scenario> scenarioList;

    //separate scenario lists to calculate progress bar
    private List<Scenario> diversityScenarios;
    private List<Scenario> handicapScenarios;
    private List<Scenario> familyScenarios;

    /// <summary>
    /// Set once a run gets past its video call intro and read by ReplayScenario. A run stopped
    /// earlier leaves the previous value.
    /// </summary>
    Scenario lastPlayedScenario;

    [SerializeField]
    private Button replayScenarioButton;

    /// <summary>
    /// Kept as the IEnumerator so StopCoroutine can end the current run before another starts.
    /// </summary>
    IEnumerator playScenarioRoutine;

    InfoScreenManager infoScreenManager;

    public static ScenarioManager instance;

    public AudioPlayer audioPlayer;

    [SerializeField]
    UISubmenu scenarioSelectionSubmenu;

    [SerializeField]
    UISubmenu subjectSelectionSubmenu;

    /// <summary>
    /// Limits startCallDialog to the first run per session. SaveGame and LoadGame don't touch it.
    /// </summary>
    public bool playedAlreadyAScenarioInThisRun;

    [SerializeField]
    ReplayScenarioSelection replayScenarioManager;

    [SerializeField]
    private Slider progressSlider;

    /// <summary>
    /// Handle of the fade currently running. Every fade first stops the previous one, so two fades
    /// never drive the white screen at once.
    /// </summary>
    Coroutine fadeRoutine;

    private void Awake()
    {
        instance = this;

        // Passing true finds the InfoScreenManager even if its object is inactive.
        infoScreenManager = FindObjectOfType<InfoScreenManager>(true);
    }

    public void CloseScenarioSelection()
    {
        scenarioSelectionGO.SetActive(false);
        FindObjectOfType<InfoScreenManager>(true).HideInfoScreenUI();
    }

    /// <summary>
    /// From the main menu state, only the menu is shown again. From any other state, the full faded
    /// return in ReturnToMainMenu runs.
    /// </summary>
    public void LeaveScenarioSelection()
    {
        if (GameManager.instance.currentGameState == GameState.MainMenu)
        {
            MainMenuManager.instance.ShowMainMenu();
        }
        else
        {
            GoToMainMenu();
        }
    }

    // ui helper functions for showing game levels

    public void ShowClassroom()
    {
        clasroomCanvas.SetActive(true);
        videoconferenceCanvas.SetActive(false);
    }

    public void ShowVideoconference()
    {
        videoconferenceCanvas.SetActive(true);
        clasroomCanvas.SetActive(false);
    }

    public void HideVideoconferenceAndClassroom()
    {
        videoconferenceCanvas.SetActive(false);
        clasroomCanvas.SetActive(false);
    }

    public void ShowScenarioSelection()
    {


        // The replay button is shown and interactable only when ReplayScenarioSelection reports
        // something to replay.
        if (replayScenarioManager.CheckIfReplayableScenariosAreAvailable())
        {
            replayScenarioButton.interactable = true;
            replayScenarioButton.gameObject.SetActive(true);
        }
        else
        {
            replayScenarioButton.interactable = false;
            replayScenarioButton.gameObject.SetActive(false);
        }

        scenarioSelectionGO.SetActive(true);
        scenarioThemeSelectionGO.SetActive(false);
        replayScenarioManager.HideReplayScenarioSelection();

        scenarioSelectionModeGO.SetActive(true);
        scenarioSelectionSubmenu.OpenSubmenu();
        // Also shown after the outro, in the video call, where Escape was bound to pause.
        InputManager.Instance.SetEscapeInMainAndPauseMenu();
    }

    public void ShowSubjectSelection()
    {
        scenarioSelectionGO.SetActive(true);
        scenarioThemeSelectionGO.SetActive(true);
        scenarioSelectionModeGO.SetActive(false);
        subjectSelectionSubmenu.OpenSubmenu();
    }

    public void ShowReplayScenarioSelection()
    {
        scenarioSelectionGO.SetActive(true);
        scenarioThemeSelectionGO.SetActive(false);
        scenarioSelectionModeGO.SetActive(false);
        replayScenarioManager.ShowReplayScenarioSelection();
    }

    /// <summary>
    /// Stops any run in progress, then starts a new one on the scenario PickARandomScenario
    /// returns.
    /// </summary>
    public void PickAndStartScenario()
    {
        if (playScenarioRoutine != null)
        {
            StopCoroutine(playScenarioRoutine);
        }

        playScenarioRoutine = PlayScenario(PickARandomScenario());
        StartCoroutine(playScenarioRoutine);
    }

    /// <summary>
    /// Each phase follows the same pattern: disable input, fade to white, swap state, portrait and
    /// sprites under the white, fade out, re-enable input, then step through the phase's dialog.
    /// Every dialog is skipped if DialogHandler reports one already running. The scenario only
    /// counts as played after its feedback dialog, so stopping the run earlier records nothing.
    /// </summary>
    public IEnumerator PlayScenario(Scenario scenarioToStart)
    {
        // Both input maps stay off through the fade, so neither menu nor dialog input is handled
        // mid-transition.
        InputManager.Instance.inputActions.Dialog.Disable();
        InputManager.Instance.inputActions.UI.Disable();

        //reset bool values
        FindObjectOfType<BoolValueHandler>(true).ResetAllBools();

        LogManager.Instance.ResetLog();

        CloseScenarioSelection();

        yield return null;

        //only change to video call when the game isnt on video call already
        if (GameManager.instance.currentGameState != GameState.VideoCall)
        {
            yield return WhiteScreenManager.instance.FadeWhiteScreenIn(1f);

            yield return new WaitForSeconds(1f);

            // The portrait is switched while the screen is white, so the change isn't visible.
            dialogHandler.SetPortraitImage(videoconferencePortrait);

            GameManager.instance.SwitchState(GameState.VideoCall);

            // Stop any existing fade coroutine
            if (fadeRoutine != null)
            {
                StopCoroutine(fadeRoutine);
            }

            fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenOut(1f));
            yield return fadeRoutine;

            //set music
            audioPlayer.PlayVideoCallMusic();
            audioPlayer.PlayVideoCallAmbience();
        }
        

        NavigationManager.instance.ResetSelectedButton();
        // Escape pauses again, also for a scenario started from the selection after the outro.
        InputManager.Instance.SetEscapeInDialog();

        InputManager.Instance.inputActions.Dialog.Enable();
        InputManager.Instance.inputActions.UI.Enable();

        // The flag is set before the call dialog starts, so even a run stopped mid-dialog won't
        // play the start call again this session.
        if (!playedAlreadyAScenarioInThisRun)
        {
            playedAlreadyAScenarioInThisRun = true;

            if (!dialogHandler.CheckIfAlreadInDialog())
            {
                //start until we reach an interactive scenario
                yield return dialogHandler.StepThroughDialogue(FindObjectOfType<DialogAssetHandler>(true).LoadDialogAsset(startCallDialog));
            }
        }

        //play the first part of the dialog - he has questions for u etc.
        if (!dialogHandler.CheckIfAlreadInDialog())
        {
            //start until we reach an interactive scenario
            yield return dialogHandler.StepThroughDialogue(FindObjectOfType<DialogAssetHandler>(true).LoadDialogAsset(scenarioToStart.correspondingScenario.introductionDialog));
        }


        InputManager.Instance.inputActions.Dialog.Disable();
        InputManager.Instance.inputActions.UI.Disable();

        //stop playing scenario call music
        audioPlayer.StopVideoCallMusic();
        audioPlayer.StopVideoCallAmbience();

        lastPlayedScenario = scenarioToStart;

        yield return null;

        // Stop any existing fade coroutine
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenIn(1f));
        yield return fadeRoutine;

        // The log is cleared under the white screen at each state switch, so the next phase starts
        // with an empty log.
        LogManager.Instance.ResetLog();

        dialogHandler.SetPortraitImage(classroomPortrait);

        //change background image
        classroomBackgroundImage.sprite = scenarioToStart.correspondingScenario.backgroundSprite;
        // The classroom portrait Image gets this scenario's character sprite. It is the same Image
        // handed to SetPortraitImage above.
        classroomPortrait.sprite = scenarioToStart.correspondingScenario.characterSprite;

        yield return new WaitForSeconds(1f);

        GameManager.instance.SwitchState(GameState.Classroom);

        // Stop any existing fade coroutine
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenOut(1f));
        yield return fadeRoutine;

        yield return null;

        InputManager.Instance.inputActions.Dialog.Enable();
        InputManager.Instance.inputActions.UI.Enable();

        //start classroom music / ambience
        audioPlayer.PlayScenarioMusic();
        audioPlayer.PlayScenarioAmbience();

        //then play the actual interactiuve part
        if (!dialogHandler.CheckIfAlreadInDialog())
        {
            yield return dialogHandler.StepThroughDialogue(FindObjectOfType<DialogAssetHandler>(true).LoadDialogAsset(scenarioToStart.correspondingScenario.mainDialog));
        }

        //stop scenario music
        audioPlayer.StopScenarioMusic();
        audioPlayer.StopScenarioAmbience();

        InputManager.Instance.inputActions.Dialog.Disable();
        InputManager.Instance.inputActions.UI.Disable();

        yield return null;

        // Stop any existing fade coroutine
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenIn(1f));
        yield return fadeRoutine;

        LogManager.Instance.ResetLog();

        GameManager.instance.SwitchState(GameState.VideoCall);

        dialogHandler.SetPortraitImage(videoconferencePortrait);

        yield return new WaitForSeconds(1f);

        // Stop any existing fade coroutine
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenOut(1f));
        yield return fadeRoutine;

        yield return null;

        InputManager.Instance.inputActions.Dialog.Enable();
        InputManager.Instance.inputActions.UI.Enable();

        audioPlayer.PlayVideoCallMusic();
        audioPlayer.PlayVideoCallAmbience();

        //play the feedback dialog
        if (!dialogHandler.CheckIfAlreadInDialog())
        {
            yield return dialogHandler.StepThroughDialogue(FindObjectOfType<DialogAssetHandler>(true).LoadDialogAsset(scenarioToStart.correspondingScenario.feedbackDialog));
        }

        // Recorded between feedback and outro, so the progress bar and replay list update before
        // the outro dialog starts.
        AddScenarioToListOfPlayedScenarios(scenarioToStart);

        //play the outro dialog - hope to see you soon
        if (!dialogHandler.CheckIfAlreadInDialog())
        {
            yield return dialogHandler.StepThroughDialogue(FindObjectOfType<DialogAssetHandler>(true).LoadDialogAsset(betweenScenariosDialog));
        }
    }

    /// <summary>
    /// The selection closes even when nothing has been played yet, and then no run starts. A replay
    /// reuses the same Scenario object, so its type list gains no second entry.
    /// </summary>
    public void ReplayScenario()
    {
        CloseScenarioSelection();
        
        if(lastPlayedScenario != null)
        {
            if (playScenarioRoutine != null)
            {
                StopCoroutine(playScenarioRoutine);
            }
            playScenarioRoutine = PlayScenario(lastPlayedScenario);
            StartCoroutine(playScenarioRoutine);
        }
    }

    /// <summary>
    /// Does the same as GoToMainMenu: both start ReturnToMainMenu without stopping one already
    /// running.
    /// </summary>
    public void FadeInMainMenu()
    {
        StartCoroutine(ReturnToMainMenu());
    }

    public void GoToMainMenu()
    {
        StartCoroutine(ReturnToMainMenu());
    }

    /// <summary>
    /// Stops all four audio tracks, both input maps and the current run before fading. It then
    /// finishes any dialog and switches to MainMenu while the screen is white. Only the UI map is
    /// enabled at the end; the Dialog map stays off until PlayScenario enables it.
    /// </summary>
    public IEnumerator ReturnToMainMenu()
    {
        //stop scenario music
        audioPlayer.StopVideoCallMusic();
        audioPlayer.StopVideoCallAmbience();
        audioPlayer.StopScenarioMusic();
        audioPlayer.StopScenarioAmbience();

        InputManager.Instance.inputActions.Dialog.Disable();
        InputManager.Instance.inputActions.UI.Disable();

        if(playScenarioRoutine != null)
        {
            StopCoroutine(playScenarioRoutine);
            Debug.Log("stop scenario");
        }

        // Stop any existing fade coroutine
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenIn(1f));
        yield return fadeRoutine;

        yield return null;

        dialogHandler.ForceFinishDialog();

        CloseScenarioSelection();
        GameManager.instance.SwitchState(GameState.MainMenu);

        // Stop any existing fade coroutine
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(WhiteScreenManager.instance.FadeWhiteScreenOut(1f));
        yield return fadeRoutine;

        yield return null;

        InputManager.Instance.inputActions.UI.Enable();
    }

    /// <summary>
    /// Starts the main dialog directly and swaps the background, with no fade, state switch or
    /// input change.
    /// </summary>
    public void StartInteractiveScenarioPart(ScenarioSO scenario)
    {
        //change dialog to interactive content dialog
        dialogHandler.StartDialog(scenario.mainDialog);

        classroomBackgroundImage.sprite = scenario.backgroundSprite;
    }

    /// <summary>
    /// Creates one fresh Scenario per ScenarioSO, replacing any earlier list.
    /// </summary>
    private void InitializeScenarios()
    {
        scenarioList = new List<Scenario>();
        foreach(ScenarioSO scenario in listOfAllScenarios)
        {
            Scenario newScenario = new Scenario(scenario);
            scenarioList.Add(newScenario);
        }
    }

    /// <summary>
    /// Each completed scenario adds 1/12, counted across all three type lists: 3 completed give
    /// 0.25, and 12 give 1. The zero branch yields the same 0 the formula would.
    /// </summary>
    public void CalculateProgressBar()
    {
        //calculate progress bar value -- every scenario 1/12 progress
        int numberOfCompletedScenarios = diversityScenarios.Count + handicapScenarios.Count + familyScenarios.Count;

        if (numberOfCompletedScenarios == 0)
        {
            progressSlider.value = 0;
        }
        else
        {
            progressSlider.value = (1f/12f) * numberOfCompletedScenarios;
        }
        Debug.Log("calculatedvalue: " + (1f / 12f) * numberOfCompletedScenarios);
        Debug.Log("slidervalue: " + progressSlider.value);
    }

    /// <summary>
    /// The Contains checks keep each scenario in its type list at most once, so replays don't raise
    /// progress. SetScenarioToPlayed and the progress bar still run on every call, repeats
    /// included.
    /// </summary>
    public void AddScenarioToListOfPlayedScenarios(Scenario scenario)
    {
        //check which type of scenario it is
        if(scenario.correspondingScenario.scenarioType == ScenarioType.Diversity)
        {
            if (!diversityScenarios.Contains(scenario))
            {
                diversityScenarios.Add(scenario);
            }
        }

        if (scenario.correspondingScenario.scenarioType == ScenarioType.Handicap)
        {
            if (!handicapScenarios.Contains(scenario))
            {
                handicapScenarios.Add(scenario);
            }
        }

        if (scenario.correspondingScenario.scenarioType == ScenarioType.Family)
        {
            if (!familyScenarios.Contains(scenario))
            {
                familyScenarios.Add(scenario);
            }
        }

        //set played
        SetScenarioToPlayed(scenario);

        //calculate progress bar value -- every scenario 1/12 progress
        CalculateProgressBar();
    }

    /// <summary>
    /// Marks the Scenario itself, unlocks its entry in the info screen overview and adds it to the
    /// replay selection. It is also called while loading.
    /// </summary>
    private void SetScenarioToPlayed(Scenario scenario)
    {
        scenario.SetScenarioToPlayed();

        //set infoscreen unlocked
        infoScreenManager.AddScenarioToScenarioOverview(scenario.correspondingScenario);

        //add to replayablescenario screen
        replayScenarioManager.AddScenarioToPlayedScenarios(scenario.correspondingScenario);

        Debug.Log("set scenario to played");
    }

    /// <summary>
    /// Returns the first unplayed scenario in list order, so the choice is random only once all
    /// have been played. After that it falls back to GetLeastPlayedScenario over the whole list.
    /// The same Find runs twice, once as the test and once for the value.
    /// </summary>
    public Scenario PickARandomScenario()
    {
        //get a scenario from the list that the player hasnt had yet if there is atleast once like that
        Scenario returnScenario;
        if(scenarioList.Find(x => x.CheckIfAlreadyHadScenario() == false) != null)
        {
            returnScenario = scenarioList.Find(x => x.CheckIfAlreadyHadScenario() == false);
        }
        else
        {
            //get the scenario that was played the least so the scenario poll refreshes
            returnScenario = GetLeastPlayedScenario(scenarioList);
        }
        return returnScenario;
    }

    //called from ui
    public void PickScenarioByType(ScenarioType desiredType)
    {
        // Works like PickAndStartScenario but draws from one type only, and stops a running run
        // first.
        if (playScenarioRoutine != null)
        {
            StopCoroutine(playScenarioRoutine);
        }

        playScenarioRoutine = PlayScenario(PickScenarioOfType(desiredType));
        Debug.Log("routine: " + playScenarioRoutine);
        StartCoroutine(playScenarioRoutine);
    }


    //pick a scenario of a desired type
    public Scenario PickScenarioOfType(ScenarioType desiredType)
    {
        //get a scenario from the list that the player hasnt had yet if there is atleast once like that AND if that scenario is of the desired type
        Scenario returnScenario;
        // Unplayed scenarios of the type come first, in list order; otherwise the least-played of
        // that type is chosen. A type with no scenarios at all hands an empty list to
        // GetLeastPlayedScenario.
        if (scenarioList.Find(x => x.CheckIfAlreadyHadScenario() == false && x.correspondingScenario.scenarioType == desiredType) != null)
        {
            returnScenario = scenarioList.Find(x => x.CheckIfAlreadyHadScenario() == false && x.correspondingScenario.scenarioType == desiredType);
        }
        else
        {
            //get the scenario that was played the least so the scenario poll refreshes
            List<Scenario> scenariosOfCorrectType = scenarioList.FindAll(x => x.correspondingScenario.scenarioType == desiredType);

            returnScenario = GetLeastPlayedScenario(scenariosOfCorrectType);
        }
        return returnScenario;
    }

    //get the least played scenario
    public Scenario GetLeastPlayedScenario(List<Scenario> scenarioList)
    {
        // Callers must pass a non-empty list, since the last step indexes into the ties. Example:
        // play counts 2, 1, 1 give lowest 1 and two ties, and Random.Range(0, 2) returns 0 or 1
        // because its int max is exclusive.
        List<Scenario> returnList = new List<Scenario>();

        // Any real play count below this start value replaces it on the first pass.
        int lowestNrOfPlays = 1000000; //something thats suuuuuper high

        //get the lowest nr of plays
        foreach (var item in scenarioList)
        {
            if (item.numberOfTimesScenarioWasPlayedInThisRun < lowestNrOfPlays)
            {
                lowestNrOfPlays = item.numberOfTimesScenarioWasPlayedInThisRun;
            }
        }

        //find the scenarios that match this lowest nr of plays -- maybe more than one!
        returnList = scenarioList.FindAll(x => x.numberOfTimesScenarioWasPlayedInThisRun == lowestNrOfPlays);

        //pick a random scenario of those still available
        int coinFlip = UnityEngine.Random.Range(0, returnList.Count);

        Scenario returnScenario = returnList[coinFlip];

        return returnScenario;

    }

    //when game is loaded
    public void LoadGame(GameData data)
    {
        // InitializeScenarios must come first, since every saved ID is resolved against the new
        // scenarioList. The type lists are recreated empty and filled from the saved IDs. The info
        // screen is initialized last, after every played scenario has been added to its overview.
        InitializeScenarios();
        familyScenarios = new List<Scenario>();
        handicapScenarios = new List<Scenario>(); 
        diversityScenarios = new List<Scenario>();

        if (data.playedfamilyScenarios != null && data.playedfamilyScenarios.Count > 0)
        {
            foreach (var scenario in data.playedfamilyScenarios)
            {
                AddScenarioToPlayedList(familyScenarios, scenario);
            }
        }
        if (data.playedHandicapScenarios != null && data.playedHandicapScenarios.Count > 0)
        {
            foreach (var scenario in data.playedHandicapScenarios)
            {
                AddScenarioToPlayedList(handicapScenarios, scenario);
            }
        }
        if (data.playedDiversityScenarios != null && data.playedDiversityScenarios.Count > 0)
        {
            foreach (var scenario in data.playedDiversityScenarios)
            {
                AddScenarioToPlayedList(diversityScenarios, scenario);
            }
        }

        CalculateProgressBar();
        infoScreenManager.InitializeScenarios();
    }

    //called via ui
    public void PlaySpecificScenario(ScenarioSO scenario)
    {
        // Matches by scenarioID rather than by the ScriptableObject reference. An ID not in
        // scenarioList only logs and does nothing, leaving any current run going.
        Debug.Log("play specific scenario: " + scenario.scenarioID);
        if(scenarioList.Find(x=>x.correspondingScenario.scenarioID == scenario.scenarioID) != null)
        {
            Debug.Log("found scenario: " + scenario.scenarioID);
            if(playScenarioRoutine != null)
            {
                StopCoroutine(playScenarioRoutine);
            }

            playScenarioRoutine = PlayScenario(scenarioList.Find(x => x.correspondingScenario.scenarioID == scenario.scenarioID));
            StartCoroutine(playScenarioRoutine);
        }
    }

    /// <summary>
    /// IDs no longer in scenarioList are dropped. A found scenario goes into the list it is given
    /// with no type or duplicate check, so the type lists mirror the saved ID lists.
    /// </summary>
    private void AddScenarioToPlayedList(List<Scenario> correspondingList, string scenarioID)
    {
        
        //only load the played scenarios that are still in the list at this point
        if (scenarioList.Find(x => x.correspondingScenario.scenarioID == scenarioID) != null)
        {
            correspondingList.Add(scenarioList.Find(x => x.correspondingScenario.scenarioID == scenarioID));
            SetScenarioToPlayed(scenarioList.Find(x => x.correspondingScenario.scenarioID == scenarioID));
        }

        CalculateProgressBar();
    }

    //when game is saved
    public void SaveGame(ref GameData data)
    {
        // Writes each type list back as a list of scenarioIDs, the form LoadGame reads. The lists
        // must already exist, which LoadGame ensures.
        List<string> playedDiversityScenarios = new List<string>();
        Debug.Log("diversity scenarios: " + diversityScenarios);
        foreach (var scenario in diversityScenarios)
        {
            playedDiversityScenarios.Add(scenario.correspondingScenario.scenarioID);
        }

        data.playedDiversityScenarios = playedDiversityScenarios;

        List<string> playedHandicapScenarios = new List<string>();
        foreach (var scenario in handicapScenarios)
        {
            playedHandicapScenarios.Add(scenario.correspondingScenario.scenarioID);
        }

        data.playedHandicapScenarios = playedHandicapScenarios;

        List<string> playedfamilyScenarios = new List<string>();
        foreach (var scenario in familyScenarios)
        {
            playedfamilyScenarios.Add(scenario.correspondingScenario.scenarioID);
        }

        data.playedfamilyScenarios = playedfamilyScenarios;

    }

    /// <summary>
    /// Runs every scenario through the normal played path, so each lands in its type list once and
    /// the progress bar is recomputed per scenario.
    /// </summary>
    public void UnlockAllScenarios()
    {
        foreach (var scenario in scenarioList)
        {
            AddScenarioToListOfPlayedScenarios(scenario);
        }
    }
}
