/*
 * Places reminders about incident e-mails on a row of per-day agenda entries when the difficulty
 * enables the agenda helper. Incident announcements, incident starts and the sending of end
 * e-mails arrive as game events. Each handler picks the entry on the incident's start date or on
 * the day after its end date. It then either adds a new element there or swaps the e-mail of the
 * element already held for that incident and side. OnRoundStarted has to run before these
 * handlers, because it sets helperEnabled and builds helperEntries. Each added element is passed
 * on to listeners through onAgendaElementAdded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AgendaHelper : ScheduleRowMiddle
{
    /// <summary>
    /// Holds the same objects as the base row's entries, cast to the helper type and indexed by
    /// date, so entry i belongs to day i.
    /// </summary>
    private List<AgendaHelperEntry> helperEntries;

    /// <summary>
    /// Read from the difficulty at each round start. While it is false, every incident handler
    /// returns at once, so the unbuilt list is never touched.
    /// </summary>
    private bool helperEnabled;
    public AgendaElementAdded onAgendaElementAdded;

    protected override void Awake()
    {
        base.Awake();
        GTSingletonBehaviour<GameEvents>.I.onIncidentAnnounced += OnIncidentAnnounced;
        GTSingletonBehaviour<GameEvents>.I.onIncidentStarted += OnIncidentStarted;
        // An ended incident's end e-mail is prepared and sent the next morning: the entry is made when it is sent
        GTSingletonBehaviour<GameEvents>.I.onEmailAvailable += email => GTSingletonBehaviour<GameState>.I.GetIncidentStates().Where(i => i.EndEmail == email).ForEach(OnIncidentEnded);
    }

    protected override void OnRoundStarted()
    {
        helperEnabled = GTSingletonBehaviour<GameState>.I.Difficulty.enableAgendaHelper;
        // When the helper is off, the entry objects are destroyed and the base setup is skipped,
        // which leaves the row empty.
        if (!helperEnabled)
        {
            foreach (Transform entry in entryParent)
            {
                GameObject.Destroy(entry.gameObject);
            }
            return;
        }

        base.OnRoundStarted();
        helperEntries = entries.Cast<AgendaHelperEntry>().ToList();
    }

    private void OnIncidentAnnounced(IncidentState incidentState)
    {
        if (!helperEnabled)
        {
            return;
        }

        Email email = incidentState.Incident.announcementEmail;

        if (email != null && !email.message.IsNullOrEmpty())
        {
            // The start-side element (isEnd false) goes on the start date, and the final true
            // marks its e-mail as one the entry's button may open.
            helperEntries[incidentState.StartDate].AddElementAndActivate(incidentState, false, email, incidentState.AnnouncementEmail, true);

            if (incidentState.Incident.announcementEmailRevealsEndDate)
            {
                // The end-side element goes on the day after the end date, so an EndDate of 4 puts
                // it on entry 5. It only reveals the date, so it is not marked as openable.
                helperEntries[incidentState.EndDate + 1].AddElementAndActivate(incidentState, true, email, incidentState.AnnouncementEmail, false);
            }
        }
    }

    private void OnIncidentStarted(IncidentState incidentState)
    {
        if (!helperEnabled)
        {
            return;
        }

        Email email = incidentState.Incident.email;

        if (email != null && !email.message.IsNullOrEmpty())
        {
            // if there's already an agenda helper entry for this incident (e.g. because of the announcement email), then change the email
            // otherwise, add a new entry
            if (helperEntries[incidentState.StartDate].HasEntry(incidentState, false))
                helperEntries[incidentState.StartDate].ChangeEmail(incidentState, false, email, incidentState.StartEmail, true);
            else
                helperEntries[incidentState.StartDate].AddElementAndActivate(incidentState, false, email, incidentState.StartEmail, true);

            // The start e-mail shown on the end day is likewise flagged false. Only a later end
            // e-mail, passed with true, makes that element openable.
            if (incidentState.Incident.startEmailRevealsEndDate)
            {
                // same as above
                if (helperEntries[incidentState.EndDate + 1].HasEntry(incidentState, true))
                    helperEntries[incidentState.EndDate + 1].ChangeEmail(incidentState, true, email, incidentState.StartEmail, false);
                else
                    helperEntries[incidentState.EndDate + 1].AddElementAndActivate(incidentState, true, email, incidentState.StartEmail, false);
            }
        }
    }

    private void OnIncidentEnded(IncidentState incidentState)
    {
        if (!helperEnabled)
        {
            return;
        }

        Email email = incidentState.Incident.endEmail;

        if (email != null && !email.message.IsNullOrEmpty())
        {
            // if there's already an agenda helper entry for this incident (e.g. because of the start email), then change the email
            // otherwise, add a new entry
            if (helperEntries[incidentState.EndDate + 1].HasEntry(incidentState, true))
                helperEntries[incidentState.EndDate + 1].ChangeEmail(incidentState, true, email, incidentState.EndEmail, true);
            else
                helperEntries[incidentState.EndDate + 1].AddElementAndActivate(incidentState, true, email, incidentState.EndEmail, true);
        }
    }

    /// <summary>
    /// Entries call this after adding an element, so row listeners receive both the entry and the
    /// new element.
    /// </summary>
    public void InternalOnElementAdded(AgendaHelperEntry helperEntry, AgendaHelperEntry.AgendaElement element)
    {
        onAgendaElementAdded?.Invoke(helperEntry, element);
    }

    public delegate void AgendaElementAdded(AgendaHelperEntry helperEntry, AgendaHelperEntry.AgendaElement element);
}
