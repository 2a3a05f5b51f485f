/*
 * Plays three preassigned UI sound effects through a static instance. Awake sets that instance, so
 * the last one to wake is the one used.
 */
using UnityEngine;

public class UISoundManager : MonoBehaviour
{
    [SerializeField] AudioSource selectAudio;
    [SerializeField] AudioSource submitAudio;
    [SerializeField] AudioSource dialogNextNodeAudio;

    public static UISoundManager instance;

    void Awake() => instance = this;

    public void PlaySelectedEffect()
    {
        selectAudio.Play();
    }

    public void PlaySubmittedEffect()
    {
        submitAudio.Play();
    }

    public void PlayDialogNextNodeEffect()
    {
        dialogNextNodeAudio.Play();
    }
}
