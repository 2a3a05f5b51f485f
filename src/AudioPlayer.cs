/*
 * Plays AudioAsset sounds by creating one child object per sound under a music, SFX or ambience
 * parent. A map from each playing asset to its AudioSource keeps the same asset from being started
 * twice. Objects are found again by name, which is the asset's soundName, for fading and
 * destruction. Fades run as coroutines that step the volume each frame toward a target and, when
 * asked, destroy the object at the end. Removal from the map happens in
 * DestroyAudioObjectAfterPlaying, which is called by a finished stopping fade or by PlayingAudio
 * when a clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public const float DefaultFadeDuration = 1;
    public const float SlowFadeDuration = 5f;
    
    [SerializeField] GameObject mxParent;
    [SerializeField] GameObject sfxParent;
    [SerializeField] GameObject ambienceParent;
    [SerializeField] VolumeManager volumeManager;

    /// <summary>
    /// Keys are assets and values are their live sources. An entry exists from play until the
    /// object is destroyed through DestroyAudioObjectAfterPlaying.
    /// </summary>
    Dictionary<AudioAsset, AudioSource> audioAssetsToSourceMap = new Dictionary<AudioAsset, AudioSource>();

    [Header("Scene audio")]
    [SerializeField] AudioAsset mainMenuMusic;
    [SerializeField] AudioAsset videoCallMusic;
    [SerializeField] AudioAsset videoCallAmbience;
    [SerializeField] AudioAsset scenarioMusic;
    [SerializeField] AudioAsset scenarioAmbience;

    public void PlayAndRegisterAudio(AudioAsset assetToPlay)
    {
        if (assetToPlay == null)
        {
            Debug.LogError("Given AudioAsset must not be null");
            return;
        }

        // A registered asset is not started again, so repeated calls while it plays do nothing.
        if (IsCurrentlyPlaying(assetToPlay)) 
            return;
        
        Debug.Log("<color=magenta>Registering audio: </color>" + assetToPlay.name);
        
        var audioSourceParent = SelectAudioSourceParent(assetToPlay);
            
        // Instantiate an Audio Object for every element played.
        var audioSource = assetToPlay.InstantiatePlayingAudioObject(audioSourceParent.transform);
        var audioSourceReferenceable = audioSource;
        // Stored on the asset so that PlayAndFadeIn can reach the source just created.
        assetToPlay.AssetSource = audioSource;
        // Play happens in the same frame as creation, before PlayingAudio's first Update. That
        // Update would otherwise see a non-playing source at time 0 and destroy it.
        audioSource.Play();

        AddToRegistry(assetToPlay, audioSourceReferenceable);
    }
    
    public void PlayAndFadeIn(AudioAsset audioAsset, float fadeDuration = 2f, bool stopTrack = false)
    {
        if (audioAsset == null)
        {
            Debug.LogError("Given AudioAsset must not be null");
            return;
        }
        
        if (IsCurrentlyPlaying(audioAsset)) 
            return;

        // Get pre-set volume to fade to later
        var targetVolume = audioAsset.volume;
        // Zeroing the asset volume makes ApplySettingsTo start the source silent, since any
        // modulation factor times 0 is 0. The value is restored right after, so the shared asset
        // keeps its setting.
        audioAsset.volume = 0;
        
        PlayAndRegisterAudio(audioAsset);
        audioAsset.volume = targetVolume;

        // The fade climbs from 0 to the asset's base volume, so volume modulation does not apply
        // to sounds that fade in.
        StartCoroutine(FadeRoutine(audioAsset.AssetSource, targetVolume, fadeDuration, stopTrack));
    }

    public void DestroyAudioObjectAfterPlaying(string audioObjectNameToDestroy)
    {
        var foundAudioSource = FindAudioSourceBySoundName(audioObjectNameToDestroy);

        Debug.Log($"<color=magenta>Unregistering audio: </color>{foundAudioSource?.clip?.name}");

        if (!foundAudioSource)
        {
            Debug.LogError("Could not find audio source to unregister and destroy: " +
                           audioObjectNameToDestroy + "!");
            return;
        }
        var foundAudioSourcePlayingAudio = foundAudioSource.gameObject.GetComponent<PlayingAudio>();

        // Unregistering before Destroy lets the asset be played again at once; Destroy itself
        // takes effect at the end of the frame.
        RemoveFromRegistry(foundAudioSource);

        Destroy(foundAudioSource.gameObject);
    }

    /// <summary>
    /// The default branch is reached only by a value outside the three enum members.
    /// </summary>
    GameObject SelectAudioSourceParent(AudioAsset audioAsset)
    {
        switch (audioAsset.audioSourceType)
        {
            case AudioAsset.AudioSourceType.Track:
                return mxParent;
            case AudioAsset.AudioSourceType.SFX:
                return sfxParent;
            case AudioAsset.AudioSourceType.Ambience:
                return ambienceParent;
            default:
                Debug.LogError("No AudioSource parent found! Defaulting to SFX.");
                return sfxParent;
        }
    }

    public void Fade(string audioSourceName, float targetVolume, float fadeDuration)
    {
        var audioSource = FindAudioSourceBySoundName(audioSourceName);
        StartCoroutine(FadeRoutine(audioSource, targetVolume, fadeDuration));
    }

    public void FadeIn(string audioSourceName, float fadeDuration)
    {
        var audioSource = FindAudioSourceBySoundName(audioSourceName);
        if (!audioSource)
            return;

        // Fades from 0 back up to whatever volume the source had before this call.
        var targetVolume = audioSource.volume;
        audioSource.volume = 0;

        StartCoroutine(FadeRoutine(audioSource, targetVolume, fadeDuration, false));
    }

    public void FadeOut(string audioSourceName, float fadeDuration = 2f, bool stopTrack = true)
    {
        var audioSource = FindAudioSourceBySoundName(audioSourceName);
        var targetVolume = 0;

        StartCoroutine(FadeRoutine(audioSource, targetVolume, fadeDuration, stopTrack));
    }

    /// <summary>
    /// Fades out the contents of this.mxParent (the parent object of the instantiated audio objects for each track
    /// that is currently playing in-game) and destroys all audio game objects. Generally used for switching
    /// game scenes where we don't want audio glitching into the new scene.
    /// </summary>
    public void FadeOutAndStopAllSceneMusic(float fadeDuration = 2f)
    {
        // Each object is destroyed only when its fade ends in a later frame, so the child list is
        // not changed while this loop runs.
        foreach (Transform child in mxParent.transform)
        {
            FadeOut(child.name, fadeDuration);
        }
    }

    /// <summary>
    /// Fades out the contents of this.sfxParent (the parent object of the instantiated audio objects for each sfx
    /// that is currently playing in-game) and destroys all audio game objects. Generally used for switching
    /// game scenes where we don't want audio glitching into the new scene.
    /// </summary>
    public void FadeOutAndStopAllSceneSFX(float fadeDuration = 2f)
    {
        foreach (Transform child in sfxParent.transform)
        {
            FadeOut(child.name, fadeDuration);
        }
    }

    /// <summary>
    /// Fades out the contents of this.ambienceParent (the parent object of the instantiated audio objects for
    /// every vo that is currently playing in-game) and destroys all audio game objects. Generally used for switching
    /// game scenes where we don't want audio glitching into the new scene.
    /// </summary>
    public void FadeOutAndStopAllVoiceOver(float fadeDuration = 2f)
    {
        foreach (Transform child in ambienceParent.transform)
        {
            FadeOut(child.name, fadeDuration);
        }
    }

    /// <summary>
    /// Finds an AudioSource instantiated object.
    /// Generally for fading purposes.
    /// </summary>
    public AudioSource FindAudioSourceBySoundName(string audioSourceSoundName)
    {
        // Searches two levels: each direct child of this object, which are the category parents,
        // and then that child's direct children by exact name. It returns the first match.
        foreach (Transform child in this.gameObject.transform)
        {
            var foundObject = child.transform.Find(audioSourceSoundName);
            if (!foundObject) continue;

            return foundObject.GetComponent<AudioSource>();
        }

        return new AudioSource();
    }
    
    /// <summary>
    /// Uses the same two-level name search as FindAudioSourceBySoundName and reports only whether a
    /// match exists.
    /// </summary>
    public bool CheckIfAudioObjectStillExists(string audioSourceSoundName)
    {
        foreach (Transform child in transform)
        {
            var foundObject = child.transform.Find(audioSourceSoundName);
            if (foundObject) return true;
        }

        return false;
    }

    struct NeutralizeResultArgs
    {
        public AudioSource audioSource;
        public float targetVolume;
    }

    struct FadeRoutineArgs
    {
        public float delta;
    }

    /// <summary>
    /// Reports whether the volume has reached or passed the target in the direction of the fade. It
    /// checks for at or below the target when falling, and at or above it when rising or when delta
    /// is 0.
    /// </summary>
    static bool Neutralize(ref NeutralizeResultArgs neutralizeArgs, ref FadeRoutineArgs fadeArgs)
    {
        if (fadeArgs.delta < 0)
            return neutralizeArgs.audioSource.volume <= neutralizeArgs.targetVolume;

        return neutralizeArgs.audioSource.volume >= neutralizeArgs.targetVolume;
    }
    
    IEnumerator FadeRoutine(AudioSource audioSource, float targetVolume, float fadeDuration, bool stopTrack = false)
    {
        var neutralizeResultArgs = new NeutralizeResultArgs
        {
            audioSource = audioSource,
            targetVolume = targetVolume
        };
        
        if (!audioSource)
            yield break;

        // Every faded object is marked as scheduled for cancelling, so PlayingAudio reports that
        // it should not be saved.
        if(audioSource.gameObject.GetComponent<PlayingAudio>())
            audioSource.gameObject.GetComponent<PlayingAudio>().ScheduleForCancelling();

        if (audioSource.TryGetComponent<PlayingAudio>(out var playingAudio))
            playingAudio.doNotSaveMe = playingAudio.doNotSaveMe || stopTrack;

        float delta;
        
        {
            var currentVolume = audioSource.volume;
            // Delta is the volume change per second. Fading from 1 to 0 over 2 seconds gives -0.5,
            // so each frame subtracts 0.5 times the frame time.
            delta = (neutralizeResultArgs.targetVolume - currentVolume) / fadeDuration;
        }

        var fadeRoutineArgs = new FadeRoutineArgs
        {
            delta = delta
        };

        while (!Neutralize(ref neutralizeResultArgs, ref fadeRoutineArgs))
        {
            audioSource.volume += delta * Time.deltaTime;
            yield return null;

            // Ends quietly if the object was destroyed while waiting for the next frame.
            if (!audioSource)
                yield break;
        }

        // Snaps to the exact target, since the last step usually overshoots it.
        if (audioSource)
            audioSource.volume = neutralizeResultArgs.targetVolume;

        if (stopTrack)
        {
            // Finds the object again by its name, which is the soundName it was created with.
            DestroyAudioObjectAfterPlaying(audioSource.gameObject.name);
        }
    }

    #region Public methods
    
    /// <summary>
    /// A view of the live map's keys. RemoveFromRegistry replaces the map, so a view taken earlier
    /// no longer follows it after a removal.
    /// </summary>
    public IReadOnlyCollection<AudioAsset> CurrentlyPlayingAssets => audioAssetsToSourceMap.Keys;
    
    public bool IsCurrentlyPlaying(AudioAsset audioAsset)
    {
        return audioAsset != null && audioAssetsToSourceMap.ContainsKey(audioAsset);
    }

    public AudioSource GetAudioSourceForCurrentlyPlayingAsset(AudioAsset asset)
    {
        // Throws KeyNotFoundException when the asset is not registered, so check
        // IsCurrentlyPlaying first.
        return audioAssetsToSourceMap[asset];
    }
    
    #endregion Public methods

    #region Registry
    
    void AddToRegistry(AudioAsset audioAsset, AudioSource audioSource)
    {
        audioAssetsToSourceMap[audioAsset] = audioSource;
    }
    
    void RemoveFromRegistry(AudioSource audioSource)
    {
        // Builds a new dictionary that leaves out every entry whose value is this source, since
        // only the source is known here and not the key.
        audioAssetsToSourceMap = audioAssetsToSourceMap
            .Where(pair => pair.Value != audioSource)
            .ToDictionary(pair => pair.Key, pair => pair.Value);
    }
    
    #endregion
    
    #region Scene Audio

    #region Main Menu

    public void PlayMainMenuMusic() => PlayAndRegisterAudio(mainMenuMusic);
    /// <summary>
    /// These literal names must equal the soundName of the matching asset, because FadeOut finds
    /// the object by name.
    /// </summary>
    public void StopMainMenuMusic() => FadeOut("Main menu music");

    #endregion Main Menu
    
    #region Phone Call Scene
    
    public void PlayVideoCallMusic() => PlayAndRegisterAudio(videoCallMusic);
    public void StopVideoCallMusic() => FadeOut("Video call music");

    public void PlayVideoCallAmbience() => PlayAndRegisterAudio(videoCallAmbience);
    public void StopVideoCallAmbience() => FadeOut("Video call ambience");

    #endregion
    
    #region Scenario Scene

    public void PlayScenarioMusic() => PlayAndRegisterAudio(scenarioMusic);
    public void StopScenarioMusic() => FadeOut("Scenario music");

    public void PlayScenarioAmbience() => PlayAndRegisterAudio(scenarioAmbience);
    public void StopScenarioAmbience() => FadeOut("Scenario ambience");

    #endregion
    
    #endregion // Scene audio
}
