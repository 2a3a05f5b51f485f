/*
 * Tracks whether the pointer is over this UI element: the flag turns true on pointer enter and
 * false on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseButtonController : MonoBehaviour, IPointerExitHandler,IPointerEnterHandler
{
    public bool isPointerOverPauseButton;
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerOverPauseButton = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerOverPauseButton = false;
    }
}
