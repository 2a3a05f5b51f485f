/*
 * Scrolls a view by setting its content panel's local y directly, so that a given item offset sits
 * in the middle of the viewport, clamped to the top and bottom of the scrollable range. It also
 * tests whether an item lies in the visible band. SnapButton supplies the offsets, and
 * ScrollValueChanged passes scroll changes on to OnScrollValueChanged listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapToScrollRect : MonoBehaviour
{
    [SerializeField]
    public RectTransform contentPanel;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform viewPort;
    public UnityEngine.Events.UnityEvent OnScrollValueChanged;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ScrollValueChanged()
    {
        OnScrollValueChanged.Invoke();
    }

    public void Note()
    {
        float yPos = contentPanel.rect.y;
        Vector2 viewSize = viewPort.sizeDelta;
        
    }

    // the y pos of a button will always be negative as we scroll down
    public void Snap(float yPos)
    {
        yPos = Mathf.Abs(yPos);
        // Example with a 400-high viewport and 1000-high content: an offset of 150 snaps to 0, and
        // 600 sets y to 400. For 900, 900 - 200 = 700 exceeds 600, so the bottom branch sets y to
        // 598.
        if (yPos < viewPort.sizeDelta.y / 2)
        {
            // snap to very top
            contentPanel.localPosition = new Vector2(contentPanel.localPosition.x, 0) ;
        }
        else if (yPos - (viewPort.sizeDelta.y / 2) > contentPanel.sizeDelta.y - viewPort.sizeDelta.y)
        {
            contentPanel.localPosition = new Vector2(contentPanel.localPosition.x, contentPanel.sizeDelta.y - viewPort.sizeDelta.y - 2);
        }
        else
        {
            contentPanel.localPosition = new Vector2(contentPanel.localPosition.x, (yPos - (viewPort.sizeDelta.y / 2)));
        }
    }

    public void ScrollUpCompletely()
    {
        contentPanel.localPosition = new Vector2(contentPanel.localPosition.x, 0);
    }

    public bool CheckIfInView(RectTransform targetPosition)
    {
        float yPos = Mathf.Abs(targetPosition.localPosition.y);
        // The visible band runs from 100 above the content's current y down to one viewport height
        // below it.
        if (yPos < contentPanel.localPosition.y - 100)
        {
            return false;
        }
        else if (yPos > contentPanel.localPosition.y + viewPort.sizeDelta.y)
        {
            return false;
        }
        return true;
    }
}
