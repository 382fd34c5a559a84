/*
 * Keeps the active language's translations as a key-to-text table and serves lookups, returning
 * the key itself when there is no entry. Awake hands the object to PSYGUI as its localizer, picks
 * the system language (or English when it is not in AvailableLanguages) and builds the table. A
 * SettingsChanged message for Language rebuilds the table, and every rebuild broadcasts
 * LanguageChanged. TranslateAll, run on a TranslateAll message, rewrites the Text components under
 * a Canvas.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class Localization : MonoBehaviour, ILocalization
    {
        /// <summary>
        /// Awake replaces this serialized value with the system language, or with English.
        /// </summary>
        [SerializeField]
        private SystemLanguage language = SystemLanguage.Russian;

        [SerializeField]
        private List<LocalizedItem> items;
        public List<LocalizedItem> Items
        {
            get
            {
                return items;
            }
        }

        [SerializeField]
        private List<SystemLanguage> availableLanguages;
        public List<SystemLanguage> AvailableLanguages
        {
            get
            {
                return availableLanguages;
            }
        }

        [SerializeField]
        private List<SystemLanguage> displayLanguages;
        public List<SystemLanguage> DisplayLanguages
        {
            get
            {
                return displayLanguages;
            }
        }

        /// <summary>
        /// Rebuilt from scratch by each Init call.
        /// </summary>
        private Dictionary<string, string> localized;
        public SystemLanguage CurrentLanguage
        {
            get
            {
                return language;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.Localization;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description
        {
            get
            {
                return "[Localization] " + name;
            }
            set
            {
                name = value;
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.TranslateAll:
                    TranslateAll();
                    break;

                case Message.SettingsChanged:
                    GameSettingsParameter parameter = parameters.Get<GameSettingsParameter>(0);

                    if (parameter != GameSettingsParameter.Language)
                    {
                        break;
                    }

                    // The new language arrives as an int and is cast to SystemLanguage before the
                    // table is rebuilt.
                    language = (SystemLanguage)parameters.Get<int>(0);

                    Init();
                    break;
            }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        #region MonoBehaviour

        /// <summary>
        /// PSYGUI gets this localizer before Init runs. The LanguageChanged sent by Init here
        /// reaches only subscribers added before this point, since Start adds the UI later.
        /// </summary>
        private void Awake()
        {
            PSYGUI.SetLocalizer(this);

            SaveInstance();

            DontDestroyOnLoad(this);

            language = Application.systemLanguage;

            if (!AvailableLanguages.Contains(language))
            {
                language = SystemLanguage.English;
            }

            Init();
        }

        private void Start()
        {
            // Links both ways with the UI: the UI receives LanguageChanged, and this object
            // receives TranslateAll and SettingsChanged.
            AddSubscriber((ISubscriber)StaticType.UI.Instance());

            StaticContainer.UI.AddSubscriber(this);
        }

        private void OnDestroy()
        {
            DeleteInstance();

            StaticContainer.UI.RemoveSubscriber(this);
        }

        private void TranslateAll()
        {
            // FindObjectOfType returns a single Canvas, so Texts under any other canvas are left
            // untouched. The true argument includes inactive children.
            Text[] texts = FindObjectOfType<Canvas>().GetComponentsInChildren<Text>(true);

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = texts[i].text.Translate();
            }

            Debug.Log(name + " Translated All: " + texts.Length);
        }
        #endregion

        /// <summary>
        /// For each item, uses the current language's text, or the English text when the item lacks
        /// it. Items with neither are left out, so Localize returns their key. A key that appears
        /// twice logs an error and keeps the first text.
        /// </summary>
        private void Init()
        {
            localized = new Dictionary<string, string>();

            for (int i = 0; i < Items.Count; i++)
            {
                LocalizedItem item = Items[i];

                item.Init();

                SystemLanguage key = language;

                if (!item.Translated.ContainsKey(key))
                {
                    key = SystemLanguage.English;
                }

                string value = string.Empty;

                if (item.Translated.TryGetValue(key, out value))
                {
                    if (localized.ContainsKey(item.Key))
                    {
                        Debug.LogErrorFormat(this, "Localization contains '{0}' as '{1}'", item.Key, localized[item.Key]);
                    }
                    else
                    {
                        localized.Add(item.Key, value);
                    }
                }
            }

            Debug.Log(name + " inited: " + language.ToString().FormatString("color:magenta"));
            Event(Message.LanguageChanged);
        }

        public bool TryLocalize(string key, out string value)
        {
            bool success = localized.TryGetValue(key, out value);
            return success;
        }

        public bool CanLocalize(string text)
        {
            string temp = string.Empty;
            return TryLocalize(text, out temp);
        }

        /// <summary>
        /// Missing keys fall back to the input, so Localize("Play") returns "Play" when no entry
        /// exists.
        /// </summary>
        public string Localize(string text)
        {
            string value = string.Empty;

            if (TryLocalize(text, out value))
            {
                return value;
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Formats the translated text with one argument. When the key is missing, the key itself
        /// is used as the format string.
        /// </summary>
        public string Localize(string text, object value)
        {
            return string.Format(Localize(text), value);
        }
    }
}
