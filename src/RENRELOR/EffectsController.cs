/*
 * Defines an inspector attribute that carries a list of SoundMixer values as ints. It also defines
 * a serializable record that pairs a display name with a location and a path, of which only the
 * location is exposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class SoundMixerSelectorAttribute : PropertyAttribute
    {
        public readonly List<int> mixer;
        public SoundMixerSelectorAttribute(params SoundMixer[] mixer)
        {
            // Each enum value is stored as its int, keeping the given order and any duplicates.
            this.mixer = new List<int>(mixer.Length);
            //Создаем маску для возвращения в Selector.
            for (int i = 0; i < mixer.Length; i++)
                this.mixer.Add((int)mixer[i]);
        }
    }


    [Serializable]
    public class FXLocationMapper
    {
        [SerializeField]
        private FXLocation location;
        [SerializeField]
        private FXLocation path;
        [SerializeField]
        private string name = "Location Name";

        public FXLocationMapper() { }

        public FXLocationMapper(string name, FXLocation location, FXLocation path)
        {
            this.name = name;
            this.location = location;
            this.path = path;
        }

        public FXLocation Location { get { return location; } }
    }
}
