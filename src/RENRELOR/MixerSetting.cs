/*
 * A volume of the game's sound settings (master, effects, music, speech), set from 0 to 1. Sounds
 * gives it, times the master volume, to the mixers' sources that the played sounds copy.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class MixerSetting
    {
        [SerializeField]
        private GameSettingsParameter parameter;

        private float volume = 1f;

        public GameSettingsParameter Parameter
        {
            get { return parameter; }
        }

        public float Volume
        {
            get { return volume; }
        }

        public void Set(float percent)
        {
            volume = Mathf.Clamp01(percent);
        }
    }
}
