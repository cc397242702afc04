/*
 * Shows a week number label, for example Setup(3) gives "Week 3".
 */
using TMPro;
using UnityEngine;

public class PhoneWeekDivider : MonoBehaviour
{
    public TMP_Text weekText;

    public void Setup(int week)
    {
        weekText.text = "Week " + week;
    }
}
