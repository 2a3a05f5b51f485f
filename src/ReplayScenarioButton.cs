/*
 * A button for one scenario: InitializeButton sets its icon, localized description and an escape
 * action that returns to scenario selection, and submitting starts that scenario through
 * ScenarioManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Localization.Components;

public class ReplayScenarioButton : BaseButtonLogic
{
    public ScenarioSO correspondingScenario;
    public RectTransform thisRect;
    public Image scenarioIcon;
    [SerializeField] LocalizeStringEvent localizedString;
    public void InitializeButton(ScenarioSO scenario)
    {
        correspondingScenario = scenario;
        // ScenarioManager.instance is read here, so it must already be set when the button is
        // initialized.
        OnEscapeEvent.AddListener(new UnityAction(ScenarioManager.instance.ShowScenarioSelection));
        scenarioIcon.sprite = scenario.scenarioIcon;

        localizedString.StringReference = scenario.scenarioDescription;
    }

    public void InitializeSnapFunction(SnapToScrollRect scrollRect, RectTransform parentRect)
    {
        snapButtonComponent.SetScrollRect(scrollRect);
        snapButtonComponent.AddParent(parentRect);
    }
    public override void SubmitButton(bool supressAudio = false)
    {
        // The base handling runs before the scenario starts.
        base.SubmitButton(supressAudio);
        ScenarioManager.instance.PlaySpecificScenario(correspondingScenario);
    }
}
