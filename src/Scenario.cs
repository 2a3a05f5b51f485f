/*
 * Runtime wrapper around a scenario asset that records whether it has been played and how many
 * times SetScenarioToPlayed has been called on it.
 */
using UnityEngine;
using UnityEngine.Localization;

public class Scenario
{
    public ScenarioSO correspondingScenario;

    private bool bHadThisScenario;
    private InfoScreenManager infoScreenManager;

    public int numberOfTimesScenarioWasPlayedInThisRun;

    public Scenario(ScenarioSO scenarioSO)
    {
        correspondingScenario = scenarioSO;
    }

    public void SetScenarioToPlayed()
    {
        bHadThisScenario = true;
        numberOfTimesScenarioWasPlayedInThisRun += 1;
    }

    public bool CheckIfAlreadyHadScenario()
    {
        return bHadThisScenario;
    }
}
