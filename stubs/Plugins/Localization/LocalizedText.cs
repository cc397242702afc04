// Stand-in for GameToolkit.Localization (the localization plug-in is not rebuilt here): a text asset holding one value per language.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameToolkit.Localization
{
    public class LocalizedText : ScriptableObject
    {
        [Serializable]
        public class LocaleItem
        {
            public Language Language;
            public string Value;
        }

        [SerializeField] private List<LocaleItem> m_LocaleItems = new List<LocaleItem>();

        /// <summary>
        /// The value for the current language, else the first value set, else the asset's name (where the
        /// text itself is missing).
        /// </summary>
        public string Value
        {
            get
            {
                var value = GetLocaleValue(Localization.Instance.CurrentLanguage);
                if (string.IsNullOrEmpty(value))
                {
                    var item = m_LocaleItems.Find(i => !string.IsNullOrEmpty(i.Value));
                    value = item == null ? null : item.Value;
                }
                return string.IsNullOrEmpty(value) ? name : value;
            }
        }

        /// <summary>
        /// The value set for this language, or null.
        /// </summary>
        public string GetLocaleValue(Language language)
        {
            var item = m_LocaleItems.Find(i => i.Language == language);
            return item == null ? null : item.Value;
        }

        public void SetLocaleValue(Language language, string value)
        {
            var item = m_LocaleItems.Find(i => i.Language == language);
            if (item == null)
            {
                item = new LocaleItem { Language = language };
                m_LocaleItems.Add(item);
            }
            item.Value = value;
        }

        public static implicit operator string(LocalizedText text)
        {
            return text == null ? null : text.Value;
        }
    }
}
