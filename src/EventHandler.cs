using UnityEngine;

public class EventHandler : MonoBehaviour
{
    [SerializeField]
    private BoolValueHandler boolValueHandler;

    [SerializeField]
    private MainMenuManager mainMenuManager;

    [SerializeField]
    private ScenarioManager scenarioManager;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Handles unique events that need to be triggered when the dialog is finished
    /// </summary>
    /// <param name="eventID"> unique identifier of the event trigger in the json files</param>
    public void HandleEvent(string eventID)
    {
        // Event ids come from dialog data and must match these case labels exactly.
        switch (eventID)
        {
            case "finishing-dialog-finished":
                // Throws if no "return-to-main-menu" asset was loaded.
                if (boolValueHandler.GetBoolValue("return-to-main-menu"))
                {
                    scenarioManager.FadeInMainMenu();
                }
                else
                {
                    scenarioManager.ShowScenarioSelection();
                }
                break;
            default:
                // Unknown ids are only logged, so a mistyped id in the data fails silently.
                Debug.Log("No event with ID " + eventID + "found!");
                break;
        }


    }
}
