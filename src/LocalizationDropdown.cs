/*
 * Fills a Dropdown with localized names of the available languages and keeps the selected option
 * and the current language in step.
 */
using System.Linq;
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class LocalizationDropdown : MonoBehaviour
{
    [SerializeField] private LocalizedText m_Languages;

    private void Start()
    {
        var languageList = LocalizationSettings.Instance.AvailableLanguages.Select(language => m_Languages.GetLocaleValue(language)).ToList();
        var languageDropdown = GetComponent<Dropdown>();
        // AddOptions appends, so option index matches AvailableLanguages index only if the
        // Dropdown starts with no options.
        languageDropdown.AddOptions(languageList);
        languageDropdown.onValueChanged.AddListener(_ => Localization.Instance.CurrentLanguage = LocalizationSettings.Instance.AvailableLanguages[languageDropdown.value]);
        // Set after the listener is attached, so a change to the value also passes through the
        // listener.
        languageDropdown.value = LocalizationSettings.Instance.AvailableLanguages.IndexOf(Localization.Instance.CurrentLanguage);
    }
}
