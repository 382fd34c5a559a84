/*
 * A volume of the game's sound settings (master, effects, music, speech), set from 0 to 1. Nothing
 * is played here, so the volume is only kept.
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

        public void Set(float percent)
        {
            volume = Mathf.Clamp01(percent);
        }
    }
}
