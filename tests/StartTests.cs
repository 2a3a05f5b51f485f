/*
 * Checks that a new driver, after the command "wait 0.1", shows Start selected, the main menu
 * music playing and no logged exceptions.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuWithItsMusic()
    {
        GameDriver game = new GameDriver();
        string screen = game.Do("wait 0.1");

        Assert.Contains("[Start] Starten", screen);
        Assert.Equal("Start", game.Selected);
        Assert.Contains("Playing: Main menu music", screen);
        Assert.Equal(0, UnityEngine.Debug.exceptionCount);
    }
}
