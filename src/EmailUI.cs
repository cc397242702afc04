/*
 * Fills four text fields with an email's title, sender, date and message; only the date goes
 * through GameLocalization before it is shown.
 */
using TMPro;
using UnityEngine;

public class EmailUI : GTSingletonBehaviour<EmailUI>
{
    [Header("References")]
    public TMP_Text titleText;
    public TMP_Text senderText;
    public TMP_Text dateText;
    public TMP_Text messageText;

    protected override void OnSingletonInitialize()
    {
    }

    public void ShowEmail(Email email)
    {
        titleText.text = email.title;
        senderText.text = email.sender;
        dateText.text = GameLocalization.I.Localize(email.date);
        messageText.text = email.message;
    }
}
