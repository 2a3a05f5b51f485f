/*
 * A dialog answer button holding one DialogResponse: selecting slides it to anchored x -60,
 * deselecting returns it to x 0, and submitting passes the response to the ResponseHandler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResponseButton : BaseButtonLogic, IPointerEnterHandler, IPointerExitHandler
{
    Coroutine ShakeButtonRoutine;
    public DialogResponse currentResponse;
    [SerializeField] ResponseHandler responseHandler;
    [SerializeField] RectTransform rectComponent;
    public DynamicLocalizedTextComponent localizedTextComponent;


    private void Awake()
    {
        string s = "reponse indentation: ";
         s += rectComponent.position.x;
        Debug.Log(s);
            }
    public override void SubmitButton(bool supressAudio = true)
    {
        // The caller's argument is ignored; true is always passed to the base.
        base.SubmitButton(true);
        // With no response set, submitting does only the base handling.
        if (currentResponse != null)
        {
            responseHandler.OnPickedResponse(currentResponse);
        }
    }

    public float rotationSpeed = 10f;
    float originalXPos = 20.4f;
    float hoveredXPos = -60f;

    public override void DeselectButton()
    {
        // Only the x position changes; y is kept.
        rectComponent.anchoredPosition = new Vector2(0,rectComponent.anchoredPosition.y);
        base.DeselectButton();
    }
    public override void SelectButton(bool supressAudio = false, bool selectedWithMouse = false)
    {
        // selectedWithMouse is always passed as false, whatever the caller gives.
        base.SelectButton(supressAudio, false);
        string s = "local pos: ";
        s += rectComponent.transform.localPosition.x;
        Debug.Log(s);
        rectComponent.anchoredPosition = new Vector2(hoveredXPos, rectComponent.anchoredPosition.y);
    }
}
