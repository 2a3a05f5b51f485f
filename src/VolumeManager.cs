using UnityEngine;
using UnityEngine.Audio;

public class VolumeManager : MonoBehaviour
{
    [SerializeField] public AudioMixer audioMixer; //This is the reference to the audiomixer itself.

    [Header("Player settings multipliers")]
    [SerializeField] private string playerVolMasterParameterName; // Exposed parameter name Player Settings Master
    [SerializeField] private string playerVolMusicParameterName; //Exposed parameter name Player Settings music
    [SerializeField] private string playerVolSFXParameterName; //Exposed parameter name Player Settings SFX

    [Header("Internal settings multipliers")]
    [SerializeField] private string internalVolMasterParameterName; //Exposed parameter name Internal Settings master
    [SerializeField] private string internalVolMusicTracksParameterName; //Exposed parameter name Internal Settings music Tracks
    [SerializeField] private string internalVolWorldSFXParameterName; //Exposed parameter name Internal Settings world SFX
    
    /// <summary>
    /// Ceilings are read once in Awake from the mixer's current values, so the mixer's starting
    /// levels become the 1.0 of each 0..1 scale; e.g. a parameter saved at -6 dB gives a ceiling of
    /// about 0.5.
    /// </summary>
    private float ceilingPlayerMaster; //Since all settings are "sliders" or a range, We need to keep their ceiling to figure out our multiplier ratio 
    private float ceilingPlayerMusic;
    private float ceilingPlayerSound;
    private float ceilingInternalMaster;
    private float ceilingInternalMusicTracks;
    /// <summary>
    /// These two keep 1 only until Awake; the world SFX one is then overwritten by GetCeiling, and
    /// a missing parameter turns any ceiling into 0, silencing every later set or fade on it.
    /// </summary>
    private float ceilingPlayerVO = 1;
    private float ceilingInternalWorldSfx = 1;

    private Coroutine fadingInternalMaster;
    private Coroutine fadingInternalMusicTracks;
    private Coroutine fadingInternalWorldSfx;
    
    public delegate void VolumeChange(float volumeRatio);
    //We use delegates/observables for the Volume change to update UI and other elements with a "Volume IS In" parameter.
    public static event VolumeChange OnPlayerMasterVolumeChanged;
    public static event VolumeChange OnPlayerMusicVolumeChanged;
    public static event VolumeChange OnPlayerSoundVolumeChanged;
    public static event VolumeChange OnPlayerVOVolumeChanged;
    
    /// <summary>
    /// Must run before any Set or Fade call, or every ceiling is still 0 and all targets scale to
    /// silence.
    /// </summary>
    protected void Awake()
    {
        GetVolumeSliderCeilings();
    }

    /// <summary>
    /// Sets player's master volume to target (on a scale from 0 to 1).
    /// </summary>
    /// <param name="targetVolume">The target volume.</param>
    public void SetPlayerMasterVolume(float targetVolume)
    {
        // Listeners receive the unscaled 0..1 value, not the ceiling-scaled one written to the
        // mixer.
        SetVolSliderValue(playerVolMasterParameterName, targetVolume * ceilingPlayerMaster);
        OnPlayerMasterVolumeChanged?.Invoke(targetVolume);
    }

    /// <summary>
    /// Sets player's music volume to target (on a scale from 0 to 1).
    /// </summary>
    /// <param name="targetVolume">The target volume.</param>
    public void SetPlayerMusicVolume(float targetVolume)
    {
        SetVolSliderValue(playerVolMusicParameterName, targetVolume * ceilingPlayerMusic);
        OnPlayerMusicVolumeChanged?.Invoke(targetVolume);
    }

    /// <summary>
    /// Sets player's sound fx volume to target (on a scale from 0 to 1).
    /// </summary>
    /// <param name="targetVolume">The target volume.</param>
    public void SetPlayerSFXVolume(float targetVolume)
    {
        SetVolSliderValue(playerVolSFXParameterName, targetVolume * ceilingPlayerSound);
        OnPlayerSoundVolumeChanged?.Invoke(targetVolume);
    }

