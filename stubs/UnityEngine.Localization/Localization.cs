// Stand-in for the Unity Localization package: locales and string tables read from Assets/Localization. Not the package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        public string code;

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// A reference to one entry of one string table.
    /// </summary>
    [Serializable]
    public class LocalizedString
    {
        /// <summary>
        /// These are plain strings here, unlike the package, where table and entry references are
        /// structs that also accept ids.
        /// </summary>
        public string TableReference;
        public string TableEntryReference;

        public LocalizedString()
        {
        }

        public LocalizedString(string tableReference, string entryReference)
        {
            TableReference = tableReference;
            TableEntryReference = entryReference;
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(TableReference) || string.IsNullOrEmpty(TableEntryReference); }
        }

        public string GetLocalizedString()
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference);
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    internal static class TablesPlaceholder
    {
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    /// <summary>
    /// Reads Assets/Localization/&lt;Table&gt;.&lt;code&gt;.json for the selected locale.
    /// </summary>
    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

        public string GetLocalizedString(string tableReference, string tableEntryReference)
        {
            if (string.IsNullOrEmpty(tableReference) || string.IsNullOrEmpty(tableEntryReference))
            {
                return "";
            }
            Dictionary<string, string> table = GetTable(tableReference, LocalizationSettings.SelectedLocale);
            if (table.TryGetValue(tableEntryReference, out string text))
            {
                return text;
            }
            Debug.LogWarning("No translation found for '" + tableEntryReference + "' in " + tableReference);
            return "No translation found for '" + tableEntryReference + "' in " + tableReference;
        }

        public Dictionary<string, string> GetTable(string tableReference, Locale locale)
        {
            string key = tableReference + "." + (locale == null ? "" : locale.code);
            if (!tables.TryGetValue(key, out Dictionary<string, string> table))
            {
                // Tables come from JSON files on disk and stay cached for the rest of the run,
                // unlike the package, which loads string tables as assets.
                string file = Path.Combine(LocalizationSettings.Folder, key + ".json");
                table = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                    : new Dictionary<string, string>();
                tables[key] = table;
            }
            return table;
        }
    }

    public static class LocalizationSettings
    {
        private static LocalesProvider locales;
        private static Locale selectedLocale;

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        public static event Action<Locale> SelectedLocaleChanged;

        internal static string Folder
        {
            get { return Path.Combine(Resources.AssetsRoot ?? ".", "Localization"); }
        }

        /// <summary>
        /// The locales of Assets/Localization/Locales.json, in its order.
        /// </summary>
        public static LocalesProvider AvailableLocales
        {
            get
            {
                if (locales == null)
                {
                    locales = new LocalesProvider();
                    string file = Path.Combine(Folder, "Locales.json");
                    if (File.Exists(file))
                    {
                        foreach (JsonElement entry in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray())
                        {
                            locales.Locales.Add(new Locale { name = entry.GetProperty("name").GetString(), code = entry.GetProperty("code").GetString() });
                        }
                    }
                }
                return locales;
            }
        }

        /// <summary>
        /// The first locale until one is chosen; choosing another raises SelectedLocaleChanged.
        /// </summary>
        public static Locale SelectedLocale
        {
            // Falls back to the first listed locale, unlike the package, which picks its startup
            // locale through its locale selectors.
            get { return selectedLocale ?? AvailableLocales.Locales.FirstOrDefault(); }
            set
            {
                if (value == selectedLocale)
                {
                    return;
                }
                selectedLocale = value;
                Action<Locale> handlers = SelectedLocaleChanged;
                if (handlers == null)
                {
                    return;
                }
                foreach (Action<Locale> handler in handlers.GetInvocationList().Cast<Action<Locale>>())
                {
                    try
                    {
                        handler(value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        internal static void Reset()
        {
            selectedLocale = null;
            SelectedLocaleChanged = null;
        }
    }
}

namespace UnityEngine.Localization.Components
{
    /// <summary>
    /// Looks up its string and hands it to OnUpdateString: when enabled, when its reference or entry
    /// changes, and when the locale changes.
    /// </summary>
    public class LocalizeStringEvent : MonoBehaviour
    {
        [Serializable]
        public class UnityEventString : UnityEvent<string>
        {
        }

        private LocalizedString stringReference = new LocalizedString();
        public UnityEventString OnUpdateString = new UnityEventString();

        public LocalizedString StringReference
        {
            get { return stringReference; }
            set
            {
                stringReference = value;
                RefreshString();
            }
        }

        public void SetEntry(string entryName)
        {
            stringReference.TableEntryReference = entryName;
            RefreshString();
        }

        public void RefreshString()
        {
            if (stringReference != null && !stringReference.IsEmpty && isActiveAndEnabled)
            {
                OnUpdateString.Invoke(stringReference.GetLocalizedString());
            }
        }

        private void OnEnable()
        {
            LocalizationSettings.SelectedLocaleChanged += LocaleChanged;
            RefreshString();
        }

        private void OnDisable()
        {
            LocalizationSettings.SelectedLocaleChanged -= LocaleChanged;
        }

        private void LocaleChanged(Locale locale)
        {
            RefreshString();
        }
    }
}
