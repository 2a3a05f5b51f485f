using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene as host/ builds it, loaded and driven by the host's own commands.
/// </summary>
public class GameDriver
{
    public readonly GameScene Scene;
    public readonly string DataPath;

    /// <param name="beforeLoad">Runs on the built scene before it loads (before any Awake).</param>
    public GameDriver(string dataPath = null, Action<GameScene> beforeLoad = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        EngineLoop.Reset();
        Program.SetUpDevices(DataPath, Program.DefaultScreenModes);
        Scene = SceneBuilder.Build();
        beforeLoad?.Invoke(Scene);
        EngineLoop.LoadScene();
        EngineLoop.RunFor(0.1f);
    }

    /// <summary>
    /// Runs the commands as typed into the host and returns the screen after the last.
    /// </summary>
    public string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Program.Execute(Scene, command), "not a command: " + command);
        }
        Scene.NameReplayButtons();
        return ScreenPrinter.Render(Scene);
    }

    public string Selected
    {
        get { return NavigationManager.instance.currentlySelectedButton?.gameObject.name; }
    }

    /// <summary>
    /// Confirms lines until the response list shows or the dialog ends, at most this many times.
    /// </summary>
    public void ConfirmUntilAnswers(int most = 40)
    {
        for (int i = 0; i < most && !Scene.ResponseBox.activeInHierarchy; i++)
        {
            Do("space", "space");
        }
    }

    public void Quit()
    {
        Application.Quit();
        EngineLoop.Quit();
    }
}
