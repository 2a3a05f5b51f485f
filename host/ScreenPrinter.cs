/*
 * Builds a text snapshot of the live UI by walking each root object depth-first, then appends the
 * currently playing sounds and the selected button, all after a leading separator line. Print
 * writes that snapshot to standard output. Walk emits lines per object in a fixed order: text,
 * image, slider, children, then toggle. Prefix labels each line by the nearest enclosing button.
 * Text is cut to what would be revealed, and a line whose revealed part is only tags or whitespace
 * is dropped.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints what the screen shows, one line per shown element: texts (as far as revealed), images
/// of non-button elements, slider values, toggle states, the white screen, and the selection.
/// Elements inside a button are written "[Button] ...", others "Name: ...".
/// </summary>
public static class ScreenPrinter
{
    /// <summary>
    /// Written as the first line of every snapshot, marking where one Render output starts.
    /// </summary>
    public const string Separator = "----";

    public static void Print(GameScene scene)
    {
        System.Console.Out.Write(Render(scene));
        // Flushing pushes the whole snapshot out instead of leaving part of it buffered.
        System.Console.Out.Flush();
    }

    public static string Render(GameScene scene)
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine(Separator);
        foreach (GameObject root in EngineLoop.Roots)
        {
            Walk(root, scene, screen);
        }
        // The whole line is omitted when there is no scene, no player, or nothing playing.
        if (scene != null && scene.AudioPlayer != null && scene.AudioPlayer.CurrentlyPlayingAssets.Count > 0)
        {
            screen.AppendLine("Playing: " + string.Join(", ", scene.AudioPlayer.CurrentlyPlayingAssets.Select(a => a.soundName)));
        }
        // A missing NavigationManager reports "none", the same as having nothing selected.
        BaseButtonLogic selected = NavigationManager.instance != null ? NavigationManager.instance.currentlySelectedButton : null;
        screen.AppendLine("Selected: " + (selected != null ? selected.gameObject.name : "none"));
        return screen.ToString();
    }

    static void Walk(GameObject go, GameScene scene, StringBuilder screen)
    {
        // Returning here also skips the whole subtree, so children of an inactive object never
        // print.
        if (go == null || !go.activeSelf)
        {
            return;
        }

        string prefix = Prefix(go);

        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
        if (text != null && text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text))
        {
            string visible = VisiblePart(text.text, text.maxVisibleCharacters);
            if (HasVisibleCharacters(visible))
            {
                screen.AppendLine(prefix + visible);
            }
        }

        Image image = go.GetComponent<Image>();
        // The white screen image is checked first and always reported by alpha, even when disabled
        // or transparent, so it never appears as a sprite line.
        if (image != null && scene != null && image == scene.WhiteScreenImage)
        {
            screen.AppendLine("White screen: alpha " + Number(image.alpha));
        }
        else if (image != null && image.enabled && image.sprite != null && image.color.a > 0 && !IsButton(go))
        {
            // Only images on the button object itself are skipped; images on a button's children
            // still print with the bracketed button prefix.
            string line = prefix + image.sprite.name;
            // For example, fillAmount 0.5 appends " (fill 0.50)", while a full fill adds nothing.
            if (image.fillAmount < 1)
            {
                line += " (fill " + Number(image.fillAmount) + ")";
            }
            screen.AppendLine(line);
        }

        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            screen.AppendLine(prefix + Number(slider.value));
        }

        foreach (Transform child in go.transform)
        {
            Walk(child.gameObject, scene, screen);
        }

        // A toggle's state comes after its label
        ToggleButton toggle = go.GetComponent<ToggleButton>();
        if (toggle != null)
        {
            screen.AppendLine(prefix + (toggle.GetToggleState() ? "on" : "off"));
        }
    }

    /// <summary>
    /// "[Button] " for elements of a button (the nearest one up the tree), else "Name: ".
    /// </summary>
    static string Prefix(GameObject go)
    {
        // Starts at the object itself and climbs to the root; for example, text "Label" under
        // button "Play" is prefixed "[Play] ".
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (IsButton(t.gameObject))
            {
                return "[" + t.gameObject.name + "] ";
            }
        }
        return go.name + ": ";
    }

    static bool IsButton(GameObject go)
    {
        return go.GetComponent<BaseButtonLogic>() != null || go.GetComponent<Button>() != null;
    }

    /// <summary>
    /// The text up to maxVisible visible characters; rich-text tags are kept and not counted.
    /// </summary>
    public static string VisiblePart(string text, int maxVisible)
    {
        StringBuilder result = new StringBuilder();
        int count = 0;
        int i = 0;
        while (i < text.Length)
        {
            // A '<' with no later '>' is not treated as a tag and counts as a visible character.
            if (text[i] == '<')
            {
                int end = text.IndexOf('>', i);
                if (end > i)
                {
                    result.Append(text, i, end - i + 1);
                    i = end + 1;
                    continue;
                }
            }
            // Tags are kept only up to the next visible character: "<b>Hi</b>" with maxVisible 1
            // gives "<b>H", and maxVisible 0 keeps only the leading tags.
            if (count >= maxVisible)
            {
                break;
            }
            result.Append(text[i]);
            count++;
            i++;
        }
        return result.ToString();
    }

    static bool HasVisibleCharacters(string text)
    {
        StringBuilder plain = new StringBuilder();
        int i = 0;
        while (i < text.Length)
        {
            // Uses the same tag rule as VisiblePart and returns true only if a non-whitespace
            // character remains after the tags are stripped.
            int end = text[i] == '<' ? text.IndexOf('>', i) : -1;
            if (end > i)
            {
                i = end + 1;
                continue;
            }
            plain.Append(text[i]);
            i++;
        }
        return plain.ToString().Trim().Length > 0;
    }

    static string Number(float value)
    {
        // Uses two decimals and the invariant culture, so 0.5 prints as "0.50" in any locale.
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
