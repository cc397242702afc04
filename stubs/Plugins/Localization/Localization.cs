// Stand-in for GameToolkit.Localization (the localization plug-in is not rebuilt here): the current language and its change event.
using System;

namespace GameToolkit.Localization
{
    public class Localization
    {
        private static Localization s_Instance;

        public static Localization Instance
        {
            get { return s_Instance ?? (s_Instance = new Localization()); }
        }

        private Language m_CurrentLanguage;

        /// <summary>
        /// Raised with the new language when CurrentLanguage changes.
        /// </summary>
        public event Action<Language> LocaleChanged;

        /// <summary>
        /// Starts as the first of LocalizationSettings.Instance.AvailableLanguages.
        /// </summary>
        public Language CurrentLanguage
        {
            get
            {
                if (m_CurrentLanguage == null)
                {
                    var languages = LocalizationSettings.Instance.AvailableLanguages;
                    m_CurrentLanguage = languages.Count > 0 ? languages[0] : null;
                }
                return m_CurrentLanguage;
            }
            set
            {
                if (value == CurrentLanguage) return;
                m_CurrentLanguage = value;
                LocaleChanged?.Invoke(value);
            }
        }
    }
}
