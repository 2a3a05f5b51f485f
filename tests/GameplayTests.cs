/*
 * Drives the game through a GameDriver that takes input commands such as "enter", "click X",
 * "hover X" and "wait N", and returns the rendered screen as text. Tests then assert on that text,
 * on the name of the selected control, and on scene objects reached through game.Scene. The
 * numbered jobs replay player journeys that begin at the main menu. The rule tests after them call
 * scene components such as Bools, Scenarios, Responses and Log directly and check one behaviour
 * each. Two helpers shorten common paths: PlayToOutro carries a started scenario through one
 * answer to the outro, and StartDialog starts a dialog asset outside the menu flow.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 2 to 10 (menus, scenario selection, random and by-subject scenarios, dialog, dialog timer,
/// outro, replay, pause) through the host's scene, then the rules they rest on.
/// </summary>
public class GameplayTests
{
    /// <summary>
    /// From the start of a scenario: on to its answers, picks this one, then on through the
    /// feedback to the outro's answers.
    /// </summary>
    static void PlayToOutro(GameDriver game, string answer)
    {
        // The first pass stops at the scenario's answers. After the click, the second pass carries
        // on through the rest of the dialog and the feedback until the outro offers its answers.
        game.ConfirmUntilAnswers(80);
        game.Do("click " + answer);
        game.ConfirmUntilAnswers(80);
        // The screen after a further 0.1 seconds must show the outro's question, so any test using
        // this helper fails if the feedback ends somewhere else.
        Assert.Contains("Möchten Sie weitermachen?", game.Do("wait 0.1"));
    }

    /// <summary>
    /// Starts one dialog from the data in the video call's portrait, as the game's public call does.
    /// </summary>
    static void StartDialog(GameDriver game, string dialog)
    {
        // The portrait is set before StartDialog is called. The asset is loaded by name from
        // Resources/Dialogs as a raw TextAsset, and a name with no matching asset gives null.
        game.Scene.Dialog.SetPortraitImage(game.Scene.CallPortrait);
        game.Scene.Dialog.StartDialog(Resources.Load<TextAsset>("Dialogs/" + dialog));
    }

    // Job 2
    [Fact]
    public void ArrowsEnterEscapeAndTheMouseMoveThroughTheMenus()
    {
        // Up from the first selection reaches Quit, and two Downs from Quit reach Info, so Start
        // sits between Quit and Info in the navigation order across the wrap.
        GameDriver game = new GameDriver();
        game.Do("up");
        Assert.Equal("Quit", game.Selected);
        game.Do("down", "down", "esc");
        // The main menu has no escape handler: Escape changes nothing.
        Assert.Equal("Info", game.Selected);
        // Hovering with the mouse moves the same selection that the arrow keys move.
        game.Do("hover Settings");
        Assert.Equal("Settings", game.Selected);

        // Clicking Info opens the info screen, and the hover then selects its Information tab.
        game.Do("click Info", "hover InformationTab");
        Assert.Equal("InformationTab", game.Selected);
        // Left reaches the neighbouring tab, and three Downs walk the scenario entries down to the
        // last one, InfoHandicap.
        game.Do("left", "down", "down", "down");
        Assert.Equal("InfoHandicap", game.Selected);
        // The list snapped to the last entry: scrolled to its end (700 high in a 500 view).
        Assert.Equal(198f, GameScene.FindActive("InfoContent").transform.localPosition.y, 1);
        // In a fresh game the entry is locked, so Enter changes nothing, and Escape then leaves
        // the info screen with Start selected.
        game.Do("enter", "esc");
        Assert.Equal("Start", game.Selected);
        // No exception may have been logged at any point along the journey.
        Assert.Equal(0, Debug.exceptionCount);
    }

    // Job 3
    [Fact]
    public void StartOpensTheModeScreenWhichBackAndEscapeLeave()
    {
        GameDriver game = new GameDriver();
        // Enter on Start opens the mode screen, which lists the Random entry first.
        string screen = game.Do("enter");
        Assert.Contains("[Random] Zufälliges Szenario", screen);
        Assert.DoesNotContain("[Replay]", screen);
        // Nothing played yet: Replay is hidden and skipped.
        game.Do("down", "down");
        // The mode screen order is Random, the subject entry and then Back.
        Assert.Equal("Back (mode)", game.Selected);
        // Back returns to the main menu with Start selected, and the mode screen's entries are
        // gone from the screen text.
        screen = game.Do("enter");
        Assert.Equal("Start", game.Selected);
        Assert.DoesNotContain("[Random]", screen);
        // Opening the mode screen again and pressing Escape leaves it the same way Back does.
        screen = game.Do("enter", "esc");
        Assert.Equal("Start", game.Selected);
        Assert.DoesNotContain("[Random]", screen);
    }

    // Job 4
    [Fact]
    public void RandomScenarioRunsFromTheCallThroughTheClassroomAndIsRecorded()
    {
        GameDriver game = new GameDriver();
        // Two Enters start a random scenario. Half a second in, the screen text shows the white
        // screen with an alpha value.
        string screen = game.Do("enter", "enter", "wait 0.5");
        Assert.Contains("White screen: alpha", screen);
        // Four seconds after the start, one confirm leaves the call's first line shown whole, with
        // the lecturer portrait and both call tracks playing.
        screen = game.Do("wait 3.5", "space");
        Assert.Contains("Portrait: Art/Characters/lecturer-smiling", screen);
        Assert.Contains("Line: Hallo und herzlich willkommen! Können Sie mich gut hören?", screen);
        Assert.Contains("Playing: Video call music, Video call ambience", screen);

        // The call is confirmed through until the classroom's answers appear. The short wait
        // returns the screen with the classroom background, the character, the answers and the
        // scenario music.
        game.ConfirmUntilAnswers(80);
        screen = game.Do("wait 0.1");
        Assert.Contains("Background: Art/Backgrounds/seminar_room", screen);
        Assert.Contains("Character: Art/Characters/student-worried", screen);
        Assert.Contains("[Answer1] Bestimmt war das nur neugierig gemeint.", screen);
        Assert.Contains("Playing: Scenario music, Scenario ambience", screen);
        // The scenario counts as played only once it ends, so progress is still zero while its
        // answers are waiting.
        Assert.Equal(0f, game.Scene.ProgressSlider.value);

        // Down then Enter picks the second answer. The rest of the main dialog and the feedback
        // then run until the outro question, back in the call with its music.
        game.Do("down", "enter");
        game.ConfirmUntilAnswers(80);
        screen = game.Do("wait 0.1");
        Assert.Contains("Line: Möchten Sie weitermachen?", screen);
        Assert.Contains("Playing: Video call music, Video call ambience", screen);
        // One played scenario out of twelve gives a progress of 1/12.
        Assert.Equal(1f / 12, game.Scene.ProgressSlider.value, 4);
        // The true argument also finds the button on the hidden replay panel. Exactly one button
        // must exist, and it must point at Diversity, the first unplayed scenario that a fresh
        // random pick takes.
        ReplayScenarioButton replay = Assert.Single(game.Scene.ReplayPanel.GetComponentsInChildren<ReplayScenarioButton>(true));
        Assert.Equal(ScenarioType.Diversity, replay.correspondingScenario.scenarioType);
    }

    // Job 5
    [Fact]
    public void SubjectButtonsPlayAScenarioOfTheirType()
    {
        GameDriver game = new GameDriver();
        // Enter, Down, Enter goes from the main menu through the mode screen's subject entry into
        // the subject list, where Diversity is selected first.
        game.Do("enter", "down", "enter");
        Assert.Equal("Diversity", game.Selected);
        // Escape from the subject list returns to the mode screen with Random selected.
        game.Do("esc");
        Assert.Equal("Random", game.Selected);
        // After going back in, two Ups from Diversity reach Handicap across the wrap.
        game.Do("down", "enter", "up", "up");
        Assert.Equal("Handicap", game.Selected);

        game.Do("enter");
        game.ConfirmUntilAnswers(80);
        string screen = game.Do("wait 0.1");
        // The first answer's text belongs to the Handicap scenario, which shows that the button
        // played a scenario of its own type.
        Assert.Contains("[Answer1] Das wäre den anderen gegenüber unfair.", screen);
    }

    // Job 6
    [Fact]
    public void DialogRevealsALineOnConfirmThenGoesOnAndTakesAnswersByMouse()
    {
        GameDriver game = new GameDriver();
        // At 3.2 seconds the speaker's name already shows with its colour tag, while the end of
        // the line is still unrevealed.
        string screen = game.Do("enter", "enter", "wait 3.2");
        Assert.Contains("Speaker: <color=#DB8D1A>Prof. Berger", screen);
        Assert.DoesNotContain("gut hören?", screen);
        // A click while the line still reveals only shows it whole.
        screen = game.Do("click");
        Assert.Contains("Line: Hallo und herzlich willkommen! Können Sie mich gut hören?", screen);
        // A confirm on a whole line moves on: the line leaves the dialog box and becomes the
        // newest log entry, LogText3.
        screen = game.Do("space");
        Assert.DoesNotContain("Line: Hallo", screen);
        Assert.Contains("LogText3: <color=#DB8D1A>Hallo und herzlich willkommen!", screen);
        // The last line of a dialog is logged once it ends.
        for (int i = 0; i < 10 && !screen.Contains("Line: Heute"); i++)
        {
            // Confirms are repeated until the line starting with Heute appears, at most ten times.
            // If the line never appears the loop ends and the next assertion fails.
            screen = game.Do("space");
        }
        Assert.Contains("LogText3: <color=#DB8D1A>Vor jeder Situation", screen);

        game.ConfirmUntilAnswers(80);
        screen = game.Do("wait 0.1");
        // The classroom's answers come with a content warning shown next to them.
        Assert.Contains("Disclaimer: Inhaltshinweis", screen);
        // Clicking the third answer and confirming removes the answers and the warning together
        // and shows the reply line.
        screen = game.Do("click Answer3", "space");
        Assert.Contains("Line: Danke. Es hilft mir sehr, dass Sie das ernst nehmen.", screen);
        Assert.DoesNotContain("[Answer", screen);
        Assert.DoesNotContain("Disclaimer:", screen);
        // A click with the pointer on the pause button does not go on.
        screen = game.Do("hover PauseButton", "click");
        Assert.Contains("Line: Danke. Es hilft mir sehr, dass Sie das ernst nehmen.", screen);
    }

    // Job 7
    [Fact]
    public void TimerPicksTheSelectedAnswerWhenTimeRunsOut()
    {
        GameDriver game = new GameDriver();
        game.Do("enter", "enter");
        game.ConfirmUntilAnswers(80);
        // Two Downs select the third answer. After 30 seconds the timer fill reads 0.4, so the
        // timer has not yet run out.
        string screen = game.Do("down", "down", "wait 30");
        Assert.Contains("TimerFill: Art/UI/timer_fill (fill 0.4", screen);
        // When the next 30 seconds run the timer out, the selected third answer is taken. It gives
        // the same reply as clicking Answer3 in job 6, and the timer fill is gone from the screen.
        screen = game.Do("wait 30", "space");
        Assert.Contains("Line: Danke. Es hilft mir sehr, dass Sie das ernst nehmen.", screen);
        Assert.DoesNotContain("TimerFill", screen);
    }

    // Job 8 (and job 3's Escape outside the main menu)
    [Fact]
    public void OutroLeadsToTheSelectionOrBackToTheMainMenu()
    {
        GameDriver game = new GameDriver();
        game.Do("enter", "enter");
        PlayToOutro(game, "Answer2");
        // Enter takes the outro's first answer, and two confirms reach the mode screen inside the
        // call with Random selected and Replay now shown.
        string screen = game.Do("enter", "space", "space");
        Assert.Equal("Random", game.Selected);
        Assert.Contains("[Replay] Wiederholen", screen);
        // Escape leaves the selection shown in the call with the full fade.
        screen = game.Do("esc", "wait 4");
        // After the four-second fade the main menu is back with its music, and none of the call's
        // tracks are playing.
        Assert.Equal("Start", game.Selected);
        Assert.Contains("Playing: Main menu music", screen);
        Assert.DoesNotContain("Video call", screen);

        game.Do("enter", "enter");
        PlayToOutro(game, "Answer1");
        // Down, Enter takes the outro's second answer, which leads straight to the main menu
        // instead of the selection.
        screen = game.Do("down", "enter", "space", "space", "wait 4");
        Assert.Equal("Start", game.Selected);
        Assert.DoesNotContain("[Random]", screen);
        Assert.DoesNotContain("Video call", screen);
        // The second random pick took a different, unplayed scenario, so each run added one and
        // progress reaches 2/12.
        Assert.Equal(2f / 12, game.Scene.ProgressSlider.value, 4);
    }

    // Job 9
    [Fact]
    public void ReplayListIsWalkedByKeysAndReplaysAPlayedScenarioInTheSameCall()
    {
        GameDriver game = new GameDriver();
        game.Do("enter", "enter");
        PlayToOutro(game, "Answer2");
        // Enter and two confirms reach the mode screen. Two Downs now land on the shown Replay
        // entry, where in job 3 they skipped it, and Enter opens the replay list.
        game.Do("enter", "space", "space", "down", "down", "enter");
        Assert.Equal("Replay Diversity", game.Selected);
        // The button was added while the list was hidden; it is linked all the same.
        game.Do("down");
        // The replay list holds the played scenario's button and then its Back entry.
        Assert.Equal("Back (replay)", game.Selected);
        game.Do("up");
        Assert.Equal("Replay Diversity", game.Selected);

        // Straight to the intro: the opening call plays once a run.
        string screen = game.Do("enter", "wait 0.2", "space");
        Assert.Contains("Line: Heute geht es um <color=#DB8D1A>Vielfalt</color> im Seminarraum.", screen);
    }

    // Job 10
    [Fact]
    public void PauseStopsTimeKeepsTheAwaitedAnswerAndLeavesForTheMainMenu()
    {
        GameDriver game = new GameDriver();
        // The wait covers the transition into the call.
        game.Do("enter", "enter", "wait 4");
        // In the classroom, opening and closing pause by the button keeps the line.
        const string classroomLine = "Line: Haben Sie kurz Zeit? In meiner Gruppe fragt mich eine Person immer wieder, woher ich <color=#2E86C1>wirklich</color> komme.";
        // Do with no commands returns the current screen. Confirms are repeated, at most 80 times,
        // until the classroom's opening line shows.
        for (int i = 0; i < 80 && !game.Do().Contains(classroomLine); i++)
        {
            game.Do("space");
        }
        // The pause button opens the pause menu with Resume selected, and a second click on it
        // closes the menu again.
        game.Do("click PauseButton");
        Assert.Equal("Resume", game.Selected);
        Assert.Contains(classroomLine, game.Do("click PauseButton"));

        game.ConfirmUntilAnswers(80);
        // Down moves the selection among the answers before Escape opens pause. The pause menu
        // includes an entry for the main menu.
        string screen = game.Do("down", "esc");
        Assert.Equal("Resume", game.Selected);
        Assert.Contains("[MainMenu] Hauptmenü", screen);
        // The timer's fill is read now, so the checks below can prove that it did not move while
        // the game was paused.
        float fill = game.Scene.TimerFill.fillAmount;

        // Settings from pause and back; the answers wait meanwhile.
        game.Do("space", "wait 2", "down", "enter");
        Assert.Equal("Language", game.Selected);
        game.Do("esc");
        Assert.Equal("Resume", game.Selected);
        // An unchanged fill shows that the dialog timer did not advance during the paused seconds.
        Assert.Equal(fill, game.Scene.TimerFill.fillAmount);
        // Escape from pause returns to the answers with Answer2 still selected, the Down made
        // before pausing, and with time running at normal speed again.
        game.Do("esc");
        Assert.Equal("Answer2", game.Selected);
        Assert.Equal(1f, Time.timeScale);

        // The classroom's music fades out with the call's, from the press on.
        screen = game.Do("click PauseButton", "down", "down", "enter", "wait 2.3");
        // The newline after the track name makes the match exact, so no other track may be listed
        // after it. Carriage returns are removed first so line endings do not matter.
        Assert.Contains("Playing: Main menu music\n", screen.Replace("\r", ""));
        // The rest of the four seconds lets the transition land on the main menu.
        game.Do("wait 1.7");
        Assert.Equal("Start", game.Selected);
        // The left answers' timer does not run out under the menu.
        game.Do("wait 61");
        // Even after 61 seconds, more than the timer took to run out in job 7, the main menu is
        // still shown.
        Assert.Equal("Start", game.Selected);
        Assert.Equal(0, Debug.exceptionCount);
    }

    // Rules

    [Theory]
    [InlineData(true, "Line: Sie haben zugehört")]
    [InlineData(false, "Line: Fragen nach der Herkunft")]
    public void FeedbackTakesTheFirstListedNodeWhoseConditionsHold(bool respectful, string expected)
    {
        GameDriver game = new GameDriver();
        // Only this bool differs between the two cases, and it decides whose conditions hold, so
        // each case reaches its own feedback line after three confirms.
        game.Scene.Bools.SetBoolValue("diversity-answered-respectfully", respectful);
        StartDialog(game, "diversity_feedback");
        string screen = game.Do("space", "space", "space");
        Assert.Contains(expected, screen);
    }

    /// <summary>
    /// Node 2 of diversity_main has one answer that is shown only when diversity-student-shared is
    /// set, which is why the count is two without the bool and three with it.
    /// </summary>
    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 3)]
    public void AnswersShowOnlyWhenTheirConditionsHold(bool shared, int shown)
    {
        GameDriver game = new GameDriver();
        DialogData dialog = game.Scene.DialogAssets.LoadDialogAsset(Resources.Load<TextAsset>("Dialogs/diversity_main"));
        game.Scene.Bools.SetBoolValue("diversity-student-shared", shared);
        // The answers are shown straight from the parsed node, with the dialog name and the node
        // id passed as strings.
        game.Scene.Responses.ShowResponse(dialog.dialogNodeDictionary[2].responses, "diversity_main", "2");
        game.Do("wait 0.1");
        // Only active buttons are counted, so hidden buttons are left out. Answer1 is selected in
        // both cases.
        Assert.Equal(shown, game.Scene.ResponseButtons.FindAll(b => b.gameObject.activeSelf).Count);
        Assert.Equal("Answer1", game.Selected);
    }

    [Fact]
    public void ANodeSetsItsBoolsOnceItsLineIsShown()
    {
        // In diversity_main the bool is still false after two confirms and is set by the third,
        // the one that shows the node's line.
        GameDriver game = new GameDriver();
        StartDialog(game, "diversity_main");
        game.Do("space", "space");
        Assert.False(game.Scene.Bools.GetBoolValue("diversity-student-shared"));
        game.Do("space");
        Assert.True(game.Scene.Bools.GetBoolValue("diversity-student-shared"));
    }

    [Fact]
    public void StartingAScenarioResetsTheBools()
    {
        GameDriver game = new GameDriver();
        // A menu flag and a scenario result are both set beforehand, so the reset is checked on
        // two kinds of bool.
        game.Scene.Bools.SetBoolValue("return-to-main-menu", true);
        game.Scene.Bools.SetBoolValue("family-answered-respectfully", true);
        // This starts a picked scenario without going through the menus, and both bools read false
        // a tenth of a second later.
        game.Scene.Scenarios.PickAndStartScenario();
        game.Do("wait 0.1");
        Assert.False(game.Scene.Bools.GetBoolValue("return-to-main-menu"));
        Assert.False(game.Scene.Bools.GetBoolValue("family-answered-respectfully"));
    }

    [Fact]
    public void PicksTakeTheFirstUnplayedThenTheLeastPlayed()
    {
        GameDriver game = new GameDriver();
        ScenarioManager scenarios = game.Scene.Scenarios;
        // In a fresh game nothing has been played, so the random pick is Diversity. Once Diversity
        // is marked played, the pick becomes Family.
        Assert.Equal(ScenarioType.Diversity, scenarios.PickARandomScenario().correspondingScenario.scenarioType);
        // PickScenarioOfType only chooses a scenario; the separate Add call is what marks it as
        // played.
        scenarios.AddScenarioToListOfPlayedScenarios(scenarios.PickScenarioOfType(ScenarioType.Diversity));
        Assert.Equal(ScenarioType.Family, scenarios.PickARandomScenario().correspondingScenario.scenarioType);
        Assert.Equal(ScenarioType.Handicap, scenarios.PickScenarioOfType(ScenarioType.Handicap).correspondingScenario.scenarioType);
        // A type with none unplayed gives its least played one.
        Assert.Equal(ScenarioType.Diversity, scenarios.PickScenarioOfType(ScenarioType.Diversity).correspondingScenario.scenarioType);

        // Diversity now twice, the others once.
        scenarios.UnlockAllScenarios();
        // The picked types are collected over thirty random picks. The set must equal exactly the
        // two types played less often, so Diversity must never come up and each of the other two
        // must come up at least once.
        HashSet<ScenarioType> picked = new HashSet<ScenarioType>();
        for (int i = 0; i < 30; i++)
        {
            picked.Add(scenarios.PickARandomScenario().correspondingScenario.scenarioType);
        }
        Assert.Equal(new HashSet<ScenarioType> { ScenarioType.Family, ScenarioType.Handicap }, picked);
    }

    [Fact]
    public void ProgressCountsEachPlayedScenarioOnceInTwelfths()
    {
        GameDriver game = new GameDriver();
        ScenarioManager scenarios = game.Scene.Scenarios;
        Assert.Equal(0f, game.Scene.ProgressSlider.value);
        // The same scenario is added twice, but it raises progress only once, to 1/12.
        scenarios.AddScenarioToListOfPlayedScenarios(scenarios.scenarioList[1]);
        scenarios.AddScenarioToListOfPlayedScenarios(scenarios.scenarioList[1]);
        Assert.Equal(1f / 12, game.Scene.ProgressSlider.value, 4);
        scenarios.UnlockAllScenarios();
        // Unlocking brings the count of played scenarios to three, and 3/12 = 0.25.
        Assert.Equal(0.25f, game.Scene.ProgressSlider.value, 4);
    }

    [Fact]
    public void ArrowsSkipOneInactiveNeighbourButNotTwo()
    {
        GameDriver game = new GameDriver();
        // With both Info and Settings hidden, Down from Start finds no reachable entry and the
        // selection stays on Start.
        game.Scene.GetButton("Info").gameObject.SetActive(false);
        game.Scene.GetButton("Settings").gameObject.SetActive(false);
        game.Do("down");
        Assert.Equal("Start", game.Selected);
        // With Settings shown again, Down skips the one hidden entry, Info, and lands on Settings.
        game.Scene.GetButton("Settings").gameObject.SetActive(true);
        game.Do("down");
        Assert.Equal("Settings", game.Selected);
    }

    [Fact]
    public void OptionButtonsWrapAroundAtBothEnds()
    {
        GameDriver game = new GameDriver();
        // Two Downs and Enter open settings, and Down selects the resolution. Left from the first
        // option wraps to the last option, 1280x720, and Right wraps back to 1920x1080.
        game.Do("down", "down", "enter", "down", "left");
        Assert.Equal("1280x720", game.Scene.ResolutionText.text);
        game.Do("right");
        Assert.Equal("1920x1080", game.Scene.ResolutionText.text);
    }

    [Fact]
    public void LogShowsTheThreeNewestLinesOldestFirst()
    {
        GameDriver game = new GameDriver();
        LogManager log = game.Scene.Log;
        log.AddNewLogEntry("111111", "one");
        // Log slots fill from the end: the first entry goes into the last slot, and the two
        // earlier slots stay empty.
        Assert.Equal(new[] { "", "", "<color=#111111>one" }, game.Scene.LogTexts.ConvertAll(t => t.text));
        log.AddNewLogEntry("222222", "two");
        log.AddNewLogEntry("333333", "three");
        log.AddNewLogEntry("444444", "four");
        // A fourth entry pushes the oldest one, "one", out of the three slots.
        Assert.Equal(new[] { "<color=#222222>two", "<color=#333333>three", "<color=#444444>four" }, game.Scene.LogTexts.ConvertAll(t => t.text));
        log.ResetLog();
        // ResetLog empties all three slots.
        Assert.Equal(new[] { "", "", "" }, game.Scene.LogTexts.ConvertAll(t => t.text));
    }

    [Fact]
    public void ALineRevealedByWaitingGoesOnWithOneConfirm()
    {
        GameDriver game = new GameDriver();
        StartDialog(game, "start_call");
        // Four seconds reveal the whole first line. A single confirm then moves the line into the
        // log, unlike job 6, where the first click only finished the reveal.
        game.Do("wait 4");
        string screen = game.Do("space");
        Assert.DoesNotContain("Line: Hallo", screen);
        Assert.Contains("LogText3: <color=#DB8D1A>Hallo und herzlich willkommen!", screen);
    }

    [Fact]
    public void WithHighlightsOffTheColourTagsAreStripped()
    {
        GameDriver game = new GameDriver();
        // The setting is changed on the singleton directly, before the dialog starts.
        SettingsManager.instance.settingsOverview.showTextHighlights = false;
        StartDialog(game, "diversity_intro");
        // The colour tags are gone from both the speaker's name and the line.
        string screen = game.Do("space");
        Assert.Contains("Speaker: Prof. Berger", screen);
        Assert.Contains("Line: Heute geht es um Vielfalt im Seminarraum.", screen);
    }
}
