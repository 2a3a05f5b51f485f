/*
 * Keeps every dialog line text in order and shows the newest three in three fixed LogEntry slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogManager : MonoBehaviour
{
    public static LogManager Instance;
    
    [SerializeField] private DorviDorContentSizeFitter contentSizeFitter;
    [SerializeField] private RectTransform logContainer;
    [SerializeField] private LogEntry logEntryPrefab;
    [SerializeField] private List<LogEntry> logEntries = new List<LogEntry>();
    
    List<string> logEntryTexts = new List<string>();

    private void Awake()
    {
        // The static Instance is what DialogHandler uses to add lines; the last object to wake
        // becomes it.
        Instance = this;
    }
    
    /// <summary>
    /// Clears the stored texts and blanks every slot.
    /// </summary>
    public void ResetLog()
    {
        logEntryTexts.Clear();

        foreach (LogEntry entry in logEntries)
        {
            entry.InitializeLogEntry(("")); 
        }
    }

    /// <summary>
    /// The speaker argument is a colour code and goes into the colour tag. Slot 2 always gets the
    /// newest text; slots 1 and 0 are filled once two and three texts exist. After lines A, B, C,
    /// D, slot 2 shows D, slot 1 shows C and slot 0 shows B. The logEntries list needs at least
    /// three slots.
    /// </summary>
    public void AddNewLogEntry(string speaker, string line)
    {
        logEntryTexts.Add("<color=#" + speaker + ">" + line);
        logEntries[2].InitializeLogEntry(logEntryTexts[^1]); //display newest log entry
        Debug.Log($"new entry: {logEntryTexts[^1]}");

        if (logEntryTexts.Count > 1)
        {
            logEntries[1].InitializeLogEntry(logEntryTexts[^2]); //display second newest log entry
        }

        if (logEntryTexts.Count > 2)
        {
            logEntries[0].InitializeLogEntry(logEntryTexts[^3]); //display third newest log entry
        }
        
        contentSizeFitter.CalculateSize();
    }
}
