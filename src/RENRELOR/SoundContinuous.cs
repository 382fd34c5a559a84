/*
 * A sound that follows a value from 0 to 1 (an engine's revolutions): its source plays at a volume
 * between its minimum and maximum for the value.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class SoundContinuous
    {
        [SerializeField]
        private SoundContinuousType type;
        [SerializeField]
        private AudioSource source;
        [SerializeField]
        private float minVolume;
        [SerializeField]
        private float maxVolume = 1f;

        public SoundContinuousType Type
        {
            get { return type; }
        }

        public void Check(float value, SoundSettingsContinuous owner)
        {
            if (source == null)
            {
                return;
            }
            source.volume = Mathf.Lerp(minVolume, maxVolume, value);
            if (!source.isPlaying)
            {
                source.Play();
            }
        }
    }
}
