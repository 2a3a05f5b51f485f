using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

// for the clipping effect of UI elements, put a mask on the base object to hide the stuff we dont want to see, then experiment with the size of the elements
public class SliderButton : BaseButtonLogic
{ 
    /// <summary>
    /// Nudges the slider while Left or Right is held; the input handlers stay subscribed only while
    /// this button is selected.
    /// </summary>
    [SerializeField]
    private Slider slider;
    private bool decreaseSliderValue, increaseSliderValue;
    private bool isSelected;

    void Start()
    {
        
    }

    void Update()
    {
        if (this.gameObject.activeSelf == true)
        {
            // The rate is 0.1 slider units per second of real time, so it also moves in the pause
            // menu where time stops; at 60 fps each frame moves about 0.0017. A step that would pass
            // minValue sets it to minValue instead.
            if (decreaseSliderValue == true)
            {
                if ((slider.value - (0.1f * Time.unscaledDeltaTime)) < slider.minValue)
                {
                    slider.value = slider.minValue;
                }
                else
                {
                    slider.value -= 0.1f * Time.unscaledDeltaTime;
                }
            }
            // If both directions are held, both branches run in the same frame and roughly cancel
            // out.
            if (increaseSliderValue == true)
            {
                if (slider.value + (0.1f * Time.unscaledDeltaTime) > slider.maxValue)
                {
                    slider.value = slider.maxValue;
                    return;
                }
                slider.value += 0.1f * Time.unscaledDeltaTime;
            }
            // for some reason, checking for left and right input in the base button game script doesnt work, so we put it here to ensure that unnecessary polling doesnt happen

        }
        
        
    }

    /// <summary>
    /// Sets the value directly, ignoring the held-input flags.
    /// </summary>
    public void InitializeSliderValue(float value)
    {
        slider.value = value;
    }

    public override void SelectButton(bool supressAudio = false, bool selectedWithMouse = false)
    {
        // The isSelected guard keeps it to one subscription per handler, so the single unsubscribe
        // in DeselectButton removes all of them.
        if (isSelected == false)
        {
            isSelected = true;
            base.SelectButton(supressAudio, selectedWithMouse);
            InputManager.Instance.inputActions.UI.Left.started += StartDecreasingSliderValue;
            InputManager.Instance.inputActions.UI.Left.canceled += StopDecreasingSliderValue;
            InputManager.Instance.inputActions.UI.Right.canceled += StopIncreasingSliderValue;
            InputManager.Instance.inputActions.UI.Right.started += StartIncreasingSliderValue;
        }
    }

    /// <summary>
    /// This parameterless overload passes selectedWithMouse as true to the base.
    /// </summary>
    public void SelectButton()
    {
        if (isSelected == false)
        {
            isSelected = true;
            base.SelectButton(false, true);
            InputManager.Instance.inputActions.UI.Left.started += StartDecreasingSliderValue;
            InputManager.Instance.inputActions.UI.Left.canceled += StopDecreasingSliderValue;
            InputManager.Instance.inputActions.UI.Right.canceled += StopIncreasingSliderValue;
            InputManager.Instance.inputActions.UI.Right.started += StartIncreasingSliderValue;
        }
    }

    public override void DeselectButton()
    {
        isSelected = false;
        base.DeselectButton();
        // Clears the flags because, once unsubscribed, a canceled callback for a still-held key
        // would never arrive.
        decreaseSliderValue = false;
        increaseSliderValue = false;
        InputManager.Instance.inputActions.UI.Left.started -= StartDecreasingSliderValue;
        InputManager.Instance.inputActions.UI.Left.canceled -= StopDecreasingSliderValue;
        InputManager.Instance.inputActions.UI.Right.canceled -= StopIncreasingSliderValue;
        InputManager.Instance.inputActions.UI.Right.started -= StartIncreasingSliderValue;
    }

    public float ReturnSliderValue()
    {
        return slider.value;
    }

    public void StartDecreasingSliderValue(InputAction.CallbackContext context)
    {
        decreaseSliderValue = true;
    }

    public void StopDecreasingSliderValue(InputAction.CallbackContext context)
    {
        decreaseSliderValue = false;
    }

    public void StopIncreasingSliderValue(InputAction.CallbackContext context)
    {
        increaseSliderValue = false;
    }

    public void StartIncreasingSliderValue(InputAction.CallbackContext context)
    {
        increaseSliderValue = true;
    }
}
