/*
 * Singleton inbox that keeps phone messages newest first, spawns a row for each at the top of the
 * parent, and tracks which messages are unread. Unread changes are published as previous and new
 * counts, which OfficePhoneUI listens to. Messages from the phoneMessageAvailable event arrive
 * unread, while status request messages are added as already read. The lists are created only on
 * round start, so adding messages requires a round to have started.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhoneInboxUI : GTSingletonBehaviour<PhoneInboxUI>
{
  public GameObject noMessagesVisual;
  public Transform inboxEntryParent;
  public GameObject inboxEntryPrefab;
  public GameObject weekDividerPrefab;

  public delegate void UnreadMessagesCountChanged(int prevUnread, int newUnread);

  public UnreadMessagesCountChanged onUnreadMessagesCountChanged;

  private List<PhoneMessage> phoneMessages;
  private HashSet<PhoneMessage> unreadMessages;
  private List<PhoneInboxEntry> inboxEntries;

  protected override void OnSingletonInitialize()
  {
		GTSingletonBehaviour<GameEvents>.I.onRoundStarted += this.OnRoundStarted;
		GTSingletonBehaviour<GameEvents>.I.onPhoneMessageAvailable += this.OnPhoneMessageAvailable;
	}

  private void OnRoundStarted()
  {
    phoneMessages = new List<PhoneMessage>();
    unreadMessages = new HashSet<PhoneMessage>();
    inboxEntries = new List<PhoneInboxEntry>();
    foreach (Transform child in inboxEntryParent)
    {
      Destroy(child.gameObject);
    }
    // Announces zero unread after the reset so listeners turn their indicators off.
    onUnreadMessagesCountChanged?.Invoke(0, unreadMessages.Count);
  }

  private void OnPhoneMessageAvailable(PhoneMessage phoneMessage)
  {
    AddPhoneMessage(phoneMessage, true);
  }

  private void AddPhoneMessage(PhoneMessage phoneMessage, bool markAsUnread)
  {
    if (inboxEntries.Count > 0)
    {
      // A week divider is added when the newest row's week differs from the clock's current week.
      // The divider moves to the top first and the new row after it, giving new row, divider, then
      // older rows.
      if (inboxEntries[0].Date.Week != GTSingletonBehaviour<GameClock>.I.Date.Week)
      {
        GameObject weekDivider = Instantiate(weekDividerPrefab, inboxEntryParent);
        weekDivider.transform.SetSiblingIndex(0);
        weekDivider.GetComponent<PhoneWeekDivider>().Setup(GTSingletonBehaviour<GameClock>.I.Date.Week);
      }
    }
    phoneMessages.Insert(0, phoneMessage);
    if (markAsUnread)
    {
      unreadMessages.Add(phoneMessage);
    }
    GameObject entryObject = Instantiate(inboxEntryPrefab, inboxEntryParent);
    entryObject.transform.SetSiblingIndex(0);
    PhoneInboxEntry entry = entryObject.GetComponent<PhoneInboxEntry>();
    entry.Setup(phoneMessage);
    entry.MarkAsRead(!markAsUnread);
    inboxEntries.Insert(0, entry);
    if (markAsUnread)
    {
      // The previous count is derived as one less than the set size after adding.
      onUnreadMessagesCountChanged?.Invoke(unreadMessages.Count - 1, unreadMessages.Count);
    }
  }

  public void Open()
  {
    // Only toggles the empty-inbox visual.
    noMessagesVisual.SetActive(phoneMessages.Count == 0);
  }

  public void AddStatusRequestMessage(PhoneMessage phoneMessage)
  {
    AddPhoneMessage(phoneMessage, false);
  }

  public void ShowMessage(PhoneMessage phoneMessage)
  {
    GTSingletonBehaviour<PhoneUI>.I.OpenMessage(phoneMessage);

    // Only a message that is still unread changes the count; reopening a read message fires no
    // event.
    if (unreadMessages.Contains(phoneMessage))
    {
      unreadMessages.Remove(phoneMessage);
      onUnreadMessagesCountChanged?.Invoke(unreadMessages.Count + 1, unreadMessages.Count);
    }
  }
}
