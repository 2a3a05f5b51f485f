/*
 * Turns a GameObject into a node in a keyboard and controller menu graph, with one neighbour link
 * per direction set in the Inspector. Selecting a node registers it with NavigationManager, raises
 * OnSelectedEvent, switches the ButtonView to its selected look, plays the select sound unless
 * suppressed, and asks the SnapButton to snap to it unless the mouse did the selecting. Each
 * directional move tries the linked neighbour first. If that neighbour is inactive, it tries the
 * neighbour's own link in the same direction, so at most one hidden button is skipped. Hovering
 * with the pointer selects the button through the same path.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class BaseButtonLogic : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Button buttonComponent;
    [SerializeField] protected ButtonView buttonView;

    /// <summary>
    /// Listeners hooked here in the Inspector run on selection, before the view and audio react.
    /// </summary>
    public UnityEvent OnSelectedEvent;
    public UnityEvent OnSubmittedEvent;
    public UnityEvent OnDeselectedEvent;
    public UnityEvent OnEscapeEvent;

    //which button to go for which direction 
    public BaseButtonLogic selectOnUp;
    public BaseButtonLogic selectOnRight;
    public BaseButtonLogic selectOnDown;
    public BaseButtonLogic selectOnLeft;

    [SerializeField] protected SnapButton snapButtonComponent;

    /// <summary>
    /// supressAudio silences only the select sound, and selectedWithMouse only skips snapping, so
    /// the event and the sprite change run in every case.
    /// </summary>
    public virtual void SelectButton(bool supressAudio = false, bool selectedWithMouse = false)
    {
        Debug.Log("select button: " + gameObject.name);
        NavigationManager.instance.SetSelectedButton(this);

        OnSelectedEvent?.Invoke();

        if (buttonView != null)
        {
            buttonView.SetSelectedSprite();
        }

        if (!supressAudio)
        {
            UISoundManager.instance.PlaySelectedEffect();
        }

        if (snapButtonComponent != null && !selectedWithMouse)
        {
            snapButtonComponent.SnapToButton();
        }
    }

    /// <summary>
    /// Restores the normal sprite and scale through ButtonView before raising OnDeselectedEvent,
    /// and plays no sound.
    /// </summary>
    public virtual void DeselectButton()
    {
        Debug.Log("deselecting: " + gameObject.name);
        if (buttonView != null)
        {
            buttonView.SetNormalSprite();
        }

        OnDeselectedEvent?.Invoke();
    }

    /// <summary>
    /// Submission raises OnSubmittedEvent and plays the submit sound, and leaves the ButtonView
    /// look unchanged.
    /// </summary>
    public virtual void SubmitButton(bool supressAudio = false)
    {
        Debug.Log("submitting: " + gameObject.name);
        OnSubmittedEvent?.Invoke();

        if (!supressAudio)
        {
            UISoundManager.instance.PlaySubmittedEffect();
        }
    }

    public virtual void HitEscape(bool supressAudio = false)
    {
        OnEscapeEvent?.Invoke();
    }


    /// <summary>
    /// Example: if selectOnUp is A and A is inactive, A.selectOnUp (B) is selected when B is
    /// active. If B is inactive too, or A is unset, nothing changes. activeSelf reads each object's
    /// own flag, so a button under an inactive parent still counts as active.
    /// </summary>
    public virtual void SelectUp()
    {
        if (selectOnUp != null && selectOnUp.gameObject.activeSelf)
        {
            selectOnUp.SelectButton();
        }
        else if(selectOnUp != null && selectOnUp.selectOnUp != null && selectOnUp.selectOnUp.gameObject.activeSelf == true)
        {
            //if the button one over is also inactive try to select the next one
            selectOnUp.selectOnUp.SelectButton();
        }
    }
    /// <summary>
    /// Mirrors SelectUp using the right-hand links, as SelectDown and SelectLeft do for theirs.
    /// </summary>
    public virtual void SelectRight()
    {
        if (selectOnRight != null && selectOnRight.gameObject.activeSelf)
        {
            selectOnRight.SelectButton();
        }
        else if (selectOnRight != null && selectOnRight.selectOnRight != null && selectOnRight.selectOnRight.gameObject.activeSelf == true)
        {
            //if the button one over is also inactive try to select the next one
            selectOnRight.selectOnRight.SelectButton();
        }
    }
    public virtual void SelectDown()
    {
        if (selectOnDown != null && selectOnDown.gameObject.activeSelf)
        {
            selectOnDown.SelectButton();
        }
        else if (selectOnDown != null && selectOnDown.selectOnDown != null && selectOnDown.selectOnDown.gameObject.activeSelf == true)
        {
            //if the button one over is also inactive try to select the next one
            selectOnDown.selectOnDown.SelectButton();
        }
    }
    public virtual void SelectLeft()
    {
        if (selectOnLeft != null && selectOnLeft.gameObject.activeSelf)
        {
            selectOnLeft.SelectButton();
        }
        else if (selectOnLeft != null && selectOnLeft.selectOnLeft != null && selectOnLeft.selectOnLeft.gameObject.activeSelf == true)
        {
            //if the button one over is also inactive try to select the next one
            selectOnLeft.selectOnLeft.SelectButton();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("pointer enter");
        // Passes selectedWithMouse, so hovering plays the select sound but doesn't snap.
        SelectButton(false , true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }


    /// <summary>
    /// Gives the same mouse-style selection as hovering, for callers such as UI events that have no
    /// pointer data.
    /// </summary>
    public void SelectButtonWithMouse()
    {
        SelectButton(false, true);
    }
}
