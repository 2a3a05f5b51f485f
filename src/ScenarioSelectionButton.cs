/*
 * Selection button that runs the base submit behaviour, then asks the ScenarioManager to pick a
 * scenario of its configured type.
 */
using UnityEngine;

public class ScenarioSelectionButton : BaseButtonLogic
{
    [SerializeField]
    private ScenarioManager scenarioManager;
    [SerializeField]
    private ScenarioType scenarioType;

    public override void SubmitButton(bool supressAudio = false)
    {
        base.SubmitButton(supressAudio);
        scenarioManager.PickScenarioByType(scenarioType);
    }
}
