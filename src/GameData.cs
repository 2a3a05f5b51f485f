/*
 * Serializable save record of which scenarios were played in three groups plus the settings,
 * written and read as JSON.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData 
{
    public List<string> playedDiversityScenarios;
    public List<string> playedHandicapScenarios;
    public List<string> playedfamilyScenarios;

    // Settings
    public SettingsOverview settingsOverview;

    public GameData()
    {
        this.settingsOverview = new SettingsOverview();
        this.playedDiversityScenarios = new List<string>();
        this.playedfamilyScenarios = new List<string>();
        this.playedHandicapScenarios = new List<string>();
    }
    
    /// <summary>
    /// Keeps the given settings object itself rather than a copy, while the played lists start
    /// empty.
    /// </summary>
    public GameData(SettingsOverview settings)
    {
        this.settingsOverview = settings;
        this.playedDiversityScenarios = new List<string>();
        this.playedfamilyScenarios = new List<string>();
        this.playedHandicapScenarios = new List<string>();

    }
}
