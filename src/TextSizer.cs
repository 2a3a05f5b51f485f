using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fits this object's height to its text's preferred height, then raises textResized so the
/// content size fitters that listen can recalculate.
/// </summary>
public class TextSizer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    public UnityEvent textResized = new UnityEvent();

    public void Refresh()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, text.preferredHeight);
        textResized?.Invoke();
    }
}
