using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;

/// <summary>
/// Option cycler for the screen resolution; options are "widthxheight" strings built by
/// SettingsManager.
/// </summary>
public class ResolutionSelectionButton : SelectionButton
{
    [SerializeField] TextMeshProUGUI selectedResolution;
[SerializeField] LocalizeStringEvent localizedString;

    public override void SubmitButton(bool supressAudio= false)
    {
        base.SubmitButton(supressAudio);
    }
    
    public void ResolutionSelected(int index)
    {
        SettingsManager.instance.SetScreenResolution(index);
    }
    public override void SetSelectedOption(int i)
    {
        SetIndexOfSelectedResolution(i);
    }
    /// <summary>
    /// The resolution is applied before the index is stored; with no options nothing changes, and
    /// an index outside them throws on the label line.
    /// </summary>
    public void SetIndexOfSelectedResolution(int i)
    {
        if (availableOptions.Count == 0)
        {
            return;
        }
        ResolutionSelected(i);
        indexOfSelectedOption = i;
        Debug.Log("index: " + i);
        Debug.Log("available options: " + availableOptions[i]);
        selectedResolution.text = availableOptions[i];
    }
}
