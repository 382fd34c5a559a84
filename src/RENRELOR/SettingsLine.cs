/*
 * One line of a settings tab, holding a picker, a cycled picker or a slider. A change made on the
 * line goes out as PSYEvent.SettingsChanged with the tab, the line's index and the value, which the
 * options apply: a picked option as its number and as a switch (on for any option but the first),
 * a cycled index as its number, a slider's 0-1 value as a float.
 */
using UnityEngine;

namespace RENRELOR
{
    public class SettingsLine : ARController
    {
        [SerializeField]
        private SettingsTab tab;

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

        private void Send(int line, params object[] values)
        {
            PSYParams param = PSYParams.New(tab, line);
            param.Add(values);
            PSYGUI.Event(PSYEvent.SettingsChanged, param);
        }
    }
}
