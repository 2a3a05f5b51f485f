/*
 * Holds the settings for one sound as an editor-created asset and turns them into a live
 * AudioSource. InstantiatePlayingAudioObject creates a child object named after soundName,
 * configures its AudioSource through ApplySettingsTo and tags the object with PlayingAudio; the
 * caller then plays it. Because the object's name equals soundName, lookups by name elsewhere
 * depend on that field.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(menuName = "ObvaNo/Audio asset", order = 2)]
public class AudioAsset : ScriptableObject
{
    public enum AudioSourceType
    {
        Track,
        SFX,
        Ambience
    }

    public enum TrackType
    {
        Standalone,
        Intro,
        Loop,
    }

    [Header("Basics")]
    public AudioSourceType audioSourceType;
    [SerializeField] AudioClip audioClip;
    public string soundName;
    public TrackType trackType;
    [SerializeField] AudioMixerGroup mixerGroup;
    public bool bypassReverbZones;
    [Range(0, 1)] public float spatialBlend;

    [Header("For UI")] 
    public bool ignoreListenerPause;

    [Header("SFX only")] 
    public float volumeModulationAmount;
    public float pitchModulationAmount; 
    
    // AudioSource values
    // ------------------
    
    [Header("AudioSource values")]
    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(-3f, 3f)]
    public float pitch = 1f;
    
    // ------------------

    AudioMixerGroup MixerGroup => mixerGroup;

    /// <summary>
    /// Overwritten each time the asset is instantiated through AudioPlayer, so it refers only to
    /// the most recently created source.
    /// </summary>
    public AudioSource AssetSource { get; set; }

    public AudioSource InstantiatePlayingAudioObject(Transform parent)
    {
        var go = new GameObject { transform = { parent = parent }, name = soundName };
        AudioSource audioSource = go.AddComponent(typeof(AudioSource)) as AudioSource;
        ApplySettingsTo(audioSource);

        var playingAudio = go.AddComponent(typeof(PlayingAudio)) as PlayingAudio;
        playingAudio.soundName = soundName;
        
        return audioSource;
    }

    public void ApplySettingsTo(AudioSource audioSource)
    {
        // A missing reference is logged but does not stop the method; the source is still
        // configured with a null clip or group.
        if (!audioClip) Debug.LogError("Audio clip reference not loaded or not assigned for audio asset " + name);
        if (!MixerGroup) Debug.LogError("Mixer group reference not loaded or not assigned for audio asset " + name);
            
        audioSource.clip = audioClip;

        audioSource.playOnAwake = false;

        // Modulation scales the base value by a random factor between 1 - amount and 1 + amount.
        // For example, volume 0.8 with amount 0.1 gives 0.72 to 0.88. An amount of 0 leaves the
        // base value unchanged.
        audioSource.volume = volume * (1 + Random.Range(-volumeModulationAmount, volumeModulationAmount));
        audioSource.pitch = pitch * (1 + Random.Range(-pitchModulationAmount, pitchModulationAmount));

        audioSource.outputAudioMixerGroup = MixerGroup;
        audioSource.bypassReverbZones = bypassReverbZones;
        audioSource.spatialBlend = spatialBlend;
        audioSource.ignoreListenerPause = ignoreListenerPause;
            
        // Only Loop tracks set looping; other track types keep the AudioSource default.
        if (trackType == TrackType.Loop) audioSource.loop = true;
    }
}
