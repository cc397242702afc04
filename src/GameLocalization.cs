/*
 * Maps game enums to LocalizedText through dictionaries filled in the inspector. Dates are handed
 * to their own formatting methods. It also builds singular or plural unit suffixes and
 * natural-language lists joined with commas and a final " en ".
 */
using System.Collections.Generic;
using GameToolkit;
using GameToolkit.Localization;

public class GameLocalization : GTSingletonBehaviour<GameLocalization>
{
    /// <summary>
    /// Each Localize overload indexes one of these dictionaries directly, so an enum value without
    /// an entry throws KeyNotFoundException instead of returning a fallback.
    /// </summary>
    public Dictionary<BuildingMaterial, LocalizedText> buildingMaterialDictionary;
    public Dictionary<ContractType, LocalizedText> contractTypeDictionary;
    public Dictionary<ContractType, LocalizedText> contractTypePluralDictionary;
    public Dictionary<Weekday, LocalizedText> weekdayDictionary;
    public Dictionary<Weekday, LocalizedText> weekdayShortDictionary;
    public Dictionary<KPI, LocalizedText> kpiDictionary;

    protected override void OnSingletonInitialize()
    {
    }

    public LocalizedText Localize(BuildingMaterial buildingMaterial)
    {
        return buildingMaterialDictionary[buildingMaterial];
    }

    public LocalizedText Localize(ContractType contractType)
    {
        return contractTypeDictionary[contractType];
    }

    public LocalizedText Localize(Weekday weekday)
    {
        return weekdayDictionary[weekday];
    }

    public LocalizedText LocalizeShort(Weekday weekday)
    {
        return weekdayShortDictionary[weekday];
    }

    public string Localize(Date date)
    {
        return date.ToReadableString();
    }

    public string LocalizeShort(Date date)
    {
        return date.ToReadableStringShort();
    }

    public LocalizedText Localize(KPI kpi)
    {
        return kpiDictionary[kpi];
    }

    /// <summary>
    /// Building materials have no plural table, so the singular text is returned.
    /// </summary>
    public LocalizedText LocalizePlural(BuildingMaterial buildingMaterial)
    {
        return Localize(buildingMaterial);
    }

    public LocalizedText LocalizePlural(ContractType contractType)
    {
        return contractTypePluralDictionary[contractType];
    }

    /// <summary>
    /// Only exactly 1 takes the singular; 0, negatives and larger counts take the plural. The
    /// leading space lets callers append the word straight after a number.
    /// </summary>
    public string DayOrDays(int value)
    {
        return value == 1 ? " dag" : " dagen";
    }

    public string StorageSlotOrSlots(int value)
    {
        return value == 1 ? " opslagplaats" : " opslagplaatsen";
    }

    public string UnitOrUnits(int value)
    {
        return value == 1 ? " eenheid" : " eenheden";
    }

    /// <summary>
    /// Items between the first and the last are preceded by ", ", and the last of two or more items
    /// by " en ". For ["a","b","c"] this gives "a", then ", b", then " en c", so "a, b en c";
    /// ["a","b"] gives "a en b"; a single item gets no separator.
    /// </summary>
    public string LocalizeList<T>(List<T> list, System.Func<T, string> selector)
    {
        // When IsNullOrEmpty reports true, an empty string is returned without calling selector.
        if (list.IsNullOrEmpty())
        {
            return "";
        }

        string str = "";
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0 && i < list.Count - 1)
            {
                str += ", ";
            }

            if (list.Count > 1 && i == list.Count - 1)
            {
                str += " en ";
            }

            str += selector(list[i]);
        }

        return str;
    }
}
