/*
 * Keeps a TextMeshPro label in step with the chosen language by re-reading a localized string
 * whenever the selected locale changes, and lets callers switch the entry key shown.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using TMPro;

public class DynamicLocalizedTextComponent : MonoBehaviour
{
    public LocalizeStringEvent localizedStringComponent;

    [SerializeField] private TextMeshProUGUI textComponent;
    
    private void OnEnable()
    {
        // Subscribing only while enabled means a disabled label gets no locale callbacks and
        // leaves no handler behind.
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
    }

    private void OnDisable()
    {
        LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
    }

    public void OnLocaleChanged(UnityEngine.Localization.Locale newLocale)
    {
        // Update the text when the language changes
        textComponent.text = localizedStringComponent.StringReference.GetLocalizedString();
        Debug.Log("changed langauge");
    }

    public void SetText(string locaEntryKey)
    {
        localizedStringComponent.SetEntry(locaEntryKey);
        localizedStringComponent.RefreshString();
    }
}
