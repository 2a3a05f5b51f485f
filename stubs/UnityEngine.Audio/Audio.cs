// Stand-in for the Unity engine's audio: sources that play silence in time, clips and a mixer. Not the engine.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Sound is not shipped: a clip is a blank placeholder of a fixed length.
    /// </summary>
    public class AudioClip : Object
    {
        public float length = 2f;
    }

    /// <summary>
    /// Plays its clip's length of silence: time runs while it plays, a looping source starts over,
    /// another one stops with its time back at 0.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool bypassReverbZones;
        public float spatialBlend;
        public bool ignoreListenerPause;
        public float time;
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            time = 0;
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
            time = 0;
        }

        private void Update()
        {
            if (!playing)
            {
                return;
            }
            time += Time.unscaledDeltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop)
                {
                    time -= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    /// <summary>
    /// A mixer holding its exposed parameters, in decibels.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposedParameters = new Dictionary<string, float>();

        public AudioMixer()
        {
        }

        /// <summary>
        /// A mixer with these exposed parameters, each at 0 dB (stand-in).
        /// </summary>
        public AudioMixer(string mixerName, params string[] parameterNames)
        {
            name = mixerName;
            foreach (string parameterName in parameterNames)
            {
                exposedParameters[parameterName] = 0f;
            }
        }

        public bool SetFloat(string parameterName, float value)
        {
            if (!exposedParameters.ContainsKey(parameterName))
            {
                return false;
            }
            exposedParameters[parameterName] = value;
            return true;
        }

        public bool GetFloat(string parameterName, out float value)
        {
            return exposedParameters.TryGetValue(parameterName, out value);
        }
    }
}
