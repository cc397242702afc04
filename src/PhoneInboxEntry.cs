/*
 * One inbox row for a phone message: Setup fills the title, contract name and current game date,
 * and a click asks the inbox to show the message and hides the unread markers.
 */
using TMPro;
using UnityEngine;

public class PhoneInboxEntry : MonoBehaviour
{
  public TMP_Text titleText;
  public TMP_Text contractNameText;
  public TMP_Text dateText;

	public GameObject[] activeWhenUnread;

	public Date Date { get; private set; }
	public PhoneMessage PhoneMessage { get; private set; }

	public void Setup(PhoneMessage phoneMessage)
	{
    this.PhoneMessage = phoneMessage;
    this.titleText.text = phoneMessage.message;
    this.contractNameText.text = phoneMessage.contractState.Contract.name;
    // Kept so PhoneInboxUI can compare the newest row's week with the clock when adding messages.
    this.Date = new Date(GTSingletonBehaviour<GameClock>.I.Date);
    this.dateText.text = GTSingletonBehaviour<GameLocalization>.I.LocalizeShort(this.Date);
    // Setup always shows the unread markers; PhoneInboxUI sets the actual read state right after
    // calling it.
    this.MarkAsRead(false);
	}

  public void OnClick()
  {
    GTSingletonBehaviour<PhoneInboxUI>.I.ShowMessage(this.PhoneMessage);
    this.MarkAsRead(true);
  }

  public void MarkAsRead(bool read)
  {
    activeWhenUnread.ForEachItem(i => i.SetActive(!read));
  }
}
