/*
 * Pairs a localized text asset with format arguments that ToString fills in. LocalizedText
 * converts implicitly with no arguments, and the Format extension stores a copy of the caller's
 * array.
 */
using UnityEngine;
using GameToolkit.Localization;

public class GTFormattedLocalizedText
{
    public LocalizedText LocalizedAsset;
    public string[] FormatArgs;

    public static implicit operator GTFormattedLocalizedText(LocalizedText asset)
    {
        var formatted = new GTFormattedLocalizedText();
        formatted.LocalizedAsset = asset;
        formatted.FormatArgs = new string[] { };
        return formatted;
    }

    public static implicit operator GTFormattedLocalizedText(string text)
    {
        return GTLocalization.Create(text);
    }

    public override string ToString()
    {
        // The asset's value is the format string. Example: "Score: {0}" with arguments {"12"}
        // gives "Score: 12". A placeholder with no matching argument makes string.Format throw.
        return string.Format(LocalizedAsset.Value, FormatArgs);
    }
}

public static class LocalizedTextExtenstions
{
    public static GTFormattedLocalizedText Format(this LocalizedText asset, params string[] args)
    {
        string[] argsCopy = new string[args.Length];
        args.CopyTo(argsCopy, 0);

        return new GTFormattedLocalizedText()
        {
            LocalizedAsset = asset,
            FormatArgs = argsCopy
        };
    }
}
