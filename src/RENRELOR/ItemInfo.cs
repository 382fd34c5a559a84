/*
 * Holds serializable localization data: a key with one translated text per language, searchable by
 * substring and convertible into a language-to-text dictionary. Also defines a small record
 * pairing a property key with a color.
 */
using System.Collections.Generic;
using SharedGame;
using UnityEngine;

namespace RENRELOR
{
    [System.Serializable]
    public class PropertyKeyColorPair
    {
        public string propertyKey;
        public Color color;
    }
    [System.Serializable]
    public class LocalizedItem
    {
        [SerializeField]
        private string key = string.Empty;
        [SerializeField]
        private List<TranslatedValue> values = new List<TranslatedValue>();

        public LocalizedItem() {}

        /// <summary>
        /// Adds one placeholder TranslatedValue per listed language, in list order.
        /// </summary>
        public LocalizedItem(string key, LocalizationType type,  List<SystemLanguage> languages)
        {
            this.Key = key;
            for (int i = 0; i < languages.Count; i++)
            {
                Values.Add(new TranslatedValue(languages[i]));
            }
        }

        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        public List<TranslatedValue> Values
        {
            get { return this.values; }
            set { this.values = value; }
        }

        /// <summary>
        /// Null until Init runs. It is not a serialized field, so it must be rebuilt after loading.
        /// </summary>
        public Dictionary<SystemLanguage, string> Translated { get; set; }

        /// <summary>
        /// Does a case-sensitive substring search over every translation, then over the key. An
        /// empty filter matches anything because IndexOf returns 0 for it, and a null filter
        /// throws.
        /// </summary>
        public bool Contains(string filter)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].Value.IndexOf(filter) >= 0)
                {
                    return true;
                }
            }
            return (Key.IndexOf(filter) >= 0);
        }

        /// <summary>
        /// Scans linearly and returns the first entry for the language, or null when there is none.
        /// </summary>
        public TranslatedValue GetValue(SystemLanguage language)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].Language == language)
                {
                    return Values[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds Translated from Values. When two entries share a language, the first keeps its
        /// text and later ones are skipped.
        /// </summary>
        public void Init()
        {
            Translated = new Dictionary<SystemLanguage, string>();
            for (int i = 0; i < Values.Count; i++)
            {
                if (Translated.ContainsKey(Values[i].Language)==false)
                {
                    Translated.Add(Values[i].Language, Values[i].Value);
                }
            }
        }
        
    }
}
