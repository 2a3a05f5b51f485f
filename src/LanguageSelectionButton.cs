/*
 * Picks the game locale from a list of locale names: choosing an index switches
 * LocalizationSettings to the locale at that same index and shows a flag sprite.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using UnityEngine.Localization;

public class LanguageSelectionButton : SelectionButton
{
    [SerializeField] Image languageIcon;
    [SerializeField] Sprite germanFlag;
    [SerializeField] Sprite englishFlag;

    public override void SubmitButton(bool supressAudio = false)
    {
        base.SubmitButton(supressAudio);
    }
    static void LocaleSelected(int index)
    {
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
        Debug.Log("selected language: " + LocalizationSettings.SelectedLocale.name);
    }
    public override void SetSelectedOption(int i)
    {
        SetIndexOfSelectedLanguage(i);
    }
    public void SetIndexOfSelectedLanguage(int i)
    {
        // Only the exact name "English (en)" shows the English flag; every other option shows the
        // German one.
        if (availableOptions[i] == "English (en)")
        {
            languageIcon.sprite = englishFlag;
        }
        else
        {
            languageIcon.sprite = germanFlag;
        }

        LocaleSelected(i);
        indexOfSelectedOption = i;
    }
}
