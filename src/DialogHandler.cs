/*
 * Runs branching dialogs. A StartDialog call shows the box, enables the Dialog input map and
 * starts StepThroughDialogue. That coroutine walks nodes from the starting node, shows each
 * localized speaker and line through a TextScroller, and waits for continue input or a response
 * choice before moving on. ResponseHandler lists the responses and calls back ResponseChosen,
 * which sets currentNode and releases the wait. The coroutine, the ContinueDialog input callback
 * and OnLocaleChanged share currentDialog, currentNode, speaker, line and the continue flag.
 * SetPortraitImage has to be called before a node is shown, because portraits are written into
 * that image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Object = System.Object;

public class DialogHandler : MonoBehaviour
{
    /// <summary>
    /// Set true while a response list is open; only ResponseChosen clears it, which lets the
    /// coroutine go on.
    /// </summary>
    public bool bWaitingForResponse { get; private set; }
    [SerializeField] private TextMeshProUGUI textLabel;
    [SerializeField] private DynamicLocalizedTextComponent dialogText;
    [SerializeField] private TextMeshProUGUI speakerLabel;
    [SerializeField] private TextMeshProUGUI hiddenDialogText;
    [SerializeField] private GameObject dialogBox;
    [SerializeField] private GameObject dialogCanvas;
    /// <summary>
    /// Set only through SetPortraitImage; Awake does not fill it.
    /// </summary>
    private Image characterPortrait;

    /// <summary>
    /// Guards both StartDialog overloads; written only by SetStateOfDialog.
    /// </summary>
    private bool bOngoingDialog;
    private DialogData currentDialog;
    private DialogNodeData currentNode;
    private DialogAssetHandler dialogAssetHandler;
    private List<string> eventsToPlayAfterDialog = new List<string>();

    private bool nextOption;
    private Sprite currentDialogSprite;
    [SerializeField] private BoolValueHandler boolValueHandler;
    private static readonly string _hoverCursorReason = "dialog";
    private string speaker;
    [SerializeField] public List<PortraitEntry> portraitList;
    /// <summary>
    /// Text of the current line, with tags stripped when highlights are off; used for the immediate
    /// reveal and the log entry.
    /// </summary>
    private string line;
    [SerializeField] private ResponseHandler responseHandler;
    [SerializeField] private GameObject dialogIcon;
    [SerializeField] private Animator dialogIconAnimator;
    [SerializeField] private InputActionAsset inputActionAsset;
    [SerializeField] private EventHandler eventHandler;
    [SerializeField] private GameObject racismDisclaimer;

    /// <summary>
    /// Raised by ContinueDialog input and consumed (reset) by the coroutine at each wait.
    /// </summary>
    private bool continueDialog;
    // The routine a StartDialog call runs, so ForceFinishDialog can stop it.
    private Coroutine dialogRoutine;
    
    /// <summary>
    /// Mirrors bOngoingDialog through the two Trigger methods, so readers see the same state.
    /// </summary>
    public bool IsDialogActive { get; private set; }

    private void Awake()
    {
        bOngoingDialog = false;
        // The true argument lets the search find the asset handler on an inactive object too.
        dialogAssetHandler = FindObjectOfType<DialogAssetHandler>(true);
        // The canvas stays hidden until ShowDialogueBox runs.
        dialogCanvas.SetActive(false);
        racismDisclaimer.SetActive(false);
    }

    private void OnEnable()
    {
        // Removed again in OnDisable, so a disabled handler does not rewrite labels on a language
        // switch.
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        
        
    }

    private void OnDisable()
    {
        LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
    }

    /// <summary>
    /// Sets the current portrait in the dialog box using the portrait sprite provided
    /// </summary>
    private void SetPortrait(Sprite portrait)
    {
        characterPortrait.sprite = portrait;
    }

    /// <summary>
    /// Starts a new standard dialog with the dialog json file provided
    /// </summary>
    public void StartDialog(TextAsset dialogToStart)
    {
        // A second start while a dialog runs is logged and ignored; nothing is queued.
        if (bOngoingDialog)
        {
            Debug.Log($"Trying to start a new dialog before another dialog is finished");
            return;
        }
        
        Debug.Log("start dialog");
        SetStateOfDialog(true);

        // The JSON text asset is turned into DialogData by the asset handler before the coroutine
        // starts.
        DialogData dialogToPlay = FindObjectOfType<DialogAssetHandler>(true).LoadDialogAsset(dialogToStart);
        ShowDialogueBox();

        Debug.Log($"dialog data: {dialogToPlay.dialogTitle}");
        dialogRoutine = StartCoroutine(StepThroughDialogue(dialogToPlay));
    }

    /// <summary>
    /// Starts a dialog using the dialog data and portrait sprite provided
    /// </summary>
    public void StartDialog(DialogData dialogText, Sprite dialogSprite)
    {
        
        if (bOngoingDialog)
        {
            Debug.Log($"Trying to start a new dialog before another dialog is finished");
            return;
        }
        
        Debug.Log("start dialog");
        SetStateOfDialog(true);

        currentDialogSprite = dialogSprite;
        ShowDialogueBox();

        dialogRoutine = StartCoroutine(StepThroughDialogue(dialogText));
    }

    /// <summary>
    /// Checks if dialog is currently active
    /// </summary>
    public bool CheckIfAlreadInDialog()
    {
        return bOngoingDialog;
    }

    private IEnumerator PlayStandardDialogue(DialogData dialogToPlay)
    {
        Coroutine routine = StartCoroutine(StepThroughDialogue(currentDialog));
        yield return routine;
        CloseDialogueBox();
        SetStateOfDialog(false);
    }

    /// <summary>
    /// Sets the portrait image component to display the portrait in
    /// </summary>
    public void SetPortraitImage(Image portraitImage)
    {
        // Must be called before any dialog shows a node, as SetPortrait and the node loop write
        // into this image.
        characterPortrait = portraitImage;
    }

    /// <summary>
    /// Main routine that steps through a dialog and plays it
    /// </summary>
    public IEnumerator StepThroughDialogue(DialogData dialogToPlay)
    {
        // Drops a continue press left over from before the start, so the first line is not
        // skipped.
        continueDialog = false;
        // Repeated from StartDialog because this coroutine is public and can be started directly.
        SetStateOfDialog(true);
        ShowDialogueBox();
        
        currentDialog = dialogToPlay;
        // Record of the visited nodes in order, handed to the asset handler's log when the dialog
        // ends normally.
        DialogData dialogLogVersion = new DialogData();
        dialogLogVersion.dialogTitle = currentDialog.Id;
        dialogLogVersion.dialogNodeListForLog = new List<DialogNodeData>();
        if (dialogToPlay.dialogSettings.eventsAfterDialog != null && dialogToPlay.dialogSettings.eventsAfterDialog.Count > 0)
        {
            foreach (string eventId in dialogToPlay.dialogSettings.eventsAfterDialog)
            {
                eventsToPlayAfterDialog.Add(eventId);
            }
        }
        
        // The first node flagged as starting point is used; with none, the loop below never runs
        // and the box closes at once.
        currentNode = Array.Find(currentDialog.dialogNodes, x=>x.startingPoint);

        if (currentNode == null)
        {
            Debug.LogError("This dialog has no starting point.");
        }

        Debug.Log("start dialog");

        while (currentNode != null)
        {
          
            dialogLogVersion.dialogNodeListForLog.Add(currentNode);

            speaker = currentNode.speaker;
            
            if (dialogAssetHandler.portraitDictionary[currentNode.portrait] != null)
            {
                characterPortrait.sprite = dialogAssetHandler.portraitDictionary[currentNode.portrait];
            }
            

            // The NPC's colour code is opened as a rich-text colour tag in front of the localized
            // name.
            speakerLabel.text = "<color=#" + dialogAssetHandler.npcDictionary[speaker].colorCode + ">" + LocalizationSettings.StringDatabase.GetLocalizedString(dialogAssetHandler.npcDictionary[speaker].speakerLocalized.TableReference, dialogAssetHandler.npcDictionary[speaker].speakerLocalized.TableEntryReference); 
            // Lines live in the "Dialogs" table under title.nodeId; a dialog titled "intro" at
            // node 3 reads the key "intro.3".
            line = LocalizationSettings.StringDatabase.GetLocalizedString("Dialogs", dialogToPlay.dialogTitle + "." + currentNode.id); 
            // With highlights off, the text goes through the hidden label so TextMeshPro parses it
            // and the tags can be dropped; line takes the stripped text so the log and the
            // immediate reveal match what was scrolled.
            if (!SettingsManager.instance.settingsOverview.showTextHighlights)
            {
                speakerLabel.text = GetTextWithoutColors(speakerLabel);
                hiddenDialogText.text = line;
                line = GetTextWithoutColors(hiddenDialogText);
                textLabel.GetComponent<TextScroller>().SetText(GetTextWithoutColors(hiddenDialogText));
            }
            else
            {
                textLabel.GetComponent<TextScroller>().SetText(line);
            }
            
            // Waits until the scroller has shown the whole line or the player presses continue.
            yield return new WaitUntil(() => textLabel.GetComponent<TextScroller>().textIsRevealed || continueDialog);

            // A press during scrolling only completes the line at once; it is consumed here and
            // does not advance.
            if (continueDialog)
            {
                continueDialog = false;
                textLabel.GetComponent<TextScroller>().RevealTextImmediately(line);
            }
            
            // Cleared again so a press landing on the frame the text finished does not skip the
            // next wait.
            continueDialog = false;
            
            // Only the two disclaimer events are acted on here; any other event name is ignored by
            // this loop.
            if (currentNode.events != null && currentNode.events.Count > 0)
            {
                foreach (string nodeEvent in currentNode.events)
                {
                    if (nodeEvent == "hide-disclaimer")
                    {
                        ShowRacismDisclaimer(false);
                    }
                    
                    if (nodeEvent == "show-disclaimer")
                    {
                        ShowRacismDisclaimer(true);
                    }
                }
            }
            
            // Conditions are written before the next node is chosen, so FindValidDialogNode and
            // the response filter already see the new values.
            if (currentNode.conditionsToChange != null &&
                currentNode.conditionsToChange.Count > 0)
            {
                foreach (NodeCondition condition in currentNode.conditionsToChange)
                {
                    boolValueHandler.SetBoolValue(condition.condition, condition.value);
                }
            }

            // Exactly one branch runs: linear next nodes, a response choice, or the end of the
            // dialog after one more press.
            if (currentNode.nextNodes != null && currentNode.nextNodes.Count > 0)
            {
                while (!continueDialog)
                {
                    yield return null;
                }

                continueDialog = false;
                UISoundManager.instance.PlayDialogNextNodeEffect();
                // The first valid follower becomes the node; if none passes, null ends the loop.
                currentNode = FindValidDialogNode(currentNode.nextNodes);
            }
            else if (currentNode.responses != null && currentNode.responses.Count > 0)
            {
                bWaitingForResponse = true;
                // The node id goes along so ResponseHandler can build the localization key of each
                // response.
                responseHandler.ShowResponse(currentNode.responses, dialogToPlay.dialogTitle, currentNode.id.ToString());
                
                while (bWaitingForResponse)
                {
                    yield return null;
                }
                
                // Presses made while choosing are dropped so they do not skip the chosen node's
                // line.
                continueDialog = false;
                UISoundManager.instance.PlayDialogNextNodeEffect();
            }
            else
            {
                while (!continueDialog)
                {
                    yield return null;
                }
                
                continueDialog = false;
                UISoundManager.instance.PlayDialogNextNodeEffect();
                currentNode = null;
            }

            // A line is logged once the player goes on from it, the last one included, before
            // CloseDialogueBox clears line and speaker.
            if (speaker != null && speaker != "" && line != null && line != "")
            {
                LogManager.Instance.AddNewLogEntry(dialogAssetHandler.npcDictionary[speaker].colorCode, line);
            }
        }
        
        // Ending order: hide the box, store the log record, run the after-dialog events, and only
        // then clear the dialog state, so IsDialogActive is still true while those events run.
        CloseDialogueBox();
        dialogAssetHandler.AddDialogToLog(dialogLogVersion);
        
        if (currentDialog.dialogSettings.eventsAfterDialog != null && currentDialog.dialogSettings.eventsAfterDialog.Count > 0)
        {
            foreach (string eventId in currentDialog.dialogSettings.eventsAfterDialog)
            {
                eventHandler.HandleEvent(eventId);
            }
        }
        
        SetStateOfDialog(false);
    }

    /// <summary>
    /// Sends input to the dialog coroutine to let it continue to the next line
    /// </summary>
    public void ContinueDialog(InputAction.CallbackContext context)
    {
        // The context is not read, so every callback this method is bound to raises the flag.
        continueDialog = true;
    }

    /// <summary>
    /// Immediately stops the dialog coroutine and closes the dialog
    /// </summary>
    public void ForceFinishDialog()
    {
        // Stopping the coroutine skips the dialog log record and the after-dialog events; only
        // state, box and response list are reset.
        if (dialogRoutine != null)
        {
            StopCoroutine(dialogRoutine);
        }
        SetStateOfDialog(false);
        CloseDialogueBox();
        responseHandler.HideResponseBox();
    }
    /// <summary>
    /// Closes the dialog canvas and dialog box
    /// </summary>
    public void CloseDialogueBox(bool playSfx = true)
    {
        dialogBox.SetActive(false);
        dialogCanvas.SetActive(false);
        ShowRacismDisclaimer(false);
        // Clearing speaker and line stops OnLocaleChanged from relabelling the speaker of a closed
        // dialog and keeps a half-shown line out of the log.
        line = "";
        speaker = "";
    }

    /// <summary>
    /// Keeps track of whether the dialog/ racism disclaimer should show
    /// </summary>
    private void ShowRacismDisclaimer(bool show)
    {
        racismDisclaimer.SetActive(show);
    }

    private void SetStateOfDialog(bool dialogIsOngoing)
    {
        
        bOngoingDialog = dialogIsOngoing;

        // The Dialog action map is on exactly while a dialog runs, so continue input does nothing
        // outside dialogs.
        if (dialogIsOngoing)
        {
            InputManager.Instance.inputActions.Dialog.Enable();
            TriggerOnDialogStartedEvent();
        }
        else
        {
            InputManager.Instance.inputActions.Dialog.Disable();
            TriggerOnDialogEndedEvent();
        }
    }
    
    private void ShowDialogueBox()
    {
        dialogCanvas.SetActive(true);
        dialogBox.SetActive(true);
    }

    public void ResponseChosen(List<int> nodeIndex)
    {
        // currentNode is set before the flag is cleared, so the coroutine wakes up with the chosen
        // node in place.
        currentNode = FindValidDialogNode(nodeIndex);
        bWaitingForResponse = false;
    }

    /// <summary>
    /// Returns the first id in list order whose node has no bool conditions or has all of them met;
    /// for ids [5, 6] where node 5 fails and node 6 has none, node 6 is returned. If none qualifies
    /// it logs an error and returns null.
    /// </summary>
    private DialogNodeData FindValidDialogNode(List<int> nodeIDs)
    {
        foreach (int id in nodeIDs)
        {
            if (currentDialog.dialogNodeDictionary[id].boolConditions != null && currentDialog.dialogNodeDictionary[id].boolConditions.Count > 0)
            {
                if (!CheckConditions(currentDialog.dialogNodeDictionary[id].boolConditions))
                {
                    continue;
                }
                else
                {
                    return currentDialog.dialogNodeDictionary[id];
                }
            }
            else
            {
                return currentDialog.dialogNodeDictionary[id];
            }
        }
     
        Debug.LogError("Didn't find a node that fulfills all conditions");
        return null;
    }

    private void GetSpeakerName(string nameInXmlNode)
    {
        
    }

    /// <summary>
    /// An empty list counts as met; the first condition whose stored bool differs from the wanted
    /// value makes the whole check false.
    /// </summary>
    public bool CheckConditions(List<NodeCondition> conditionsToCheck)
    {
        if (conditionsToCheck.Count > 0)
        {
            foreach (NodeCondition condition in conditionsToCheck)
            {
                if (boolValueHandler.GetBoolValue(condition.condition) != condition.value)
                {
                    return false;
                }
            }
        }
        
        return true;
    }
    
    private void TriggerOnDialogStartedEvent()
    {
        IsDialogActive = true;
    }

    private void TriggerOnDialogEndedEvent()
    {
        IsDialogActive = false;
    }

    /// <summary>
    /// Reshows the current line at once in the new language, stripped of colour tags when
    /// highlights are off. An unknown speaker throws from the indexer.
    /// </summary>
    public void OnLocaleChanged(Locale newLocale)
    {
        if (currentDialog != null && currentNode != null)
        {
            string localizedLine = LocalizationSettings.StringDatabase.GetLocalizedString("Dialogs", currentDialog.dialogTitle + "." + currentNode.id);
            if (!SettingsManager.instance.settingsOverview.showTextHighlights)
            {
                hiddenDialogText.text = localizedLine;
                localizedLine = GetTextWithoutColors(hiddenDialogText);
            }
            textLabel.GetComponent<TextScroller>().RevealTextImmediately(localizedLine);
        }

        // speaker is emptied when the box closes, so after a dialog ends only the line part above
        // can still run.
        if (speaker != null && speaker != "" && dialogAssetHandler.npcDictionary[speaker] != null)
        {
            speakerLabel.text = "<color=#" + dialogAssetHandler.npcDictionary[speaker].colorCode + ">" + LocalizationSettings.StringDatabase.GetLocalizedString(dialogAssetHandler.npcDictionary[speaker].speakerLocalized.TableReference, dialogAssetHandler.npcDictionary[speaker].speakerLocalized.TableEntryReference);
            if (!SettingsManager.instance.settingsOverview.showTextHighlights)
            {
                speakerLabel.text = GetTextWithoutColors(speakerLabel);
            }
        }
    }

    private string GetTextWithoutColors(TextMeshProUGUI textComponent)
    {
        // Forces TextMeshPro to parse the text assigned just before, so GetParsedText returns it
        // without rich-text tags rather than the previous frame's result.
        textComponent.ForceMeshUpdate();

        return textComponent.GetParsedText();
    }
}
