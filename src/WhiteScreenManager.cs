/*
 * Fades a full-screen white image in and out through one static instance, which Awake sets and
 * which starts with the canvas hidden. Callers run the fades as coroutines and resume after the
 * given duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WhiteScreenManager : MonoBehaviour
{
    public static WhiteScreenManager instance;
    [SerializeField]
    private GameObject whiteScreenCanvas;
    [SerializeField]
    private Image whiteScreenImage;

    void Awake()
    {
        instance = this;
        whiteScreenCanvas.SetActive(false);
    }

    public IEnumerator FadeWhiteScreenIn(float duration = 1)
    {
        // Sets alpha to zero instantly before the canvas is shown, so the fade starts from fully
        // transparent.
        whiteScreenImage.CrossFadeAlpha(0, 0, false);
        whiteScreenCanvas.gameObject.SetActive(true);
        whiteScreenImage.CrossFadeAlpha(1, duration, false);
        yield return new WaitForSeconds(duration);
    }

    public IEnumerator FadeWhiteScreenOut(float duration = 1)
    {
        whiteScreenImage.CrossFadeAlpha(0, duration, false);
        yield return new WaitForSeconds(duration);
        whiteScreenCanvas.SetActive(false);
    }
}
