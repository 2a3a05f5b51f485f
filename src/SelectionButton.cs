/*
 * A base for buttons that cycle through a list of string options with left and right, wrapping at
 * both ends; subclasses apply the chosen index by overriding SetSelectedOption.
 * AvailableResolution is a width and height pair that SettingsManager lists to pick screen
 * resolutions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AvailableResolution
{
    public int Width;
    public int Height;
}


public class SelectionButton : BaseButtonLogic
{
    public List<string> availableOptions;
    protected int indexOfSelectedOption;
    public void Start()
    {
    }
    [SerializeField] Image rightArrowButton;
    [SerializeField] Image leftArrowButton;
    [SerializeField] Sprite arrowsNormalSprite;
    [SerializeField] Sprite arrowsSeletedSprite;


    public override void DeselectButton()
    {
        base.DeselectButton();
    }
    public override void SelectButton(bool supressAudio =false,bool selectedWithMouse= false)
    {
        base.SelectButton(supressAudio,selectedWithMouse);
    }

    public string GetSelectedOption()
    {
        return availableOptions[indexOfSelectedOption];
    }
    public virtual void InitializeOptions(List<string> options)
    {
        availableOptions = new List<string>();
        Debug.Log("initialize options: " + gameObject.name);
        Debug.Log("options: " + options.Count);
        // The list passed in is stored itself, so later changes to it by the caller show here too.
        availableOptions = options;
    }
    public virtual void SetSelectedOption(int i)
    {

    }

    public override void SelectRight()
    {
        // Example with three options: index 2 becomes 3, wraps to 0, and SetSelectedOption(0)
        // applies it; going left from 0 gives 2.
        indexOfSelectedOption++;
        if (indexOfSelectedOption >= availableOptions.Count)
        {
            indexOfSelectedOption = 0;
        }
        SetSelectedOption(indexOfSelectedOption);
    }
    public override void SelectLeft()
    {
        indexOfSelectedOption--;
        if (indexOfSelectedOption < 0)
        {
            indexOfSelectedOption = availableOptions.Count -1;
        }
        SetSelectedOption(indexOfSelectedOption);
    }
}
