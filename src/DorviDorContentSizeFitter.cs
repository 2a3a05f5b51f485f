/*
 * Resizes its own RectTransform to the summed height and/or width of a listed set of child rects.
 * It recalculates on enable, whenever a listed TextSizer reports a resize, and whenever a listed
 * child fitter reports its own update. Every recalculation raises ContentSizeUpdated, so nested
 * fitters form a chain in which a text change at the bottom resizes each parent upward in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DorviDorContentSizeFitter : MonoBehaviour
{
    //define all the items that should be counted in the height and their parent

    public List<RectTransform> rectComponents;
    public List<TextSizer> dynamicTextComponents;
    public List<DorviDorContentSizeFitter> contentSizeFitterInChildren;
    

    public bool dynamicHeight;
    public bool dynamicWidth;

    float verticalSpacing = 0f;
    public float horizontalSpacing;


    [SerializeField] RectTransform selfRect;

    [SerializeField] VerticalLayoutGroup verticalLayoutGroup;

    public UnityEvent ContentSizeUpdated;

    private void Awake()
    {
        selfRect = GetComponent<RectTransform>();

        // These subscriptions are made once in Awake, so entries added to the lists later are not
        // listened to.
        if(dynamicTextComponents!=null && dynamicTextComponents.Count > 0)
        {
            foreach (var component in dynamicTextComponents)
            {
                component.textResized.AddListener(CalculateSize);
            }
        }

        if (contentSizeFitterInChildren != null && contentSizeFitterInChildren.Count > 0)
        {
            foreach (var component in contentSizeFitterInChildren)
            {
                component.ContentSizeUpdated.AddListener(CalculateSize);
            }
        }
    }

    private void OnEnable()
    {
        CalculateSize();
    }

    //single height calculation function that the textresizer can trigger after resizing
    public void CalculateSize()
    {
        if (dynamicHeight)
        {
            float totalHeightToSet = 0f;

            // Reset on each call, so spacing and padding only apply when a VerticalLayoutGroup is
            // assigned.
            verticalSpacing = 0f;

            if(verticalLayoutGroup != null)
            {
                totalHeightToSet = verticalLayoutGroup.padding.top + verticalLayoutGroup.padding.bottom;
                verticalSpacing = verticalLayoutGroup.spacing;
            }
            

            foreach (var rect in rectComponents)
            {
                // Reads each child's current rect size, so children must already be sized before
                // this runs.
                totalHeightToSet += rect.rect.height;
                totalHeightToSet += verticalSpacing;
            }
            // Spacing only goes between items; e.g. 3 rects of 50 with spacing 10 and padding 5+5
            // give 180.
            if (rectComponents.Count > 0)
            {
                totalHeightToSet -= verticalSpacing;
            }

            selfRect.sizeDelta = new Vector2(selfRect.sizeDelta.x, totalHeightToSet);
        }

        if (dynamicWidth)
        {
            // Width adds horizontalSpacing after every item, the last one included, and uses no
            // padding: 3 rects 100 wide with spacing 10 give 330.
            float totalWidthToSet = 0f;
            foreach (var rect in rectComponents)
            {
                totalWidthToSet += rect.rect.width;
                totalWidthToSet += horizontalSpacing;
            }

            selfRect.sizeDelta = new Vector2(totalWidthToSet, selfRect.sizeDelta.y);
        }

        ContentSizeUpdated?.Invoke();
    }

    public void ResetRectComponentsList()
    {
        rectComponents = new List<RectTransform>();
    }
    /// <summary>
    /// Needs the list to exist, either from the Inspector or from ResetRectComponentsList. Call
    /// CalculateSize afterwards to apply the new set.
    /// </summary>
    public void AddRectToList(RectTransform newRectComponent)
    {
        rectComponents.Add(newRectComponent);
    }
}
