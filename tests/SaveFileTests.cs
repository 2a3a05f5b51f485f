/*
 * Round-trips a GameData through FileDataHandler in a new temporary folder. A load before any save
 * gives null, and a saved object loads back with its changed settings and played lists. After the
 * file is overwritten with broken JSON, a load gives null again.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveFileTests
{
    [Fact]
    public void FileDataHandlerWritesAndReadsBackTheSavedValues()
    {
        // A new GUID makes the folder unused, so the first Load finds no file.
        string folder = Path.Combine(Path.GetTempPath(), "save-test-" + System.Guid.NewGuid());
        FileDataHandler handler = new FileDataHandler(folder, "savegame.json");
        Assert.Null(handler.Load());

        GameData data = new GameData();
        data.settingsOverview.selectedLanguage = "English (en)";
        data.settingsOverview.dialogTimerTurnedOn = false;
        data.settingsOverview.musicVolume = 0.4f;
        data.playedfamilyScenarios.Add("family-1");
        handler.Save(data);

        GameData loaded = handler.Load();
        Assert.Equal("English (en)", loaded.settingsOverview.selectedLanguage);
        Assert.False(loaded.settingsOverview.dialogTimerTurnedOn);
        Assert.Equal(0.4f, loaded.settingsOverview.musicVolume);
        Assert.Equal(new[] { "family-1" }, loaded.playedfamilyScenarios);
        Assert.Empty(loaded.playedDiversityScenarios);

        File.WriteAllText(Path.Combine(folder, "savegame.json"), "{ not json");
        Assert.Null(handler.Load());
    }
}
