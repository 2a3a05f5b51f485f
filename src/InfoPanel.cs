/*
 * Shows one localized string in a TextMeshPro text and keeps it current: the string is read from
 * the string table on Awake and again on every locale change, and each time the TextSizer is
 * refreshed to fit the new text.
 */
using List.ListSelection;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;

public class InfoPanel : MonoBehaviour
{
    [SerializeField] TextSizer textSizer;
    [SerializeField] TextMeshProUGUI infoText;
    [SerializeField] LocalizeStringEvent localizedText;

    private void Awake()
    {
        UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        infoText.text = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(localizedText.StringReference.TableReference, localizedText.StringReference.TableEntryReference);
        textSizer.Refresh();
    }
    private void OnDestroy()
    {
        // Without this, the static locale event would keep calling a destroyed panel.
        UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
    }
    private void OnEnable()
    {
        textSizer.Refresh();
    }
    public void OnLocaleChanged(UnityEngine.Localization.Locale newLocale)
    {
        infoText.text = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(localizedText.StringReference.TableReference, localizedText.StringReference.TableEntryReference);
        textSizer.Refresh();

    }
}
