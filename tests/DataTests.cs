/*
 * Checks the game data under Assets: the dialog files, scenarios and characters load through
 * Resources, every reference inside a dialog resolves, and the German and English localization
 * tables agree. Table and AssertKey read the per-locale JSON tables straight from the Localization
 * folder on disk, so each key is checked in every locale listed in Codes. The two loading tests
 * call EngineLoop.Reset first. The dialog test also needs LoadAllNPCs to fill the handler's NPC
 * and portrait dictionaries before any node is checked against them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class DataTests
{
    static readonly string[] Codes = { "de", "en" };

    /// <summary>
    /// Climbs from the test binary's folder to the first ancestor holding an Assets folder. The
    /// tests must run somewhere below such a folder, since with none the loop walks past the root
    /// and fails on a null directory.
    /// </summary>
    static string LocalizationDir()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets")))
        {
            dir = dir.Parent;
        }
        return Path.Combine(dir.FullName, "Assets", "Localization");
    }

    /// <summary>
    /// Reads one flat key-to-text table named table.code.json, for example Dialogs.de.json. The
    /// file is read again on every call, and a missing file throws.
    /// </summary>
    static Dictionary<string, string> Table(string table, string code)
    {
        string path = Path.Combine(LocalizationDir(), table + "." + code + ".json");
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
    }

    /// <summary>
    /// Fails at the first locale whose table lacks the key, with a message such as "Dialogs.en
    /// lacks title.3" that names table, locale and key.
    /// </summary>
    static void AssertKey(string table, string key)
    {
        foreach (string code in Codes)
        {
            Assert.True(Table(table, code).ContainsKey(key), table + "." + code + " lacks " + key);
        }
    }

    [Fact]
    public void DialogsLoadAndEveryReferenceResolves()
    {
        EngineLoop.Reset();
        DialogAssetHandler handler = new GameObject("x").AddComponent<DialogAssetHandler>();
        handler.LoadAllNPCs();
        // Every condition that a node or response names must be one of these condition IDs loaded
        // from Data/Bools.
        HashSet<string> bools = Resources.LoadAll("Data/Bools", typeof(BoolValueCondition))
            .Cast<BoolValueCondition>().Select(b => b.conditionID).ToHashSet();
        Assert.Contains("return-to-main-menu", bools);
        List<TextAsset> assets = Resources.LoadAll("Dialogs", typeof(TextAsset)).Cast<TextAsset>().ToList();
        // Exactly eleven files are expected under Resources/Dialogs, so adding or removing a
        // dialog changes this count.
        Assert.Equal(11, assets.Count);
        foreach (TextAsset asset in assets)
        {
            DialogData dialog = handler.LoadDialogAsset(asset);
            // The asset name is the file name without its extension, so each dialog's title must
            // match its file name.
            Assert.Equal(asset.name, dialog.dialogTitle);
            Assert.NotNull(dialog.dialogSettings);
            Assert.Single(dialog.dialogNodes, n => n.startingPoint);
            foreach (DialogNodeData node in dialog.dialogNodes)
            {
                // Node keys take the form title.id, and response keys append .response. and the
                // response ID, for example title.3.response.1.
                string key = dialog.dialogTitle + "." + node.id;
                Assert.True(handler.npcDictionary.ContainsKey(node.speaker), key + " speaker");
                Assert.True(handler.portraitDictionary.ContainsKey(node.portrait), key + " portrait");
                AssertKey("Dialogs", key);
                // ToList copies the node's targets, so the AddRange below never grows the node's
                // own list. Targets from the node and from all its responses must each be a node
                // id in the same dialog.
                List<int> next = (node.nextNodes ?? new List<int>()).ToList();
                foreach (DialogResponse response in node.responses)
                {
                    AssertKey("Dialogs", key + ".response." + response.responseID);
                    Assert.NotEmpty(response.nextNodes);
                    next.AddRange(response.nextNodes);
                    Assert.All(response.conditions ?? new List<NodeCondition>(), c => Assert.Contains(c.condition, bools));
                }
                Assert.All(next, id => Assert.True(dialog.dialogNodeDictionary.ContainsKey(id), key + " -> " + id));
                IEnumerable<NodeCondition> conditions = (node.conditionsToChange ?? new List<NodeCondition>())
                    .Concat(node.boolConditions ?? new List<NodeCondition>());
                Assert.All(conditions, c => Assert.Contains(c.condition, bools));
            }
        }
    }

    [Fact]
    public void ScenariosAndCharactersLoad()
    {
        EngineLoop.Reset();
        List<ScenarioSO> scenarios = Resources.LoadAll("Scenarios", typeof(ScenarioSO)).Cast<ScenarioSO>().ToList();
        // The scenarios must cover three distinct scenario types, whatever their number.
        Assert.Equal(3, scenarios.Select(s => s.scenarioType).Distinct().Count());
        foreach (ScenarioSO scenario in scenarios)
        {
            foreach (TextAsset dialog in new[] { scenario.introductionDialog, scenario.mainDialog, scenario.feedbackDialog })
            {
                // Each of the three dialogs of a scenario must be XML text holding a Dialog
                // element.
                Assert.Contains("<Dialog>", dialog.text);
            }
            Assert.Equal("UI", scenario.scenarioDescription.TableReference);
            AssertKey("UI", scenario.scenarioDescription.TableEntryReference);
            AssertKey("UI", scenario.scenarioTitle.TableEntryReference);
        }
        List<NPCData> npcs = Resources.LoadAll("Characters", typeof(NPCData)).Cast<NPCData>().ToList();
        Assert.Equal(2, npcs.Count);
        // Each character is checked in the table its own localized name points to, not in a fixed
        // table.
        Assert.All(npcs, n => AssertKey(n.speakerLocalized.TableReference, n.speakerLocalized.TableEntryReference));
    }

    [Fact]
    public void TablesHaveTheSameKeysInBothLocales()
    {
        string locales = File.ReadAllText(Path.Combine(LocalizationDir(), "Locales.json"));
        // German must appear before English in the raw text of Locales.json.
        Assert.True(locales.IndexOf("German (de)") < locales.IndexOf("English (en)"));
        foreach (string table in new[] { "Dialogs", "Characters", "UI" })
        {
            // Keys are sorted before comparing, so only the key sets must match, not their order
            // in the files.
            Assert.Equal(Table(table, "de").Keys.OrderBy(k => k), Table(table, "en").Keys.OrderBy(k => k));
        }
        AssertKey("UI", "info.text");
        AssertKey("UI", "dialog.disclaimer");
    }
}
