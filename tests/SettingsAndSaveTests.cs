/*
 * Drives settings, the info screen, saving, deleting progress, public calls, quitting and audio
 * through the same GameDriver as the gameplay tests. FolderWithSave writes a save from a changed
 * new GameData before the driver is built, so the game starts from it. ReadSave reads what the
 * game wrote back into the driver's DataPath, mostly after game.Quit(). Mixer reads a named mixer
 * parameter in decibels. Volume checks compare against 20·log10 of a linear slider value, which is
 * that level in decibels.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 11 to 17 (settings, info screen, save and load, delete progress, public calls, quit and
/// website, audio) through the host's scene, then the rules they rest on.
/// </summary>
public class SettingsAndSaveTests
{
    /// <summary>
    /// This is the name the helpers read and write. The tests rely on the game using this same file
    /// inside its data folder.
    /// </summary>
    const string SaveFile = "savegame.json";

    /// <summary>
    /// A fresh data folder holding a save file written from a new game changed by the caller.
    /// </summary>
    static string FolderWithSave(Action<GameData> change)
    {
        // A new GUID keeps each folder unique, so no save from an earlier run is found.
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        GameData data = new GameData();
        change(data);
        new FileDataHandler(folder, SaveFile).Save(data);
        return folder;
    }

    static GameData ReadSave(GameDriver game)
    {
        // As SaveFileTests shows, Load gives null when the file is missing or is not valid JSON.
        return new FileDataHandler(game.DataPath, SaveFile).Load();
    }

    static float Mixer(GameDriver game, string parameter)
    {
        float value;
        // GetFloat returns false for an unknown parameter name, and the assertion turns that into
        // a test failure.
        Assert.True(game.Scene.Mixer.GetFloat(parameter, out value));
        return value;
    }

    // Job 11
    [Fact]
    public void SettingsFromPauseChangeLanguageResolutionToggleAndVolumeThenBackReturnsToPause()
    {
        // Text highlights off: the line and speaker shown in the new language stay without tags.
        GameDriver game = new GameDriver(FolderWithSave(data => data.settingsOverview.showTextHighlights = false));
        // Two Enters start a scenario, and the confirms walk the call up to the intro line that is
        // read after the language change.
        game.Do("enter", "enter", "wait 4", "space", "space", "space", "space", "space", "space", "space");
        // Escape pauses, Down and Enter open settings, and Right switches from the German flag to
        // the English one. The dialog line, the speaker and the pause entries then show in English
        // at once.
        string screen = game.Do("esc", "down", "enter", "right");
        Assert.Contains("[Language] Art/UI/flag_en", screen);
        Assert.Contains("Line: Today's topic is diversity in the classroom.", screen);
        Assert.Contains("Speaker: Prof. Berger", screen);
        Assert.Contains("[Resume] Resume", screen);

        // Down, Right moves the resolution one option on from 1920x1080, which sets the screen
        // width to 1600.
        game.Do("down", "right");
        Assert.Equal(1600, Screen.currentResolution.width);
        // Down, Enter toggles text scroll from on to off.
        Assert.Contains("[TextScroll] off", game.Do("down", "enter"));

        // Down to the music volume; held Right at the top stays at 1, held Left lowers it
        screen = game.Do("down", "down", "down", "down", "down", "hold right 1");
        Assert.Equal("MusicVolume", game.Selected);
        Assert.Contains("[MusicVolume] 1.00", screen);
        // A slider value of 1 maps to 0 dB in the mixer.
        Assert.Equal(0f, Mixer(game, "playervol_music"), 2);
        // Holding Left for five seconds lowers the slider to 0.50, and the mixer follows at
        // 20·log10 of the value.
        Assert.Contains("[MusicVolume] 0.50", game.Do("hold left 5"));
        Assert.Equal(20 * Math.Log10(game.Scene.MusicSlider.value), Mixer(game, "playervol_music"), 2);

        // Escape from settings returns to the pause menu, not to the main menu.
        game.Do("esc");
        Assert.Equal("Resume", game.Selected);
        Assert.Equal(0, UnityEngine.Debug.exceptionCount);
    }

    // Job 12
    [Fact]
    public void InfoScreenShowsThePlayedScenarioItsReplayAndTheInformationTab()
    {
        // The save marks one diversity scenario as played, so on the info screen only Diversity is
        // unlocked.
        GameDriver game = new GameDriver(FolderWithSave(data => data.playedDiversityScenarios.Add("diversity-01")));
        string screen = game.Do("down", "enter");
        // The unlocked icon name ends the line, so the newline rules out a _locked suffix, which
        // Family keeps.
        Assert.Contains("[InfoDiversity] Art/Icons/diversity\n", screen.Replace("\r", ""));
        Assert.Contains("[InfoFamily] Art/Icons/family_locked", screen);

        // Moving Down onto the unlocked entry shows its replay text.
        Assert.Contains("[InfoDiversity] Wiederholen", game.Do("down"));
        // Submitting a locked one does nothing
        screen = game.Do("down", "enter", "wait 1");
        Assert.Equal("InfoFamily", game.Selected);
        Assert.DoesNotContain("White screen", screen);

        // Two Ups reach the tab row, Right selects the Information tab, and Enter shows its text.
        Assert.Contains("InfoText: ", game.Do("up", "up", "right", "enter"));
        // Up from the information page's back reaches its tab, not a hidden entry.
        game.Do("down", "up");
        Assert.Equal("InformationTab", game.Selected);
        // Selecting a tab shows its panel: Down from it reaches a shown entry.
        Assert.Contains("[InfoDiversity] Wiederholen", game.Do("left", "down"));
        // Up, Right, Enter and Escape leave the info screen from the Information tab, with Start
        // selected.
        game.Do("up", "right", "enter", "esc");
        Assert.Equal("Start", game.Selected);
        // Reopened on the Scenarios tab, the scenario panel shows.
        Assert.DoesNotContain("InfoText: ", game.Do("down", "enter"));
    }

    // Job 13
    [Fact]
    public void SaveAndLoadAcrossTwoRunsRestoresSettingsAndThePlayedScenario()
    {
        GameDriver game = new GameDriver();
        // This opens settings and switches to English. Three Downs then reach the dialog timer,
        // and Enter turns it off.
        game.Do("down", "down", "enter", "right", "down", "down", "down", "enter");
        // Three more Downs reach master volume, holding Left for three seconds lowers it to 0.70,
        // and Escape returns to the main menu.
        game.Do("down", "down", "down", "hold left 3", "esc");
        Assert.Equal("Start", game.Selected);

        game.Do("enter", "enter", "wait 4");
        game.ConfirmUntilAnswers();
        // In English the outro's answer includes "go back to the menu". At most twelve rounds of
        // Enter and confirming are allowed to get there.
        for (int i = 0; i < 12 && !game.Do().Contains("go back to the menu"); i++)
        {
            game.Do("enter");
            game.ConfirmUntilAnswers();
        }
        // The outro's second answer returns to the main menu, and Quit then writes the save.
        game.Do("click Answer2", "wait 1");
        game.Quit();
        Assert.Equal(new[] { "diversity-01" }, ReadSave(game).playedDiversityScenarios);

        // A second driver on the same folder starts from that save.
        GameDriver next = new GameDriver(game.DataPath);
        string screen = next.Do("down", "down", "enter");
        Assert.Contains("[Start] Start", screen);
        Assert.Contains("[DialogTimer] off", screen);
        Assert.Contains("[MasterVolume] 0.70", screen);
        // 20·log10(0.7) is about -3.1 dB, and it is compared to one decimal place.
        Assert.Equal(20 * Math.Log10(0.7), Mixer(next, "playervol_master"), 1);

        screen = next.Do("esc", "down", "enter");
        Assert.Contains("[InfoDiversity] Art/Icons/diversity\n", screen.Replace("\r", ""));
        screen = next.Do("esc", "enter", "down", "down", "enter");
        // One played scenario out of twelve shows as 0.08 on the progress bar, and its replay
        // button is present again.
        Assert.Contains("ProgressBar: 0.08", screen);
        Assert.Contains("[Replay Diversity]", screen);
        Assert.Equal(0, UnityEngine.Debug.exceptionCount);
    }

    // Job 14
    [Fact]
    public void DeleteProgressClearsThePlayedScenariosAndKeepsTheSettings()
    {
        GameDriver game = new GameDriver(FolderWithSave(data =>
        {
            data.playedfamilyScenarios.Add("family-01");
            data.settingsOverview.selectedLanguage = "English (en)";
            data.settingsOverview.textScrollTurnedOn = false;
        }));
        // Two Ups from the first settings entry wrap round to Delete progress.
        game.Do("down", "down", "enter", "up", "up");
        Assert.Equal("DeleteProgress", game.Selected);
        game.Do("enter");

        // The save is read straight after the delete without quitting, so the delete itself has
        // already written the file.
        GameData saved = ReadSave(game);
        Assert.Empty(saved.playedfamilyScenarios);
        Assert.Equal("English (en)", saved.settingsOverview.selectedLanguage);
        Assert.False(saved.settingsOverview.textScrollTurnedOn);

        // Escape to the main menu and Enter on Start shows the mode screen with empty progress and
        // no Replay entry.
        string screen = game.Do("esc", "enter");
        Assert.Contains("ProgressBar: 0.00", screen);
        Assert.DoesNotContain("[Replay]", screen);
        Assert.Contains("[InfoFamily] Art/Icons/family_locked", game.Do("esc", "down", "enter"));
        // On the info screen, Family shows no replay text after the delete.
        Assert.DoesNotContain("Replay", game.Do("down", "down"));
    }

    // Job 15
    [Fact]
    public void PublicCallsUnlockStartDialogsListNpcsAndNumberNodes()
    {
        GameDriver game = new GameDriver();
        ScenarioManager scenarios = game.Scene.Scenarios;
        // Unlocking gives 3/12 and changes the Handicap icon to its unlocked form.
        scenarios.UnlockAllScenarios();
        Assert.Equal(3f / 12f, game.Scene.ProgressSlider.value, 3);
        Assert.Contains("[InfoHandicap] Art/Icons/handicap\n", game.Do("down", "enter").Replace("\r", ""));

        ScenarioSO family = game.Scene.ScenarioAssets.First(s => s.scenarioType == ScenarioType.Family);
        game.Do("esc");
        // The classroom state and the character portrait are set before the scenario is started by
        // hand.
        GameManager.instance.SwitchState(GameState.Classroom);
        game.Scene.Dialog.SetPortraitImage(game.Scene.ClassroomCharacter);
        scenarios.StartInteractiveScenarioPart(family);
        // A second dialog while one runs is not started
        game.Scene.Dialog.StartDialog(family.introductionDialog);
        string screen = game.Do("wait 3");
        Assert.Contains("Background: " + family.backgroundSprite.name, screen);
        Assert.Contains("Line: Könnte ich", screen);
        // A force-finished dialog leaves the next one to itself.
        game.Scene.Dialog.ForceFinishDialog();
        // After ForceFinishDialog, the same introduction starts again and runs to its later line.
        game.Scene.Dialog.StartDialog(family.introductionDialog);
        screen = game.Do("wait 3", "space", "wait 3");
        Assert.Contains("Line: Eine studierende Person möchte mit Ihnen", screen);

        // GetListOfAllNPCs is expected to return two entries.
        Assert.Equal(2, game.Scene.DialogAssets.GetListOfAllNPCs().Count);

        DialogData dialog = game.Scene.DialogAssets.LoadDialogAsset(family.mainDialog);
        int highest = dialog.dialogNodes.Max(n => n.id);
        // highestNodeId is cleared first, so AdjustHighestNodeId must recompute it from the ids of
        // the nodes.
        dialog.highestNodeId = 0;
        dialog.AdjustHighestNodeId();
        Assert.Equal(highest, dialog.highestNodeId);
        DialogNodeData node = new DialogNodeData();
        node.InitialiseDialogNode(dialog.NewNodeId(), "student", "line", new System.Collections.Generic.List<int>(), 10, 20);
        DialogResponse response = new DialogResponse();
        // The node and the response draw from one counter: NewNodeId gives highest+1 and then
        // highest+2.
        response.InitialiseResponse(1, 2, dialog.NewNodeId());
        Assert.Equal(highest + 1, node.id);
        Assert.Equal(highest + 2, response.responseID);
        dialog.dialogNodes = dialog.dialogNodes.Append(node).ToArray();
        // CreateDictionary is run again after the append so that the new node can be looked up by
        // its id.
        dialog.CreateDictionary();
        Assert.Same(node, dialog.dialogNodeDictionary[highest + 1]);
        Assert.Equal(0, UnityEngine.Debug.exceptionCount);
    }

    // Job 16
    [Fact]
    public void WebsiteIsOpenedAndQuitFromPauseSaves()
    {
        GameDriver game = new GameDriver();
        // Two Ups from Start reach the website entry, and opening it prints the URL. Standard
        // output is captured around this and restored in finally even if a command throws.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            game.Do("up", "up", "enter");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Opening URL: https://", printed.ToString());

        // This switches the language to English in settings, then starts a scenario so the pause
        // menu can be reached.
        game.Do("up", "enter", "right", "esc", "enter", "enter", "wait 4");
        // Escape pauses, and three Downs reach the pause menu's quit entry.
        game.Do("esc", "down", "down", "down", "enter");
        Assert.True(Application.isQuitRequested);
        // Quitting from pause sets the quit request. The save is read after the driver's Quit and
        // holds the English choice.
        game.Quit();
        Assert.Equal("English (en)", ReadSave(game).settingsOverview.selectedLanguage);
    }

    // Job 17
    [Fact]
    public void MusicFollowsTheScreensUISoundsPlayAndVolumeManagerSetsAndFadesTheMixer()
    {
        GameDriver game = new GameDriver();
        // The true argument also finds sources on inactive children.
        AudioSource[] uiSounds = game.Scene.UISounds.GetComponentsInChildren<AudioSource>(true);
        // A selection change plays the select sound while the main menu music is playing.
        Assert.Contains("Playing: Main menu music\n", game.Do("down").Replace("\r", ""));
        Assert.True(uiSounds.First(s => s.name == "SelectSound").isPlaying);

        game.Do("up", "enter");
        Assert.True(uiSounds.First(s => s.name == "SubmitSound").isPlaying);
        // Starting a scenario switches to the call's music and ambience once the transition is
        // over.
        string screen = game.Do("enter", "wait 4");
        Assert.Contains("Playing: Video call music, Video call ambience\n", screen.Replace("\r", ""));
        game.Do("space", "space");
        Assert.True(uiSounds.First(s => s.name == "NextLineSound").isPlaying);

        VolumeManager volume = game.Scene.Volume;
        // A player music volume of 0.5 maps to 20·log10(0.5), about -6.02 dB.
        volume.SetPlayerMusicVolume(0.5f);
        Assert.Equal(20 * Math.Log10(0.5), Mixer(game, "playervol_music"), 2);
        // The tracks fade to 0.5 over one second. Halfway through, the level must lie between 0
        // and -6 dB, and afterwards it settles near -6.02 dB.
        volume.FadeMusicTracksTo(0.5f, 1);
        game.Do("wait 0.5");
        Assert.InRange(Mixer(game, "internalvol_musictracks"), -5.9f, -0.1f);
        game.Do("wait 1");
        Assert.InRange(Mixer(game, "internalvol_musictracks"), -6.3f, -6f);
        // A new fade stops the running one.
        volume.FadeMusicTracksTo(0.1f, 2);
        // The fade to 1 over half a second replaces the fade to 0.1, so the level ends at 0 dB.
        volume.FadeMusicTracksTo(1, 0.5f);
        game.Do("wait 2.5");
        Assert.Equal(0f, Mixer(game, "internalvol_musictracks"), 1);
    }

    // Rules

    [Fact]
    public void ACorruptSaveStartsANewGameAndNewGameKeepsTheSettings()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        // The save is cut off in the middle of an array, so it does not parse. The game starts
        // from new-game defaults: the German flag and the timer on.
        File.WriteAllText(Path.Combine(folder, SaveFile), "{ \"playedDiversityScenarios\": [");
        GameDriver game = new GameDriver(folder);
        string screen = game.Do("down", "down", "enter");
        Assert.Contains("[Language] Art/UI/flag_de", screen);
        Assert.Contains("[DialogTimer] on", screen);

        // A toggle lives in the settings object itself, which a new game keeps
        game.Do("down", "down", "down", "enter");
        // LoadNewGame clears the played data, but the toggled timer stays off.
        DataPersistenceManager.instance.LoadNewGame();
        Assert.Contains("[DialogTimer] off", game.Do("wait 0.1"));
        Assert.Equal(0, UnityEngine.Debug.exceptionCount);

        // The save written on quit keeps the timer off and lists no played diversity scenarios.
        game.Quit();
        GameData saved = ReadSave(game);
        Assert.False(saved.settingsOverview.dialogTimerTurnedOn);
        Assert.Empty(saved.playedDiversityScenarios);
    }

    [Fact]
    public void VolumeManagerScalesByTheMixersStartLevelsAndClampsTheEnds()
    {
        // The setup action sets the SFX parameter to -20 dB, which then acts as the ceiling for
        // the player's SFX volume.
        GameDriver game = new GameDriver(null, scene => scene.Mixer.SetFloat("playervol_sfx", -20));
        VolumeManager volume = game.Scene.Volume;

        // Ceiling 0.1 from -20 dB: half of it is 0.05
        volume.SetPlayerSFXVolume(0.5f);
        Assert.Equal(20 * Math.Log10(0.05), Mixer(game, "playervol_sfx"), 2);
        // The top of the slider gives back that starting level of -20 dB.
        volume.SetPlayerSFXVolume(1);
        Assert.Equal(-20f, Mixer(game, "playervol_sfx"), 2);

        // Ceiling 1 from 0 dB; the ends snap to 0 and -80 dB
        volume.SetPlayerMasterVolume(0.99995f);
        // 20·log10(0.99995) is about -0.0004 dB, and it snaps to exactly 0.
        Assert.Equal(0f, Mixer(game, "playervol_master"));
        volume.SetPlayerMasterVolume(0.00005f);
        // 20·log10(0.00005) is about -86 dB, which lies below the floor, so it is clamped to -80.
        Assert.Equal(-80f, Mixer(game, "playervol_master"));
    }

    [Fact]
    public void AudioPlayerStartsAPlayingAssetOnceAndDropsAFadedOutOne()
    {
        GameDriver game = new GameDriver();
        AudioPlayer player = game.Scene.AudioPlayer;
        // The main menu music is expected to be the only asset playing at the start.
        AudioAsset music = player.CurrentlyPlayingAssets.Single();
        AudioSource source = player.GetAudioSourceForCurrentlyPlayingAsset(music);

        // Playing an asset that is already playing reuses its source, so the parent still holds
        // exactly one child.
        player.PlayAndRegisterAudio(music);
        player.PlayAndFadeIn(music);
        Assert.Same(source, player.GetAudioSourceForCurrentlyPlayingAsset(music));
        Assert.Single(source.transform.parent.Cast<Transform>());

        // After the half-second fade the asset is unregistered and its audio object is removed.
        player.FadeOut(music.soundName, 0.5f);
        game.Do("wait 1");
        Assert.False(player.IsCurrentlyPlaying(music));
        Assert.False(player.CheckIfAudioObjectStillExists(music.soundName));

        // Fading the asset in again over one second starts near silence and reaches the asset's
        // own volume after 1.2 seconds.
        player.PlayAndFadeIn(music, 1);
        AudioSource again = player.GetAudioSourceForCurrentlyPlayingAsset(music);
        Assert.InRange(again.volume, 0f, 0.1f);
        game.Do("wait 1.2");
        Assert.Equal(music.volume, again.volume);
    }

    [Fact]
    public void AnUnknownSavedLanguageFallsBackToTheFirstWithItsFlag()
    {
        // A saved language that is not in the list falls back to the first one, German, with its
        // flag and its Start text.
        GameDriver game = new GameDriver(FolderWithSave(data => data.settingsOverview.selectedLanguage = "French (fr)"));
        string screen = game.Do("down", "down", "enter");
        Assert.Contains("[Language] Art/UI/flag_de", screen);
        Assert.Contains("[Start] Starten", screen);
        // Left goes from German to English and then back to German, so the language list cycles
        // through these two.
        Assert.Contains("[Language] Art/UI/flag_en", game.Do("left"));
        Assert.Contains("[Language] Art/UI/flag_de", game.Do("left"));
    }
}
