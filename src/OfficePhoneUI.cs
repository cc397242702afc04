/*
 * Turns the office phone's unread-message visuals on when the inbox reports more unread messages.
 * It turns them off when the count reaches zero or once screenOnAfterMessageSeconds have passed
 * since the last increase. The four lists switch together: the active lists follow the on state
 * and the inactive lists its opposite.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficePhoneUI : MonoBehaviour
{
  public List<GameObject> activeOnUnreadMessages;
  public List<MonoBehaviour> activeComponentOnUnreadMessages;
  public List<GameObject> inactiveOnUnreadMessages;
  public List<MonoBehaviour> inactiveComponentOnUnreadMessages;

  public float screenOnAfterMessageSeconds = 20;
  private float startTime;
  private bool screenIsOn = false;

  private void Awake()
  {
    GTSingletonBehaviour<PhoneInboxUI>.I.onUnreadMessagesCountChanged += OnUnreadMessagesCountChanged;
  }

  private void OnUnreadMessagesCountChanged(int prevUnread, int newUnread)
  {
    if (newUnread > prevUnread)
    {
      SetUnreadVisuals(true);
    }
    if (newUnread == 0)
    {
      SetUnreadVisuals(false);
    }
  }

  private void Update()
  {
    // Example: with the default 20 seconds, a message at Time.time 100 turns the visuals off on
    // the first frame at or after 120, even if the message is still unread.
    if (screenIsOn && Time.time - startTime >= screenOnAfterMessageSeconds)
    {
      SetUnreadVisuals(false);
    }
  }

  public void OpenPhoneInbox()
  {
    GTSingletonBehaviour<PhoneUI>.I.OpenInbox();
  }

  private void SetUnreadVisuals(bool on)
  {
    if (on)
    {
      // Only switching on restarts the timer.
      startTime = Time.time;
    }
    screenIsOn = on;
    activeOnUnreadMessages.ForEachItem(i => i.SetActive(on));
    activeComponentOnUnreadMessages.ForEachItem(i => i.enabled = on);
    inactiveOnUnreadMessages.ForEachItem(i => i.SetActive(!on));
    inactiveComponentOnUnreadMessages.ForEachItem(i => i.enabled = !on);
  }
}
