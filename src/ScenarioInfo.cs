/*
 * One entry in the info screen's scenario list: it shows a locked or unlocked icon and description
 * for its scenario asset, and once marked played it allows replaying the scenario and showing a
 * replay button. Its played state starts from the matching runtime Scenario in ScenarioManager and
 * changes through SetToPlayed and ResetPlayedStatus.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class ScenarioInfo : MonoBehaviour
{
    [SerializeField]
    private Image scenarioIcon;
    [SerializeField]
    private LocalizeStringEvent localizedString;
    [SerializeField]
    private ScenarioSO correspondingScenario;

    [SerializeField]
    private ButtonView buttonView;
    [SerializeField]
    private Sprite selectedWhenLockedSprite;
    [SerializeField]
    private Sprite selectedWhenUnlockedSprite;

    [SerializeField]
    private GameObject replayButton;

    public string scenarioID { get; private set; }

    private bool wasPlayed;


    private void Awake()
    {
        // The replay button starts hidden and appears only through ShowReplayButton for played
        // scenarios.
        HideReplayButton();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }



    public void InitializeScenarioInfo()
    {
        // A Scenario with this asset's ID must exist in the manager's list, since Find returns
        // null otherwise.
        if (ScenarioManager.instance.scenarioList.Find(scenario => scenario.correspondingScenario.scenarioID == correspondingScenario.scenarioID).CheckIfAlreadyHadScenario())
        {
            SetToPlayed();
        }
        else
        {
            scenarioIcon.sprite = correspondingScenario.scenarioIconLocked;
            buttonView.selectedSprite = selectedWhenLockedSprite;
        }

        // scenarioID is only set here, so lookups by ID from InfoScreenManager find this entry
        // only after initialization.
        scenarioID = correspondingScenario.scenarioID;
        localizedString.StringReference = correspondingScenario.scenarioDescription;
    }

    public void SetToPlayed()
    {

        buttonView.selectedSprite = selectedWhenUnlockedSprite;
        scenarioIcon.sprite = correspondingScenario.scenarioIcon;
        wasPlayed = true;
    }

    public void ReplayScenario()
    {
        if (wasPlayed)
        {
            ScenarioManager.instance.PlaySpecificScenario(correspondingScenario);
        }
    }

    public void ResetPlayedStatus()
    {
        wasPlayed = false;
        buttonView.selectedSprite = selectedWhenLockedSprite;
    }

    #region Replay Button Logic
    public void HideReplayButton()
    {
        replayButton.SetActive(false);
    }

    public void ShowReplayButton()
    {
        if (wasPlayed)
        {
            replayButton.SetActive(true);
        }
    }
    #endregion 
}
