/*
 * One line of a settings tab, holding a picker, a cycled picker or a slider. A change made on the
 * line goes out as PSYEvent.SettingsChanged with the tab, the line's index and the value, which the
 * options apply: a picked option as its number and as a switch (on for any option but the first),
 * a cycled index as its number, a slider's 0-1 value as a float, a typed text (the nickname) as a string.
 * On its first frame the line sets its slider to the saved volume of its parameter, its cycled picker
 * to the current language among the available ones, and its picker to its options with the saved one
 * selected (the picker makes the option buttons then), as the prefab's lines showed them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class SettingsLine : ARController
    {
        [SerializeField]
        private SettingsTab tab;

        /// <summary>The volume a slider line shows.</summary>
        [SerializeField]
        private GameSettingsParameter parameter;

        /// <summary>The texts of a picker line's options in the picker's order: placed from the right, the last option's first.</summary>
        [SerializeField]
        private List<string> options = new List<string>();

        /// <summary>The caption key before a cycled picker's entry.</summary>
        [SerializeField]
        private string key = string.Empty;

        protected override void Init()
        {
            foreach (PSYController child in Children)
            {
                if (child is SettingsSlider)
                {
                    child.Setup(PSYParams.New(StaticContainer.Options.GetSoundVolume(parameter)));
                }
                else if (child is SettingsPickerCycled)
                {
                    List<SystemLanguage> languages = StaticContainer.Localization.AvailableLanguages;
                    int current = Mathf.Max(0, languages.IndexOf((SystemLanguage)StaticContainer.Options.Language));
                    child.Setup(PSYParams.New(current, key, languages.ConvertAll(language => language.ToString())));
                }
                else if (child is SettingsPicker)
                {
                    child.Setup(PSYParams.New(options.Count, options.Count - 1 - Saved(), options));
                }
            }
        }

        /// <summary>A picker line's saved option: its parameter's value; the quality row (no parameter names it) the preset, the server row the picked server.</summary>
        private int Saved()
        {
            switch (parameter)
            {
                case GameSettingsParameter.None:
                    return StaticContainer.Options.GraphicsQuality;
                case GameSettingsParameter.Server:
                    return PlayerPrefs.GetInt("ServerId", -1);
                default:
                    return StaticContainer.Options.GetParameter(parameter);
            }
        }

        public void PickerClick(int line, int option)
        {
            Send(line, option, option != 0);
        }

        public void PickerCycled(int index)
        {
            Send(view.index, index);
        }

        public void SliderChanged(int line, float value)
        {
            Send(line, value);
        }

        public void InputEnded(string text)
        {
            Send(view.index, text);
        }

        private void Send(int line, params object[] values)
        {
            PSYParams param = PSYParams.New(tab, line);
            param.Add(values);
            PSYGUI.Event(PSYEvent.SettingsChanged, param);
        }
    }
}
