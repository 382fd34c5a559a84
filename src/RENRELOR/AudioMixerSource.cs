/*
 * Wraps a serialized AudioSource together with the mixer group it should route to and a SoundMixer
 * category, so a caller can route its output once with Init and then play clips through it.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace RENRELOR
{
    [Serializable]
    public class AudioMixerSource
    {
        [SerializeField]
        private AudioSource source;
        [SerializeField]
        private AudioMixerGroup mixerGroup;
        [SerializeField]
        private string name = "Source";
        [SerializeField]
        private SoundMixer mixer = SoundMixer.UI;

        public SoundMixer Mixer { get { return mixer; } }
        public AudioSource Source { get { return source; } }
        public AudioMixerGroup MixerGroup { get { return mixerGroup; } }

        public void Play(AudioClip clip)
        {
            // Assigning the clip first means Play starts the source with the new clip.
            source.clip = clip;
            source.Play();
        }

        /// <summary>
        /// Устанавливает группу для источника воспроизведения звука.
        /// </summary>
        public void Init()
        {
            source.outputAudioMixerGroup = mixerGroup;
        }
    }
}
