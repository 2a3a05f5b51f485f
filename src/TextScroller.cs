/*
 * Shows a string in a TextMeshPro label either at once or one character at a time, depending on
 * the textScrollTurnedOn setting. It does this by raising maxVisibleCharacters rather than
 * changing the text. Any running reveal is stopped before new text is set, and textIsRevealed
 * turns true once the whole string is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Localization.Settings;

public class TextScroller : MonoBehaviour
{
    [SerializeField]
    private float charactersPerSecond = 20;
    [SerializeField]
    private TextMeshProUGUI textComponent;
    int currentlyVisibleCharIndex;
    [field: SerializeField] public bool textIsRevealed { get; private set; }
    private WaitForSeconds simpleDelay;
    Coroutine typeWriterCoroutine;
    void Awake()
    {
        // The delay is built once, so at the default 20 characters per second each character waits
        // 0.05 seconds. A value of charactersPerSecond set after Awake is not used.
        simpleDelay = new WaitForSeconds(1f / charactersPerSecond);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetText(string text)
    {
        textIsRevealed = false;
        if (typeWriterCoroutine != null)
        {
            StopCoroutine(typeWriterCoroutine);
        }
        if (SettingsManager.instance.settingsOverview.textScrollTurnedOn == false)
        {
            textComponent.text = text;
            textComponent.maxVisibleCharacters = text.ToCharArray().Length;
            textIsRevealed = true;
            return;
        }
        else
        {
            textComponent.text = text;
            textComponent.maxVisibleCharacters = 0;
            currentlyVisibleCharIndex = 0;
            typeWriterCoroutine = StartCoroutine(Typewriter(text));
        }
        
        
    }

    public void RevealTextImmediately(string text)
    {
        if (typeWriterCoroutine != null)
        {
            StopCoroutine(typeWriterCoroutine);
        }
        textComponent.maxVisibleCharacters = text.ToCharArray().Length;
        textComponent.text = text;
        textIsRevealed = true;
    }

    public IEnumerator Typewriter(string text)
    {
        // Waits one frame so that textInfo reflects the newly assigned text before its characters
        // are counted.
        yield return null;
        TMP_TextInfo textInfo = textComponent.textInfo;
        // Each pass shows one more character, waits one delay, then advances the index until every
        // counted character is visible.
        while (currentlyVisibleCharIndex < textInfo.characterCount)
        {
            TMP_CharacterInfo charInfo = textInfo.characterInfo[currentlyVisibleCharIndex];

            textComponent.maxVisibleCharacters++;
            yield return simpleDelay;
            currentlyVisibleCharIndex++;
        }
        textIsRevealed = true;

    }
}
