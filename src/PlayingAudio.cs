/*
 * Tags an instantiated audio object with its sound name and save flags. It asks AudioPlayer to
 * destroy the object once the clip has stopped.
 */
using UnityEngine;

public class PlayingAudio : MonoBehaviour
{
    /// <summary>
    /// Becomes false once the track is scheduled for cancelling or flagged not to be saved.
    /// </summary>
    public bool ShouldThisTrackBeSaved => !doNotSaveMe && !scheduledForCanceling;
        
    [Header("Read only in Inspector")]
    public string soundName;
    public bool scheduledForCanceling;
    public bool isIntro;
    public bool doNotSaveMe;

    AudioSource myAudioSource;
    AudioPlayer audioPlayer;

    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        audioPlayer = FindObjectOfType<AudioPlayer>();
    }

    public void ScheduleForCancelling()
    {
        scheduledForCanceling = true;
    }

    void Update()
    {
        // A stopped source back at time 0 counts as finished. A paused source keeps its position,
        // so it is left alone.
        if (myAudioSource.clip != null && !myAudioSource.isPlaying && myAudioSource.time == 0)
        {
            audioPlayer.DestroyAudioObjectAfterPlaying(soundName);
        }
    }
}
