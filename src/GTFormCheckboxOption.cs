using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The checkbox of a <see cref="GTForm"/>: a toggle with its label.
/// </summary>
public class GTFormCheckboxOption : MonoBehaviour
{
    [Header("References")]
    public Toggle toggle;
    public TMP_Text label;
}
