/*
 * Stores one language and its text as Unity-serialized fields, defaulting to English and "Item".
 */
using UnityEngine;

namespace RENRELOR
{
    [System.Serializable]
    public class TranslatedValue
    {
        [SerializeField]
        private SystemLanguage language = SystemLanguage.English;

        [SerializeField]
        private string value = "Item";

        public TranslatedValue() {}

        public TranslatedValue(SystemLanguage language)
        {
            this.language = SystemLanguage.English;
            this.value = "Item";
            this.Language = language;
            this.Value = "TODO: " + language.ToString();
        }

        public SystemLanguage Language
        {
            get { return this.language; }
            set { this.language = value; }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
