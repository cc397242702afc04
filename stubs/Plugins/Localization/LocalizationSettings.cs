// Stand-in for GameToolkit.Localization (the localization plug-in is not rebuilt here): the languages the game offers.
using System.Collections.Generic;

namespace GameToolkit.Localization
{
    public class LocalizationSettings
    {
        private static LocalizationSettings s_Instance;

        public static LocalizationSettings Instance
        {
            get { return s_Instance ?? (s_Instance = new LocalizationSettings()); }
        }

        // The game's texts are Dutch; the host may add or replace languages.
        private readonly List<Language> m_AvailableLanguages = new List<Language> { new Language("Nederlands", "nl") };

        public List<Language> AvailableLanguages
        {
            get { return m_AvailableLanguages; }
        }
    }
}
