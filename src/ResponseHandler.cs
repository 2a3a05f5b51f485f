/*
 * Shows the responses of a dialog node as buttons and reports the chosen one to the DialogHandler
 * on the same GameObject. ShowResponse fills buttons with the responses whose conditions hold,
 * opens the response submenu and starts the timer when that setting is on. A pick comes through
 * OnPickedResponse, or through PickResponseAutomatically when the timer runs out. Both hide the
 * box, mark the response picked and pass its next nodes to ResponseChosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class ResponseHandler : MonoBehaviour
{
    [SerializeField] private RectTransform responseBox;
    [SerializeField] private GameObject responseButtonTemplateReference;
    [SerializeField] private RectTransform responseContainer;
    private DialogHandler dialogHandler;
    [SerializeField] List<ResponseButton> responseButtons;
    private List<GameObject> tempResponseButtons = new List<GameObject>();
    [SerializeField] public UISubmenu responseSubmenu;
    [SerializeField] private DialogTimer dialogTimer;
    
    private void OnDestroy()
    {
    }

    private void Start()
    {
        responseBox.gameObject.SetActive(false);
        // DialogHandler has to sit on the same GameObject, as it is fetched with GetComponent.
        dialogHandler = GetComponent<DialogHandler>();
    }

    public void SelectFirstResponse()
    {
        
    }
    
    public void ShowResponse(List<DialogResponse> responses, string dialogTitle, string dialogNodeID)
    {
        
        #region Build Response Buttons
            int shownOptions = 0;
            foreach (DialogResponse response in responses)
            {
                if (response.conditions == null || dialogHandler.CheckConditions(response.conditions))
                {
                    shownOptions++;
                }
            }
            
            int index = 0;
            // Passing responses fill buttons from index 0 in list order, so with four buttons and
            // two passing responses out of three, buttons 0 and 1 are shown and 2 and 3 are hidden
            // below. A response with null conditions always passes.
            foreach (DialogResponse response in responses)
            {
                if (response.conditions == null || dialogHandler.CheckConditions(response.conditions))
                {
                    responseButtons[index].gameObject.SetActive(true);
                    // The key is dialogTitle.nodeId.response.responseID.
                    responseButtons[index].localizedTextComponent.SetText(dialogTitle + "." + dialogNodeID + ".response." + response.responseID);
                    responseButtons[index].currentResponse = response;
                    index++;
                }
            }

            for (; index < responseButtons.Count; index++)
            {
                responseButtons[index].gameObject.SetActive(false);
            }
        #endregion

        
        responseBox.gameObject.SetActive(true);
        
        responseSubmenu.OpenSubmenu();

        if (SettingsManager.instance.settingsOverview.dialogTimerTurnedOn)
        {
            dialogTimer.StartTimer();
        }
    }

    public void PickResponseAutomatically()
    {
        // The response comes from the button currently selected by navigation, not from a fixed
        // default.
        DialogResponse chosenResponse = NavigationManager.instance.currentlySelectedButton.GetComponent<ResponseButton>().currentResponse;
        
        HideResponseBox();
        
        chosenResponse.pickedResponse = true;
    
        if (chosenResponse.nextNodes == null || chosenResponse.nextNodes.Count == 0)
        {
            Debug.LogError("The response doesn't have a next dialog node!");;
            return;
        }
    
        // ResponseChosen sets the next node and releases the dialog coroutine's wait.
        dialogHandler.ResponseChosen(chosenResponse.nextNodes);
    }
    
    public void OnPickedResponse(DialogResponse chosenResponse)
    {
        // Stops the countdown first so it cannot also fire an automatic pick.
        dialogTimer.StopTimer();
        
        HideResponseBox();
        
        chosenResponse.pickedResponse = true;

        if (chosenResponse.nextNodes == null || chosenResponse.nextNodes.Count == 0)
        {
            Debug.LogError("The response doesn't have a next dialog node!");;
            return;
        }

        dialogHandler.ResponseChosen(chosenResponse.nextNodes);
    }

    public void PickDefaultOptionWhenTimeIsUp()
    {
        
    }
    
    public void HideResponseBox()
    {
        // Stopped with the box, so a list left through the pause menu is not answered later.
        dialogTimer.StopTimer();
        NavigationManager.instance.ResetSelectedButton();
        responseBox.gameObject.SetActive(false);
    }
}
