using GameToolkit.Localization;
using UnityEngine;

/// <summary>
/// Helpers for localized texts.
/// </summary>
public static class GTLocalization
{
    /// <summary>
    /// A localized text that holds the same plain string in every language, for texts made at run time.
    /// </summary>
    public static LocalizedText Create(string text)
    {
        LocalizedText localizedText = ScriptableObject.CreateInstance<LocalizedText>();
        localizedText.name = text;
        localizedText.SetLocaleValue(Localization.Instance.CurrentLanguage, text);
        return localizedText;
    }
}