    #region internal settings

    /// <summary>
    /// Fades the master volume (as seen by the game) to target (on a scale from 0 to 1, for a duration of time in seconds).
    /// </summary>
    /// <param name="targetVolume">The target volume.</param>
    /// <param name="fadeDuration">The duration for the volume change.</param>
    public void FadeMasterTo(float targetVolume, float fadeDuration = 1)
    {
        // Stopping the running fade first keeps two routines from writing the same parameter at
        // once; the new fade starts from wherever the old one left the mixer.
        if (fadingInternalMaster != null)
        {
            StopCoroutine(fadingInternalMaster);
        }
        
        // The start point is read back from the mixer in slider units, so a fade always begins at
        // the audible level rather than a cached value.
        fadingInternalMaster = StartCoroutine(FadeMasterRoutine(GetVolSliderValue(internalVolMasterParameterName), targetVolume * ceilingInternalMaster, fadeDuration));
    }

    public void FadeOutMaster(float fadeDuration = 1)
    {
        FadeMasterTo(0, fadeDuration);
    }
    
    private System.Collections.IEnumerator FadeMasterRoutine(float startVolume, float targetVolume, float fadeDuration)
    {
        yield return FadeToVolume(startVolume, targetVolume, fadeDuration, internalVolMasterParameterName);

        // Cleared here so FadeMasterTo only stops a routine that is still running.
        fadingInternalMaster = null;
    }

    /// <summary>
    /// Fades the volume of all music tracks to target (on a scale from 0 to 1, for a duration of time in seconds).
    /// </summary>
    /// <param name="targetVolume">The target volume.</param>
    /// <param name="fadeDuration">The duration for the volume change.</param>
    public void FadeMusicTracksTo(float targetVolume, float fadeDuration = 1)
    {
        if (fadingInternalMusicTracks != null)
        {
            StopCoroutine(fadingInternalMusicTracks);
        }
        
        fadingInternalMusicTracks = StartCoroutine(FadeMusicTracksRoutine(GetVolSliderValue(internalVolMusicTracksParameterName), targetVolume * ceilingInternalMusicTracks, fadeDuration));
    }

    public void FadeOutMusicTracks(float fadeDuration = 1)
    {
        FadeMusicTracksTo(0, fadeDuration);
    }

    private System.Collections.IEnumerator FadeMusicTracksRoutine(float startVolume, float targetVolume, float fadeDuration)
    {
        yield return FadeToVolume(startVolume, targetVolume, fadeDuration, internalVolMusicTracksParameterName);
        
        fadingInternalMusicTracks = null;
    }

    /// <summary>
    /// Fades the volume of the world (and all fx other than player's SFX) to target (on a scale from 0 to 1, for a duration of time in seconds).
    /// </summary>
    /// <param name="targetVolume">The target volume.</param>
    /// <param name="fadeDuration">The duration for the volume change.</param>
    public void FadeWorldSFXTo(float targetVolume, float fadeDuration = 1)
    {
        if (fadingInternalWorldSfx != null)
        {
            StopCoroutine(fadingInternalWorldSfx);
        }
        
        fadingInternalWorldSfx = StartCoroutine(FadeWorldSFXRoutine(GetVolSliderValue(internalVolWorldSFXParameterName), targetVolume * ceilingInternalWorldSfx, fadeDuration));
    }

    public void FadeOutWorldSFX(float fadeDuration = 1)
    {
        FadeWorldSFXTo(0, fadeDuration);
    }
    
    private System.Collections.IEnumerator FadeWorldSFXRoutine(float startVolume, float targetVolume, float fadeDuration)
    {
        yield return FadeToVolume(startVolume, targetVolume, fadeDuration, internalVolWorldSFXParameterName);
        
        fadingInternalWorldSfx = null;
    }

