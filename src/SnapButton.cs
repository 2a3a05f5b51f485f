/*
 * Works out how far down a button sits and asks a SnapToScrollRect to scroll its content so the
 * button comes into view. The offset is the button's own local y plus the local y of each listed
 * ancestor. It is recomputed before every snap, so layout changes made after Awake are picked up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SnapButton : MonoBehaviour
{
    public List<RectTransform> parentsToCalculateYpos;
    [SerializeField]
    private SnapToScrollRect correspondingSnapToScrollRect;
    private float yPos;
    void Awake()
    {
        CalculateYPos();
    }

    public void SnapToButton()
    {
        CalculateYPos();
        correspondingSnapToScrollRect.Snap(yPos);
    }

    void CalculateYPos()
    {
        // if there are parents to calculate the y pos, then get it accordingly, otherwise don't
        if (parentsToCalculateYpos != null && parentsToCalculateYpos.Count > 0)
        {
            // Example: a button at local y -40 inside a group at -300 gives a yPos of -340. Each
            // listed parent is added in turn.
            yPos = this.transform.localPosition.y;
            foreach (RectTransform parentRect in parentsToCalculateYpos)
            {
                yPos = parentRect.localPosition.y + yPos;
            }
        }
        else
        {
            yPos = GetComponent<RectTransform>().localPosition.y;
        }
    }

    public void SetScrollRect(SnapToScrollRect scrollRect)
    {
        correspondingSnapToScrollRect = scrollRect;
    }

    public void AddParent(RectTransform parentRect)
    {
        if (parentsToCalculateYpos == null)
        {
            parentsToCalculateYpos = new List<RectTransform>();
        }

        parentsToCalculateYpos.Add(parentRect);
    }
}
