/*
 * Keeps volume levels for the master, effects, speech and music channels in a dictionary, saves
 * them to PlayerPrefs and announces each change as a SettingsChanged event on the options
 * container. Init or LoadSettings must run before GetSoundVolume or SaveSettings, because those
 * read the keys and throw if any is missing. Init uses Add, so calling it twice, or after
 * LoadSettings, throws on duplicate keys. LoadSettings reads the stored values and re-sends all
 * four events. Apply changes one channel, picked by an integer, and sends only that channel's
 * event.
 */
namespace RENRELOR
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class SoundSettingsApplier : IGameSettingsApplier
    {
        /// <summary>
        /// Keyed by channel. It holds no entries until Init adds them or LoadSettings assigns them.
        /// </summary>
        private readonly Dictionary<GameSettingsParameter, float> soundsVolume = new Dictionary<GameSettingsParameter, float>();

        public float GetSoundVolume(GameSettingsParameter soundsType)
        {
            return soundsVolume[soundsType];
        }

        public void Init()
        {
            // Dictionary.Add throws ArgumentException if the key already exists, so this method
            // can succeed only once per instance.
            soundsVolume.Add(GameSettingsParameter.MasterVolume, 1.0f);
            soundsVolume.Add(GameSettingsParameter.EffectsVolume, 1.0f);
            soundsVolume.Add(GameSettingsParameter.SpeechVolume, 1.0f);
            soundsVolume.Add(GameSettingsParameter.MusicVolume, 1.0f);
        }

        /// <summary>
        /// The integer chooses the channel: 0 is master, 1 is effects, 2 is music and 3 is speech.
        /// This order differs from the order in Init. Any other number falls through the switch
        /// with no change and no event.
        /// </summary>
        public void Apply(params object[] parameters)
        {
            switch (parameters.Get<int>(0))
            {
                case 0:
                    SetSound(GameSettingsParameter.MasterVolume, parameters.Get<float>(0));
                    break;
                case 1:
                    SetSound(GameSettingsParameter.EffectsVolume, parameters.Get<float>(0));
                    break;
                case 2:
                    SetSound(GameSettingsParameter.MusicVolume, parameters.Get<float>(0));
                    break;
                case 3:
                    SetSound(GameSettingsParameter.SpeechVolume, parameters.Get<float>(0));
                    break;
            }
        }

        private void SetSound(GameSettingsParameter type, float val)
        {
            soundsVolume[type] = val;
            // The value is stored before the event is sent, so a listener that calls
            // GetSoundVolume already sees the new level.
            StaticContainer.Options.Event(Message.SettingsChanged, type, val);
        }

        /// <summary>
        /// Sends the stored level of all four channels, so listeners can catch up after a load
        /// without each value being set again.
        /// </summary>
        private void ApplySettings()
        {
            StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.MasterVolume, soundsVolume[GameSettingsParameter.MasterVolume]);
            StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.MusicVolume, soundsVolume[GameSettingsParameter.MusicVolume]);
            StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.SpeechVolume, soundsVolume[GameSettingsParameter.SpeechVolume]);
            StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.EffectsVolume, soundsVolume[GameSettingsParameter.EffectsVolume]);
        }

        public void SaveSettings()
        {
            // Concatenating an enum with a string uses its name, so this key becomes
            // "SoundSettings_MasterVolume". Unity writes PlayerPrefs to disk on quit or on
            // PlayerPrefs.Save, and neither is called here.
            PlayerPrefs.SetFloat("SoundSettings_" + GameSettingsParameter.MasterVolume, soundsVolume[GameSettingsParameter.MasterVolume]);
            PlayerPrefs.SetFloat("SoundSettings_" + GameSettingsParameter.MusicVolume, soundsVolume[GameSettingsParameter.MusicVolume]);
            PlayerPrefs.SetFloat("SoundSettings_" + GameSettingsParameter.SpeechVolume, soundsVolume[GameSettingsParameter.SpeechVolume]);
            PlayerPrefs.SetFloat("SoundSettings_" + GameSettingsParameter.EffectsVolume, soundsVolume[GameSettingsParameter.EffectsVolume]);
        }

        public void LoadSettings()
        {
            // A key that was never saved falls back to 1.0, the same default Init uses. Indexer
            // assignment adds missing keys, so loading works even without Init.
            soundsVolume[GameSettingsParameter.MasterVolume] = PlayerPrefs.GetFloat("SoundSettings_" + GameSettingsParameter.MasterVolume, 1.0f);
            soundsVolume[GameSettingsParameter.MusicVolume] = PlayerPrefs.GetFloat("SoundSettings_" + GameSettingsParameter.MusicVolume, 1.0f);
            soundsVolume[GameSettingsParameter.SpeechVolume] = PlayerPrefs.GetFloat("SoundSettings_" + GameSettingsParameter.SpeechVolume, 1.0f);
            soundsVolume[GameSettingsParameter.EffectsVolume] = PlayerPrefs.GetFloat("SoundSettings_" + GameSettingsParameter.EffectsVolume, 1.0f);
            // Runs after all four assignments, so every event carries a freshly loaded value.
            ApplySettings();
        }
    }
}
