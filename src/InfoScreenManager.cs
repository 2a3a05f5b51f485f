/*
 * Runs the info screen: shows and hides its canvas, swaps between its scenario and information
 * panels, and keeps one ScenarioInfo entry per scenario marked as played or not.
 * InitializeScenarios must run before the played-status methods, since it fills the list of
 * entries they walk; entries are found as children of the scenario panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InfoScreenManager : MonoBehaviour
{
    [SerializeField]
    private GameObject infoScreenCanvas;
    [SerializeField]
    private GameObject scenarioPanel;
    [SerializeField]
    private GameObject informationPanel;
    [SerializeField]
    private GameObject noScenarioPlayedInfoGO;
    [SerializeField]
    private ScenarioInfo scenarioInfoPrefab;
    [SerializeField]
    private Transform scenarioInfoContainer;

    private UISubmenu infoTabSubmenu;

    private List<string> listWithPlayedScenariosID;

    public List<ScenarioInfo> scenarioInfoButtons;

    [SerializeField] 
    private SnapToScrollRect snapToScrollRect;

    private void Awake()
    {
        // Hidden on wake so the screen only appears through OpenInfoScreen.
        infoScreenCanvas.SetActive(false);
    }

    public void OpenInfoScreen()
    {
        infoScreenCanvas.gameObject.SetActive(true);
        if (infoTabSubmenu == null)
        {
            // Fetched on first open and cached for later calls.
            infoTabSubmenu = GetComponent<UISubmenu>();
        }
        infoTabSubmenu.OpenSubmenu();
        snapToScrollRect.ScrollUpCompletely();
    }

    public void CloseInfoScreen()
    {
        infoScreenCanvas.gameObject.SetActive(false);
        MainMenuManager.instance.ShowMainMenu();
    }

    public void HideInfoScreenUI()
    {
        infoScreenCanvas.gameObject.SetActive(false);
    }

    public void ShowScenarioPanel()
    {
        informationPanel.SetActive(false);
        scenarioPanel.SetActive(true);
    }

    public void ShowInfoPanel()
    {
        informationPanel.SetActive(true);
        scenarioPanel.SetActive(false);
    }


    #region Scenario Overview Methods
    public void AddScenarioToScenarioOverview(ScenarioSO scenario)
    {
        if (scenarioInfoButtons != null && scenarioInfoButtons.Count > 0)
        {
            // Each scenario passed in needs a matching entry, since Find returns null when none
            // has its ID and SetToPlayed would then throw.
            scenarioInfoButtons
                .Find(x => x.scenarioID == scenario.scenarioID)
                .SetToPlayed();
        }
    }

    public void DeleteSavegame()
    {
        // The list must already be filled by InitializeScenarios before a savegame is deleted.
        foreach (ScenarioInfo _scenarioInfo in scenarioInfoButtons)
        {
            _scenarioInfo.ResetPlayedStatus();
        }
    }

    public void InitializeScenarios()
    {
        // Includes inactive children, because the info screen is hidden while the game loads.
        scenarioInfoButtons = scenarioPanel.GetComponentsInChildren<ScenarioInfo>(true).ToList();
        foreach (ScenarioInfo _scenarioInfo in scenarioInfoButtons)
        {
            _scenarioInfo.InitializeScenarioInfo();
        }
    }

    #endregion
}
