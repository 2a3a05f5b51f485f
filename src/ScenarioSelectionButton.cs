using UnityEngine;

public class ScenarioSelectionButton : BaseButtonLogic
{
    [SerializeField]
    private ScenarioManager scenarioManager;
    [SerializeField]
    private ScenarioType scenarioType;

    public override void SubmitButton(bool supressAudio = false)
    {
        // The supressAudio argument is not passed on, so the base always runs with its default.
        base.SubmitButton();
        scenarioManager.PickScenarioByType(scenarioType);
    }
}
