using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One option of the radio buttons of a <see cref="GTForm"/>: a toggle with its label.
/// </summary>
public class GTFormRadioButtonOption : MonoBehaviour
{
    [Header("References")]
    public Toggle toggle;
    public TMP_Text label;
}
