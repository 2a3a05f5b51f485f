/*
 * Asset describing one scenario. It holds an ID that saves and lookups match on, the intro, main
 * and feedback dialogs ScenarioManager plays in that order, its sprites, and the type that decides
 * which progress list counts it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Scenario")]
public class ScenarioSO : ScriptableObject
{
    public string scenarioID;

    public TextAsset introductionDialog;
    public TextAsset mainDialog;
    public TextAsset feedbackDialog;

    public Sprite backgroundSprite;
    public Sprite characterSprite;

    public ScenarioType scenarioType;

    public UnityEngine.Localization.LocalizedString scenarioDescription;
    public UnityEngine.Localization.LocalizedString scenarioTitle;

    [TextArea]
    public string descriptionText;

    public Sprite scenarioIconLocked;
    public Sprite scenarioIcon;
}
