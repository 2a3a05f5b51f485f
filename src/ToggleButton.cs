using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : BaseButtonLogic
{
    private bool toggleOn;
    [SerializeField]
    private Image toggleImage;
    [SerializeField]
    private Sprite toggleOffSprite, toggleOnSprite;

    /// <summary>
    /// Submitting runs the base behaviour, then flips the state and its sprite.
    /// </summary>
    public override void SubmitButton(bool supressAudio = false)
    {
        base.SubmitButton(supressAudio);
        toggleOn = !toggleOn;
        SetToggleImage();
    }

    // because this button can be used for multiple purposes, we create its functionality manually as opposed to by giving it a method on its onclick event
    void SetToggleImage()
    {
        if (toggleOn == false)
        {
            toggleImage.sprite = toggleOffSprite;
        }
        else
        {
            toggleImage.sprite = toggleOnSprite;
        }
    }

    /// <summary>
    /// Sets the state and sprite without the base submit, so nothing plays or fires.
    /// </summary>
    public void SetToggleState(bool toggleState)
    {
        toggleOn = toggleState;
        SetToggleImage();
    }

    public bool GetToggleState()
    {
        return toggleOn;
    }
}
