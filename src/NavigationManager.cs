/*
 * Routes menu input to one selected button at a time: submit, escape and the four direction
 * callbacks forward to currentlySelectedButton and do nothing while it is null. Directional input
 * locks the cursor, and Update frees it once the mouse moves. The static instance lets buttons
 * call SetSelectedButton.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class NavigationManager : MonoBehaviour
{
    public BaseButtonLogic currentlySelectedButton;
    public static NavigationManager instance;

    private void Awake()
    {
        // Each Awake overwrites the static field, so the last one to wake wins.
        instance = this;
    }
    private void Update()
    {
        if(Cursor.lockState != CursorLockMode.None)
        {
            // Any nonzero movement on either axis counts; a mouse that stays still leaves the
            // cursor locked.
            if(Mouse.current.delta.ReadValue().x != 0 ||Mouse.current.delta.ReadValue().y != 0)
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }
    }
    public void ResetSelectedButton()
    {
        if (currentlySelectedButton != null)
        {
            currentlySelectedButton.DeselectButton();
        }
        currentlySelectedButton = null;
    }
    public void HitEscape(InputAction.CallbackContext context)
    {
        if (currentlySelectedButton != null)
        {
            currentlySelectedButton.HitEscape();
        }
    }
    public void SetSelectedButton(BaseButtonLogic buttonToSelect)
    {
        // Only the old button is deselected; the new one is just stored, so callers show its
        // selected state themselves. Passing the current button deselects it and keeps it
        // selected.
        if(currentlySelectedButton != null)
        {
            currentlySelectedButton.DeselectButton();
        }
        currentlySelectedButton = buttonToSelect;
    }
    public void Submit(InputAction.CallbackContext context)
    {
        if(currentlySelectedButton != null)
        {
            currentlySelectedButton.SubmitButton();
        }
    }
    public void SelectUp(InputAction.CallbackContext context)
    {
        Cursor.lockState = CursorLockMode.Locked;

        if (currentlySelectedButton != null)
        {
            currentlySelectedButton.SelectUp();
        }
    }    
    public void SelectRight(InputAction.CallbackContext context)
    {
        Cursor.lockState = CursorLockMode.Locked;

        if (currentlySelectedButton != null)
        {
            currentlySelectedButton.SelectRight();
        }
    }
    public void SelectDown(InputAction.CallbackContext context)
    {
        Cursor.lockState = CursorLockMode.Locked;

        if (currentlySelectedButton != null)
        {
            currentlySelectedButton.SelectDown();
        }
    }
    public void SelectLeft(InputAction.CallbackContext context)
    {
        Cursor.lockState = CursorLockMode.Locked;

        if (currentlySelectedButton != null)
        {
            currentlySelectedButton.SelectLeft();
        }
    }
}
