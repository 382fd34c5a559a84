/*
 * Passes continuous sound requests, a 0 to 1 value for each SoundContinuousType, to the configured
 * SoundContinuous entries of that type. Values keeps the last value per type, so a repeated value
 * does nothing and only changes reach each sound's Check. On WebGL players all such requests are
 * ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class SoundSettingsContinuous : MonoBehaviour, ISoundSettings, ISubscriber
    {
        [SerializeField]
        private SoundContinuous[] sounds;

        private Dictionary<int, float> values;

        /// <summary>
        /// Keyed by the enum's int value and created lazily on first use.
        /// </summary>
        private Dictionary<int, float> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<int, float>();
                }

                return values;
            }
        }

        public string Description { get { return "[SoundSettingsContinuous] " + base.name; } set { base.name = value; } }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SoundRequest:
                    {
                        // Returns before reading any parameter, so WebGL never updates Values.
                        if (Application.platform == RuntimePlatform.WebGLPlayer)
                            return;
                        if (parameters.Get<SoundRequestType>(0) == SoundRequestType.Continuous)
                        {
                            SoundContinuousType type = parameters.Get<SoundContinuousType>(0);

                            // 0.0 - 1.0
                            float value = parameters.Get<float>(0);

                            Play(value, type);
                        }
                    } break;
            }
        }

        /// <summary>
        /// Returns true when the value is unchanged, and records it otherwise. For one type: 0.5
        /// then false; 0.5 again then true; 0.6 then false. The comparison is exact float equality.
        /// </summary>
        private bool CheckValue(SoundContinuousType type, float value)
        {
            float currentValue = 0;

            if (Values.TryGetValue((int)type, out currentValue))
            {
                if (currentValue == value)
                {
                    return true;
                }

                Values[(int)type] = value;

                return false;
            }

            Values.Add((int)type, value);

            return false;
        }

        private void Play(float value, SoundContinuousType type)
        {
            if (CheckValue(type, value))
            {
                return;
            }

            // Every entry with a matching type gets the value, together with this component as the
            // second argument.
            for (int i = 0; i < sounds.Length; i++)
            {
                if (sounds[i].Type != type)
                {
                    continue;
                }

                sounds[i].Check(value, this);
            }
        }
    }
}
