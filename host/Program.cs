using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Starts the game: sets the stand-in's devices from the environment, builds the scene, loads it
/// and runs it from typed commands, printing the screen after each.
/// </summary>
public static class Program
{
    const float FrameTimeAfterCommand = 0.1f;

    static readonly Dictionary<string, string> Keys = new Dictionary<string, string>
    {
        { "up", "<Keyboard>/upArrow" },
        { "down", "<Keyboard>/downArrow" },
        { "left", "<Keyboard>/leftArrow" },
        { "right", "<Keyboard>/rightArrow" },
        { "enter", "<Keyboard>/enter" },
        { "space", "<Keyboard>/space" },
        { "esc", "<Keyboard>/escape" },
        { "escape", "<Keyboard>/escape" }
    };

    const string MouseButton = "<Mouse>/leftButton";

    const string Help =
        "Commands: up, down, left, right, enter, space, esc | hold KEY SECONDS | hover NAME | click | "
        + "click NAME | wait SECONDS | quit";

    public const string DefaultScreenModes = "1920x1080,1600x900,1280x720,1024x768";

    // The object under the pointer, in that scene
    static GameObject hovered;
    static GameScene hoveredScene;

    public static int Main(string[] args)
    {
        // Settings from the environment
        string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(dataPath))
        {
            dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "serious-game");
        }
        string modes = Environment.GetEnvironmentVariable("GAME_SCREEN_MODES");
        if (string.IsNullOrEmpty(modes))
        {
            modes = DefaultScreenModes;
        }
        SetUpDevices(dataPath, modes);

        // Scene
        GameScene scene = SceneBuilder.Build();
        EngineLoop.LoadScene();
        EngineLoop.RunFor(FrameTimeAfterCommand);
        PrintScreen(scene);

        // Commands, one a line, until the end of input, quit, or the game asks to quit
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
            {
                break;
            }
            if (!Execute(scene, line))
            {
                Console.Out.WriteLine(Help);
                Console.Out.Flush();
                continue;
            }
            PrintScreen(scene);
            if (Application.isQuitRequested)
            {
                break;
            }
        }

        Quit();
        return 0;
    }

    /// <summary>
    /// Sets the stand-in's devices: the persistent data path and the screen's modes ("1920x1080,
    /// 1600x900"); the current resolution is the first mode.
    /// </summary>
    public static void SetUpDevices(string dataPath, string screenModes)
    {
        Resolution[] resolutions = ParseModes(screenModes);
        Application.persistentDataPath = dataPath;
        Screen.resolutions = resolutions;
        Screen.currentResolution = resolutions[0];
    }

    /// <summary>
    /// Runs one command as typed, then frames for 0.1 s; false (and nothing run) when it is not
    /// understood. "quit" is handled by the caller.
    /// </summary>
    public static bool Execute(GameScene scene, string line)
    {
        if (!RunCommand(scene, line.Trim()))
        {
            return false;
        }
        EngineLoop.RunFor(FrameTimeAfterCommand);
        return true;
    }

    /// <summary>
    /// Runs one command; false when it is not understood.
    /// </summary>
    static bool RunCommand(GameScene scene, string line)
    {
        if (line.Length == 0)
        {
            return false;
        }
        string[] parts = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = parts[0].ToLowerInvariant();
        string rest = parts.Length > 1 ? parts[1].Trim() : "";

        if (Keys.ContainsKey(command) && rest.Length == 0)
        {
            Tap(Keys[command]);
            return true;
        }

        switch (command)
        {
            case "hold":
                {
                    string[] holdArgs = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    float seconds;
                    if (holdArgs.Length != 2 || !Keys.ContainsKey(holdArgs[0].ToLowerInvariant()) || !TryParseSeconds(holdArgs[1], out seconds))
                    {
                        return false;
                    }
                    string path = Keys[holdArgs[0].ToLowerInvariant()];
                    InputSystem.Press(path);
                    EngineLoop.RunFor(seconds);
                    InputSystem.Release(path);
                    return true;
                }
            case "wait":
                {
                    float seconds;
                    if (!TryParseSeconds(rest, out seconds))
                    {
                        return false;
                    }
                    EngineLoop.RunFor(seconds);
                    return true;
                }
            case "hover":
                if (rest.Length == 0)
                {
                    return false;
                }
                Hover(scene, rest);
                return true;
            case "click":
                if (rest.Length > 0)
                {
                    ClickObject(scene, rest);
                }
                else
                {
                    Tap(MouseButton);
                }
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Presses and releases a control, with one frame between.
    /// </summary>
    static void Tap(string controlPath)
    {
        InputSystem.Press(controlPath);
        EngineLoop.RunFrame();
        InputSystem.Release(controlPath);
    }

    /// <summary>
    /// Moves the pointer onto the named active object: exit on the old one, enter on the new one,
    /// and a small mouse movement (which frees a locked cursor).
    /// </summary>
    static GameObject Hover(GameScene scene, string name)
    {
        scene.NameReplayButtons();
        GameObject target = GameScene.FindActive(name);
        if (target == null)
        {
            Console.Out.WriteLine("No active object named \"" + name + "\".");
            return null;
        }

        if (hoveredScene != scene)
        {
            hovered = null;
            hoveredScene = scene;
        }
        PointerEventData eventData = new PointerEventData(null);
        if (hovered != null && hovered != target)
        {
            foreach (MonoBehaviour behaviour in ComponentsOn(hovered))
            {
                IPointerExitHandler exitHandler = behaviour as IPointerExitHandler;
                if (exitHandler != null)
                {
                    exitHandler.OnPointerExit(eventData);
                }
            }
        }
        hovered = target;
        foreach (MonoBehaviour behaviour in ComponentsOn(target))
        {
            IPointerEnterHandler enterHandler = behaviour as IPointerEnterHandler;
            if (enterHandler != null)
            {
                enterHandler.OnPointerEnter(eventData);
            }
        }
        Mouse.current.Move(new Vector2(5, 5));
        return target;
    }

    /// <summary>
    /// Hovers the object, clicks its Button if it has an interactable one, then presses and
    /// releases the mouse button (nothing when there is no such object).
    /// </summary>
    static void ClickObject(GameScene scene, string name)
    {
        GameObject target = Hover(scene, name);
        if (target == null)
        {
            return;
        }
        Button button = target.GetComponent<Button>();
        if (button != null && button.interactable)
        {
            button.onClick.Invoke();
        }
        Tap(MouseButton);
    }

    /// <summary>
    /// The behaviours on this object itself (not its children).
    /// </summary>
    static List<MonoBehaviour> ComponentsOn(GameObject go)
    {
        List<MonoBehaviour> result = new List<MonoBehaviour>();
        if (go == null)
        {
            return result;
        }
        foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (behaviour != null && behaviour.gameObject == go)
            {
                result.Add(behaviour);
            }
        }
        return result;
    }

    static void PrintScreen(GameScene scene)
    {
        scene.NameReplayButtons();
        ScreenPrinter.Print(scene);
    }

    /// <summary>
    /// Quits as the engine does: the game saves in OnApplicationQuit.
    /// </summary>
    static void Quit()
    {
        Application.Quit();
        EngineLoop.Quit();
        Console.Out.Flush();
    }

    static bool TryParseSeconds(string text, out float seconds)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
    }

    /// <summary>
    /// "1920x1080,1600x900" -> the screen's modes; bad entries are skipped.
    /// </summary>
    static Resolution[] ParseModes(string modes)
    {
        List<Resolution> result = new List<Resolution>();
        foreach (string mode in modes.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] size = mode.ToLowerInvariant().Split('x');
            int width;
            int height;
            if (size.Length == 2 && int.TryParse(size[0], out width) && int.TryParse(size[1], out height))
            {
                Resolution resolution = new Resolution();
                resolution.width = width;
                resolution.height = height;
                result.Add(resolution);
            }
        }
        if (result.Count == 0)
        {
            Console.Error.WriteLine("GAME_SCREEN_MODES has no valid mode; using 1920x1080.");
            Resolution resolution = new Resolution();
            resolution.width = 1920;
            resolution.height = 1080;
            result.Add(resolution);
        }
        return result.ToArray();
    }
}