    #endregion

    #region private methods

    private void GetVolumeSliderCeilings()
    {
        //Not needed for now, but useful if we ever set up ranges for each volume parameter.
        ceilingPlayerMaster = GetCeiling(playerVolMasterParameterName);
        ceilingPlayerMusic = GetCeiling(playerVolMusicParameterName);
        ceilingPlayerSound = GetCeiling(playerVolSFXParameterName);
        ceilingInternalMaster = GetCeiling(internalVolMasterParameterName);
        ceilingInternalMusicTracks = GetCeiling(internalVolMusicTracksParameterName);
        ceilingInternalWorldSfx = GetCeiling(internalVolWorldSFXParameterName);
    }

    /// <summary>
    /// Returns 0 on a missing parameter, which makes every later target on it scale to 0.
    /// </summary>
    private float GetCeiling(string parameterName)
    {
        if (audioMixer.GetFloat(parameterName, out float val))
        {
            return DecibelVolToSliderVol(val);
        }

        Debug.LogError($"AudioMixer does not define an exposed parameter with name: {parameterName}", this);
        return 0;
    }

    private void SetVolSliderValue(string exposedParamName, float targetVolume)
    {
        // Silently does nothing when the parameter is not exposed; only the getters log an error.
        if (audioMixer.GetFloat(exposedParamName, out float _))
        {
            float targetValInDecibel = SliderVolToDecibelVol(targetVolume);
            audioMixer.SetFloat(exposedParamName, targetValInDecibel);
        }
    }

    private float GetVolSliderValue(string exposedParamName)
    {
        if (audioMixer.GetFloat(exposedParamName, out float targetValInDecibel))
        {
            return DecibelVolToSliderVol(targetValInDecibel);
        }

        Debug.LogError($"There is no exposed mixer parameter named {exposedParamName}");
        return 0;
    }
    
    /// <summary>
    /// Linear in slider units, not decibels, so the perceived fade is uneven; e.g. 1 to 0 over 2 s
    /// drops 0.5 per second.
    /// </summary>
    private System.Collections.IEnumerator FadeToVolume(float startVolume, float targetVolume, float fadeDuration, string parameterToFade)
    {
        // A zero duration divides to infinity (or NaN when start equals target); the first step
        // then overshoots and the loop ends after one write.
        var delta = (targetVolume - startVolume) / fadeDuration;
        var currentVolume = startVolume;
        
        // Equal start and target make delta 0 and skip the loop, so nothing is written. The last
        // step can overshoot the target; SliderVolToDecibelVol clamps it to -80 or 0 dB.
        while (delta < 0 ? currentVolume > targetVolume : currentVolume < targetVolume)
        {
            currentVolume += delta * Time.deltaTime;
            SetVolSliderValue(parameterToFade, currentVolume);
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Maps 0..1 to -80..0 dB with 20*log10; e.g. 0.5 gives about -6 dB and 0.1 gives -20 dB.
    /// Values near the ends snap to the limits so log10 never sees 0.
    /// </summary>
    private static float SliderVolToDecibelVol(float sliderVol)
    {
        if (sliderVol <= 0.0001f)
        {
            return -80;
        }

        if (sliderVol >= 0.9999f)
        {
            return 0;
        }
        
        return 20 * Mathf.Log10(sliderVol);
    }

    /// <summary>
    /// Inverse of SliderVolToDecibelVol; e.g. -20 dB gives 0.1. Anything at or below -80 dB reads
    /// as 0 and anything from -0.001 dB up reads as 1.
    /// </summary>
    private static float DecibelVolToSliderVol(float dBVol)
    {
        if (dBVol <= -80)
        {
            return 0;
        }

        if (dBVol >= -0.001f)
        {
            return 1;
        }
        
        return Mathf.Pow(10, dBVol / 20);
    }

    #endregion
}
