using UnityEngine;
using GameToolkit.Localization;

public class GTFormattedLocalizedText
{
    public LocalizedText LocalizedAsset;
    public string[] FormatArgs;

    /// <summary>
    /// Starts with no format args. A text containing a placeholder like {0} would make ToString
    /// throw FormatException.
    /// </summary>
    public static implicit operator GTFormattedLocalizedText(LocalizedText d)
    {
        var p = new GTFormattedLocalizedText();
        p.LocalizedAsset = d;
        p.FormatArgs = new string[] { };
        return p;
    }

    public static implicit operator GTFormattedLocalizedText(string d)
    {
        return GTLocalization.Create(d);
    }

    public override string ToString()
    {
        // Formats on every call, so the result follows LocalizedAsset.Value at that moment.
        return string.Format(LocalizedAsset.Value, FormatArgs);
    }
}

public static class LocalizedTextExtenstions
{
    public static GTFormattedLocalizedText Format(this LocalizedText asset, params string[] text)
    {
        // The copy keeps later changes to an array the caller passed in from altering the stored
        // args.
        string[] target = new string[text.Length];
        text.CopyTo(target, 0);

        return new GTFormattedLocalizedText()
        {
            LocalizedAsset = asset,
            FormatArgs = target
        };
    }
}
