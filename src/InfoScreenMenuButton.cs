/*
 * Hovering the mouse over this button makes it the navigation selection and shows its selected
 * sprite.
 */
using UnityEngine.EventSystems;

public class InfoScreenMenuButton : BaseButtonLogic,IPointerEnterHandler
{

    public void OnPointerEnter(PointerEventData eventData)
    {
        NavigationManager.instance.SetSelectedButton(this);
        if(buttonView != null)
        {
            buttonView.SetSelectedSprite();
        }

    }
}
