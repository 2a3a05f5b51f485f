/*
 * Keeps one replay button per played scenario and lays them out in three sections, diversity,
 * family and handicap, each sized by its own content size fitter. AddScenarioToPlayedScenarios
 * creates a button for a new scenario, places it in the section for its type, chooses which button
 * the submenu selects first, and rebuilds the up and down navigation. DeleteReplayButtons removes
 * every button and shrinks the sections back. Navigation follows the order of buttons in the
 * panel's hierarchy and loops through the back button at both ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ReplayScenarioSelection : MonoBehaviour
{
    /// <summary>
    /// Every created button, in creation order; the three lists below hold the same buttons split
    /// by type.
    /// </summary>
    List<ReplayScenarioButton> replayableScenariosList = new List<ReplayScenarioButton>();
    [SerializeField] DorviDorContentSizeFitter diversityScenariosCSF;
    [SerializeField] DorviDorContentSizeFitter familyScenariosCSF;
    [SerializeField] DorviDorContentSizeFitter handicapScenariosCSF; 
    [SerializeField] ReplayScenarioButton scenarioSelectionButtonPrefab;
    [SerializeField] UISubmenu correspondingSubmenu;
    [SerializeField] GameObject replayScenarioSelectionPanel;
    [SerializeField] BaseButtonLogic backButton;
    [SerializeField] SnapToScrollRect scrollRect;

    List<ReplayScenarioButton> diversityScenarios = new List<ReplayScenarioButton>();
    List<ReplayScenarioButton> familyScenarios = new List<ReplayScenarioButton>();
    List<ReplayScenarioButton> handicapScenarios = new List<ReplayScenarioButton>();

    private void Awake()
    {
        // Always replaced by the UISubmenu on this same GameObject, whatever the inspector held.
        correspondingSubmenu = GetComponent<UISubmenu>();
    }

    public bool CheckIfReplayableScenariosAreAvailable()
    {
        // True once at least one button exists; DeleteReplayButtons makes it false again.
        if (replayableScenariosList != null && replayableScenariosList.Count > 0)
        {
            return true;
        }

        return false;
    }

    public void AddScenarioToPlayedScenarios(ScenarioSO scenario)
    {
        // Scenarios are compared by reference; a scenario that already has a button is ignored.
        if (replayableScenariosList.Find(x => x.correspondingScenario == scenario) == null)
        {
            ReplayScenarioButton newReplayButton = Instantiate(scenarioSelectionButtonPrefab);
            Debug.Log("add scenario to replay");
            newReplayButton.InitializeButton(scenario);
            // A type outside these three cases matches nothing: the button still joins
            // replayableScenariosList but gets no section, snap setup or type list.
            switch (scenario.scenarioType)
            {
                case ScenarioType.Family:
                    AddButtonToContentSizeFitter(newReplayButton, familyScenariosCSF);
                    newReplayButton.InitializeSnapFunction(scrollRect, familyScenariosCSF.GetComponent<RectTransform>());
                    familyScenarios.Add(newReplayButton);
                break;
                case ScenarioType.Handicap:
                    AddButtonToContentSizeFitter(newReplayButton, handicapScenariosCSF);
                    newReplayButton.InitializeSnapFunction(scrollRect, handicapScenariosCSF.GetComponent<RectTransform>());
                    handicapScenarios.Add(newReplayButton);
                break;
                case ScenarioType.Diversity:
                    AddButtonToContentSizeFitter(newReplayButton, diversityScenariosCSF);
                    newReplayButton.InitializeSnapFunction(scrollRect, diversityScenariosCSF.GetComponent<RectTransform>());
                    diversityScenarios.Add(newReplayButton);
                break;
            }

            replayableScenariosList.Add(newReplayButton);
            // First selection prefers Diversity, then Handicap, then Family, taking the earliest
            // added button of that type; e.g. after adding a family and then a handicap scenario,
            // the handicap button is selected first.
            if(replayableScenariosList.Find(x=> x.correspondingScenario.scenarioType == ScenarioType.Diversity) != null)
            {
                correspondingSubmenu.SetFirstSelectedButton(replayableScenariosList.Find(x => x.correspondingScenario.scenarioType == ScenarioType.Diversity));
            }
            else if(replayableScenariosList.Find(x=> x.correspondingScenario.scenarioType == ScenarioType.Handicap) != null)
            {
                correspondingSubmenu.SetFirstSelectedButton(replayableScenariosList.Find(x => x.correspondingScenario.scenarioType == ScenarioType.Handicap));
            } 
            else if(replayableScenariosList.Find(x=> x.correspondingScenario.scenarioType == ScenarioType.Family) != null)
            {
                correspondingSubmenu.SetFirstSelectedButton(replayableScenariosList.Find(x => x.correspondingScenario.scenarioType == ScenarioType.Family));
            }
            SetUpButtonNavigation();
        }
    }
    public void DeleteReplayButtons()
    {
        // Destroy runs at the end of the frame, so each button is first taken out of its section;
        // otherwise it would still be found as a child until then.
        foreach (ReplayScenarioButton buttonToDelete in replayableScenariosList)
        {
            buttonToDelete.transform.SetParent(null);
            Destroy(buttonToDelete.gameObject);
        }
        replayableScenariosList = new List<ReplayScenarioButton>();
        diversityScenariosCSF.ResetRectComponentsList();
        // Each section's child 0 is not one of the unparented buttons; it goes back as the
        // fitter's only measured rect, so the section shrinks to it. Each section needs at least
        // one child of its own here.
        diversityScenariosCSF.AddRectToList(diversityScenariosCSF.transform.GetChild(0).GetComponent<RectTransform>());
        diversityScenariosCSF.CalculateSize();

        handicapScenariosCSF.ResetRectComponentsList();
        handicapScenariosCSF.AddRectToList(handicapScenariosCSF.transform.GetChild(0).GetComponent<RectTransform>());
        handicapScenariosCSF.CalculateSize();

        familyScenariosCSF.ResetRectComponentsList();
        familyScenariosCSF.AddRectToList(familyScenariosCSF.transform.GetChild(0).GetComponent<RectTransform>());
        familyScenariosCSF.CalculateSize();
        // The deleted buttons are no longer children of the panel, so none of them is linked here.
        SetUpButtonNavigation();
    }
    void AddButtonToContentSizeFitter(ReplayScenarioButton replayButton, DorviDorContentSizeFitter contentSizeFitter)
    {
        // Parenting must come before measuring, or the size fitter would measure a button that
        // sits outside the section. The button keeps its own local scale and position.
        replayButton.transform.SetParent(contentSizeFitter.gameObject.transform, false);
        contentSizeFitter.AddRectToList(replayButton.thisRect);
        contentSizeFitter.CalculateSize();
    }
    public void HideReplayScenarioSelection()
    {
        replayScenarioSelectionPanel.SetActive(false);
        
    }
    public void ShowReplayScenarioSelection()
    {
        // The panel is shown before the submenu opens, and then the list scrolls back to the top.
        replayScenarioSelectionPanel.SetActive(true);
        
        correspondingSubmenu.OpenSubmenu();
        scrollRect.ScrollUpCompletely();
    }

    public void SetUpButtonNavigation()
    {
        // Includes inactive buttons and lists them in hierarchy order, section by section, not in
        // creation order; any ReplayScenarioButton under the panel takes part.
        List<ReplayScenarioButton> generatedScenariosList = replayScenarioSelectionPanel.GetComponentsInChildren<ReplayScenarioButton>(true).ToList();
        for(int i = 0; i < generatedScenariosList.Count; i++)
        {
            Debug.Log("initalized scenario: " + generatedScenariosList[i]);
            // Example with buttons A and B: A up goes to the back button, A down to B, B up to A,
            // B down to the back button; a single button has the back button both ways.
            if(i == 0)
            {
                generatedScenariosList[i].selectOnUp = backButton;
            }
            else
            {
                generatedScenariosList[i].selectOnUp = generatedScenariosList[i - 1];
            }
            if(i == generatedScenariosList.Count - 1)
            {
                generatedScenariosList[i].selectOnDown = backButton;
            }
            else
            {
                generatedScenariosList[i].selectOnDown = generatedScenariosList[i + 1];
            }
        }
        // The back button closes the loop: down reaches the first button and up the last; with no
        // buttons both links are cleared.
        if (generatedScenariosList.Count > 0)
        {
            backButton.selectOnDown = generatedScenariosList[0];
            backButton.selectOnUp = generatedScenariosList[generatedScenariosList.Count - 1];
        }
        else
        {
            backButton.selectOnDown = null;
            backButton.selectOnUp = null;
        }
    }
}
