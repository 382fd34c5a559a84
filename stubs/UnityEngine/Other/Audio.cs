// Stand-in for Unity's audio types: AudioSource, AudioClip, AudioListener, AudioSourceCurveType,
// AudioRolloffMode, AnimationCurve (as the curves an AudioSource holds) and
// UnityEngine.Audio.AudioMixerGroup. They keep the settings the game makes; no sound is played.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    public enum AudioSourceCurveType
    {
        CustomRolloff = 0,
        SpatialBlend = 1,
        ReverbZoneMix = 2,
        Spread = 3
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public class AnimationCurve
    {
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; clips here carry no samples, so 0 unless a clip was made with a length.</summary>
        public float length { get; internal set; }
    }

    public class AudioListener : Behaviour
    {
    }

    /// <summary>
    /// Keeps the source's settings. A played clip counts as playing for its length on the game clock
    /// (for ever when looping); a source without a clip does not play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private readonly Dictionary<AudioSourceCurveType, AnimationCurve> curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        private float m_Volume = 1f;
        private bool playing;
        private float startTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float dopplerLevel { get; set; } = 1f;

        public float spread { get; set; }

        public float maxDistance { get; set; } = 500f;

        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        public float spatialBlend { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null)
                {
                    return false;
                }
                return loop || Time.time - startTime < clip.length;
            }
        }

        public void Play()
        {
            playing = clip != null;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
        {
            curves[type] = curve;
        }

        public AnimationCurve GetCustomCurve(AudioSourceCurveType type)
        {
            AnimationCurve curve;
            if (!curves.TryGetValue(type, out curve) || curve == null)
            {
                curve = new AnimationCurve();
                curves[type] = curve;
            }
            return curve;
        }
    }
}
