/*
 * Holds the player's settings in a SettingsOverview and connects them to the settings controls,
 * the screen, the locale and the audio mixer. LoadGame takes the saved overview, fills the
 * controls from it and applies screen, locale and volume. Toggle methods flip flags in the
 * overview, the volume setters copy slider values into it and the mixer, and SaveGame copies the
 * values back into the save data. The static instance lets selection buttons call back, as
 * ResolutionSelectionButton does with SetScreenResolution.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization.Settings;


public class SettingsManager : MonoBehaviour, IDataPersistence
{
    [SerializeField] LanguageSelectionButton switchLanguageButton;
    [SerializeField] ToggleButton textScrollToggle;
    [SerializeField] ToggleButton dialogTimerToggle;
    [SerializeField] ToggleButton fullscreenToggle;
    [SerializeField] ToggleButton coloredTextToggle;
    List<Resolution> supportedResolutions = new List<Resolution>();
    /// <summary>
    /// Sizes wanted in the menu, set in the inspector; InitializeResolution keeps only those the
    /// screen reports.
    /// </summary>
    public List<AvailableResolution> availableResolutions = new List<AvailableResolution>();
    List<Resolution> availableResolutionsOnScreen = new List<Resolution>();
    [SerializeField] UISubmenu correspondingSubmenu;
    public SettingsOverview settingsOverview;
    public static SettingsManager instance;
    [SerializeField] ResolutionSelectionButton switchResolutionButton;

    // Audio
    public AudioMixer audioMixer;
    [SerializeField] SliderButton masterVolume;
    [SerializeField] SliderButton musicVolume;
    [SerializeField] SliderButton sfxVolume;

    void Awake()
    {
        instance = this;

        correspondingSubmenu.gameObject.SetActive(false);

    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void InitializeLanguageSelection()
    {
        List<string> languageOptions = new List<string>();

        int indexOfSelectedLanguage = 0;
        Debug.Log("selected langauge: " + settingsOverview.selectedLanguage);

        // Options are locale names in AvailableLocales order, so an option's index is also its
        // locale index, which LanguageSelectionButton relies on when switching locale.
        for (int i = 0; i < LocalizationSettings.AvailableLocales.Locales.Count; i++)
        {
            var locale = LocalizationSettings.AvailableLocales.Locales[i];
            // If no name matches the saved language, index 0, the first locale, is chosen; if
            // several match, the last wins.
            if (locale.name == settingsOverview.selectedLanguage)
            {
                indexOfSelectedLanguage = i;
            }
            languageOptions.Add(locale.name);
        }
        switchLanguageButton.InitializeOptions(languageOptions);

        switchLanguageButton.SetIndexOfSelectedLanguage(indexOfSelectedLanguage);
    }
    void InitializeResolution()
    {
        Resolution[] resolutions = Screen.resolutions;
        supportedResolutions = new List<Resolution>();
        availableResolutionsOnScreen = new List<Resolution>();
        foreach (AvailableResolution resolution in availableResolutions)
        {
            // For each wanted size, only screen modes with exactly that width and height count;
            // sizes the screen lacks are skipped, and the remaining order follows
            // availableResolutions.
            List<Resolution> matchingResolutions = resolutions.ToList().FindAll(x=> x.width  == resolution.Width && x.height == resolution.Height);
            if(matchingResolutions != null && matchingResolutions.Count > 0)
            {
                // Keeps the mode with the highest refresh rate, e.g. 1920x1080 offered at 60 and
                // 144 Hz yields the 144 Hz mode.
                Resolution resolutionWithgreatestRefreshRate = matchingResolutions[0];
                foreach (Resolution matchingResolution in matchingResolutions)
                {
                    if(matchingResolution.refreshRateRatio.value > resolutionWithgreatestRefreshRate.refreshRateRatio.value)
                    {
                        resolutionWithgreatestRefreshRate = matchingResolution;
                    }
                }
                availableResolutionsOnScreen.Add(resolutionWithgreatestRefreshRate);
                Debug.Log("added resolution: " + resolutionWithgreatestRefreshRate.width + resolutionWithgreatestRefreshRate.height + resolutionWithgreatestRefreshRate.refreshRateRatio);
            }
        }
        // Both fields now refer to the same list.
        supportedResolutions = availableResolutionsOnScreen;
        
        int currentResolutionIndex = -1;
        List<string> resolutionOptions = new List<string>();

        for (int i = 0; i < supportedResolutions.Count; i++)
        {
            string resolutionOption = supportedResolutions[i].width + "x" + supportedResolutions[i].height;
            resolutionOptions.Add(resolutionOption);
            Debug.Log("add resolution: " + resolutionOption);
            // The current screen size selects its option when it is among them.
            if (supportedResolutions[i].width == Screen.currentResolution.width)
            {
                if(supportedResolutions[i].height == Screen.currentResolution.height)
                {
                    currentResolutionIndex = i;
                }
            }
        }
        // With no supported resolutions, index 0 has no option, and selecting it changes nothing.
        if (currentResolutionIndex == -1)
        {
            Debug.Log("current resolution not supported");
            currentResolutionIndex = 0;
        }
        switchResolutionButton.InitializeOptions(resolutionOptions);

        // A saved resolution overrides the current size, but only if it is still an offered
        // option.
        if (settingsOverview.resolution != "" && switchResolutionButton.availableOptions.Contains(settingsOverview.resolution))
        {
            currentResolutionIndex = switchResolutionButton.availableOptions.IndexOf(settingsOverview.resolution);
        }
        
        // This applies the chosen resolution to the screen, not just the label.
        switchResolutionButton.SetIndexOfSelectedResolution(currentResolutionIndex);
    }

    void InitializeTextScrollToggle()
    {
        textScrollToggle.SetToggleState(settingsOverview.textScrollTurnedOn);
    }
    void InitializeDialogTimerToggle()
    {
        dialogTimerToggle.SetToggleState(settingsOverview.dialogTimerTurnedOn);
    }
    void InitializeFullscreenToggle()
    {
        fullscreenToggle.SetToggleState(settingsOverview.isFullScreen);
        // The saved fullscreen state is applied to the screen as well as shown.
        Screen.fullScreen = settingsOverview.isFullScreen;
    }
    void InitializeTextColorToggle()
    {
        coloredTextToggle.SetToggleState(settingsOverview.showTextHighlights);
    }
    void InitializeVolume()
    {
        // Sliders get the saved values first; the setters below then read those values back into
        // the overview and the mixer.
        masterVolume.InitializeSliderValue(settingsOverview.masterVolume);
        musicVolume.InitializeSliderValue(settingsOverview.musicVolume);
        sfxVolume.InitializeSliderValue(settingsOverview.sfxVolume);

        SetMusicVolume();
        SetMasterVolume();
        SetSFXVolume();
    }

    public void SelectLanguage(int index)
    {

        // Unlike LanguageSelectionButton.SetIndexOfSelectedLanguage, this changes only the locale,
        // not the flag or the button's stored index.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
    }


    public void CloseSettings()
    {
        // This hides this manager's own GameObject, while CloseSubmenu hides only the submenu.
        gameObject.SetActive(false);
    }
    public void OpenSettings()
    {
        correspondingSubmenu.gameObject.SetActive(true);
        correspondingSubmenu.OpenSubmenu();
    }
    public void CloseSubmenu()
    {
        correspondingSubmenu.gameObject.SetActive(false);
        Debug.Log("current Game state: " + GameManager.instance.currentGameState);
        // Any state other than MainMenu returns to the pause menu.
        if(GameManager.instance.currentGameState == GameState.MainMenu)
        {
            Debug.Log("open main menu");
            MainMenuManager.instance.OpenSubmenu();
        }
        else
        {
            PauseMenuManager.instance.ReturnToPauseMenuFromSettings();
        }
    }



    public void ToggleTextScroll()
    {
        // The toggle methods change only the stored flag; in this class the toggle controls are
        // set from it only during LoadGame.
        settingsOverview.textScrollTurnedOn = !settingsOverview.textScrollTurnedOn;
    }

    public void ToggleDialogTimer()
    {
        settingsOverview.dialogTimerTurnedOn = !settingsOverview.dialogTimerTurnedOn;
    }


    public void ToggleFullscreen()
    {
        settingsOverview.isFullScreen = !settingsOverview.isFullScreen;
        // The new state is also applied to the screen.
        Screen.fullScreen = settingsOverview.isFullScreen;
    }

    public void ToggleTextColors()
    {
        settingsOverview.showTextHighlights = !settingsOverview.showTextHighlights;
    }

    public void SetScreenResolution(int i)
    {

        // An empty list makes this do nothing; otherwise i indexes supportedResolutions, and the
        // current fullscreen state is kept.
        if (supportedResolutions != null && supportedResolutions.Count > 0)
        {
           Resolution resolution = supportedResolutions[i];
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        }
    }

    public void SetMasterVolume()
    {
        settingsOverview.masterVolume = masterVolume.ReturnSliderValue();
        // Converts the linear slider value to decibels as 20 times its log10: 1 gives 0 dB, 0.5
        // about -6 dB, and 0 negative infinity.
        audioMixer.SetFloat("playervol_master", Mathf.Log10(masterVolume.ReturnSliderValue()) * 20);
    }
    public void SetMusicVolume()
    {
        settingsOverview.musicVolume = musicVolume.ReturnSliderValue();
        audioMixer.SetFloat("playervol_music", Mathf.Log10(musicVolume.ReturnSliderValue()) * 20);
    }
    public void SetSFXVolume()
    {
        settingsOverview.sfxVolume = sfxVolume.ReturnSliderValue();
        audioMixer.SetFloat("playervol_sfx", Mathf.Log10(sfxVolume.ReturnSliderValue()) * 20);
    }

    public void LoadGame(GameData data)
    {
        settingsOverview = data.settingsOverview;
        InitializeLanguageSelection();
        InitializeTextScrollToggle();
        InitializeDialogTimerToggle();
        // Fullscreen is applied before the resolution, since SetScreenResolution passes
        // Screen.fullScreen along.
        InitializeFullscreenToggle();
        InitializeResolution();
        InitializeTextColorToggle();
        InitializeVolume();
    }

    public void SaveGame(ref GameData data)
    {
        // Values are copied field by field into the existing data.settingsOverview rather than
        // replacing it.
        data.settingsOverview.textScrollTurnedOn = settingsOverview.textScrollTurnedOn;
        data.settingsOverview.dialogTimerTurnedOn = settingsOverview.dialogTimerTurnedOn;
        data.settingsOverview.showTextHighlights = settingsOverview.showTextHighlights;
        // With no resolution options, the saved resolution string is left as it was.
        if (switchResolutionButton.availableOptions.Count > 0)
        {
            data.settingsOverview.resolution = switchResolutionButton.GetSelectedOption();
        }
        // The language is saved as a locale name, the same form InitializeLanguageSelection
        // compares against.
        data.settingsOverview.selectedLanguage = switchLanguageButton.GetSelectedOption();
        data.settingsOverview.isFullScreen = settingsOverview.isFullScreen;
        data.settingsOverview.masterVolume = settingsOverview.masterVolume;
        data.settingsOverview.musicVolume = settingsOverview.musicVolume;
        data.settingsOverview.sfxVolume = settingsOverview.sfxVolume;
    }
}
