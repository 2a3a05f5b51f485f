/*
 * Puts one text into a log slot, then refreshes its text sizer and size fitter in that order so
 * the slot fits the new text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LogEntry : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI logText;
    [SerializeField] private TextSizer textSizer;
    [SerializeField] private DorviDorContentSizeFitter contentSizeFitter;
    
    public void InitializeLogEntry(string text)
    {
        logText.text = text;
        textSizer.Refresh();
        contentSizeFitter.CalculateSize();
    }
}
