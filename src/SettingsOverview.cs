/*
 * Serializable bundle of the player's settings, so it can be stored as one object. The constructor
 * sets the defaults: text scroll, dialog timer and highlights on, German selected, fullscreen, and
 * all three volumes at 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class SettingsOverview
{
    public bool textScrollTurnedOn;
    public bool dialogTimerTurnedOn;
    public bool showTextHighlights;
    public string selectedLanguage;

    public bool isFullScreen;
    public string resolution;
    public float masterVolume;
    public float sfxVolume;
    public float musicVolume;

    public SettingsOverview()
    {
        this.textScrollTurnedOn = true;
        this.dialogTimerTurnedOn = true;
        this.showTextHighlights = true;
        this.selectedLanguage = "German (de)";

        this.resolution = "";
        this.masterVolume = 1.0f;
        this.sfxVolume = 1.0f;
        this.musicVolume = 1.0f;
        this.isFullScreen = true;
    }
}
