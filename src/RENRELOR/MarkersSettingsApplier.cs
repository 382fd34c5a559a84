/*
 * Keeps an on/off flag per unit marker type and persists the flags in PlayerPrefs. Each change is
 * announced as a SettingsChanged event carrying GameSettingsParameter.Markers, the type and the
 * flag. Init adds all six entries with Add, so it must run once before GetMarker, and a second
 * call throws on duplicate keys. LoadSettings defaults any missing key to on and then re-sends
 * every flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class MarkersSettingsApplier : IGameSettingsApplier
    {
        private Dictionary<UnitMarkerType, bool> markers = new Dictionary<UnitMarkerType, bool>();

        /// <summary>
        /// Throws KeyNotFoundException for a type not yet added.
        /// </summary>
        public bool GetMarker(UnitMarkerType markerType)
        {
            return markers[markerType];
        }

        public void Init()
        {
            markers.Add(UnitMarkerType.Nick, true);
            markers.Add(UnitMarkerType.Level, true);
            markers.Add(UnitMarkerType.Class, true);
            markers.Add(UnitMarkerType.Flag, true);
            markers.Add(UnitMarkerType.HP, true);
            markers.Add(UnitMarkerType.UnitName, true);
        }

        /// <summary>
        /// Codes map in their own order: 0 Nick, 1 Flag, 2 HP, 3 Level, 4 Class, 5 UnitName; other
        /// codes are ignored.
        /// </summary>
        public void Apply(params object[] parameters)
        {
            switch (parameters.Get<int>(0))
            {
                case 0:
                    SetMarker(UnitMarkerType.Nick, parameters.Get<bool>(0));
                    break;
                case 1:
                    SetMarker(UnitMarkerType.Flag, parameters.Get<bool>(0));
                    break;
                case 2:
                    SetMarker(UnitMarkerType.HP, parameters.Get<bool>(0));
                    break;
                case 3:
                    SetMarker(UnitMarkerType.Level, parameters.Get<bool>(0));
                    break;
                case 4:
                    SetMarker(UnitMarkerType.Class, parameters.Get<bool>(0));
                    break;
                case 5:
                    SetMarker(UnitMarkerType.UnitName, parameters.Get<bool>(0));
                    break;
            }
        }

        private void SetMarker(UnitMarkerType type, bool val)
        {
            markers[type] = val;
            StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.Markers, type, val);
        }

        /// <summary>
        /// Sends one event per entry so listeners catch up after a load.
        /// </summary>
        private void ApplySettings()
        {
            foreach (var marker in markers)
            {
                StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.Markers, marker.Key, marker.Value);
            }
        }

        public void SaveSettings()
        {
            foreach (var marker in markers)
            {
                // The key embeds the enum member's name, for example MarkersSettings_HP, so
                // renaming a member loses its saved value.
                PlayerPrefs.SetInt($"MarkersSettings_{marker.Key}", marker.Value ? 1 : 0);
            }
        }

        public void LoadSettings()
        {
            // The indexer adds missing keys, so loading before Init fills the dictionary, and a
            // later Init then throws on its Add calls.
            markers[UnitMarkerType.Nick] = PlayerPrefs.GetInt($"MarkersSettings_{UnitMarkerType.Nick}", 1) == 1;
            markers[UnitMarkerType.HP] = PlayerPrefs.GetInt($"MarkersSettings_{UnitMarkerType.HP}", 1) == 1;
            markers[UnitMarkerType.Class] = PlayerPrefs.GetInt($"MarkersSettings_{UnitMarkerType.Class}", 1) == 1;
            markers[UnitMarkerType.Flag] = PlayerPrefs.GetInt($"MarkersSettings_{UnitMarkerType.Flag}", 1) == 1;
            markers[UnitMarkerType.Level] = PlayerPrefs.GetInt($"MarkersSettings_{UnitMarkerType.Level}", 1) == 1;
            markers[UnitMarkerType.UnitName] =
                PlayerPrefs.GetInt($"MarkersSettings_{UnitMarkerType.UnitName}", 1) == 1;
            ApplySettings();
        }
    }
}
