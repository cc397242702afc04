/*
 * Represents one day cell of the agenda row, which collects elements that each tie an incident and
 * a start or end side to an e-mail. The owning AgendaHelper calls Setup, then
 * AddElementAndActivate or ChangeEmail as incidents progress. Every change rebuilds the tooltip,
 * icons and button state through UpdateTooltip, which also reruns at each day start. Clicking
 * opens the e-mail overlay and, one frame later, the processed e-mail of the most recently added
 * element that has a proper e-mail.
 */
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class AgendaHelperEntry : ScheduleRowEntry
{
    /// <summary>
    /// Hidden by Setup and shown once the first element is added.
    /// </summary>
    public GameObject activator;
    public Button button;
    public GTTooltipArea tooltipArea;
    public GameObject emailIcon;
    public GameObject infoIcon;
    public GTOverlayDefinition emailOverlay;
    public LocalizedText tooltip;
    public LocalizedText tooltipSingle;
    public LocalizedText startIncidentTooltip;
    public LocalizedText endIncidentTooltip;

    private AgendaHelper agendaHelper;
    private List<AgendaElement> agendaElements;

    private void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onDayStarted += OnDayStarted;
    }

    public void OnDestroy()
    {
        // Removes the handler only while the event still has subscribers.
        if (GTSingletonBehaviour<GameEvents>.I.onDayStarted != null)
            GTSingletonBehaviour<GameEvents>.I.onDayStarted -= OnDayStarted;
    }

    public override void Setup(ScheduleRowMiddle scheduleRow, Date date)
    {
        base.Setup(scheduleRow, date);
        activator.SetActive(false);
        // The row passed in must be an AgendaHelper, or this cast throws.
        agendaHelper = (AgendaHelper)scheduleRow;
        // A fresh list on every Setup drops any elements from an earlier round.
        agendaElements = new List<AgendaElement>();
    }

    public void AddElementAndActivate(IncidentState incidentState, bool isEnd, Email email, Email processedEmail, bool hasProperEmail)
    {
        var element = new AgendaElement { email = email, incidentState = incidentState, processedEmail = processedEmail, isEndOfIncident = isEnd, hasProperEmail = hasProperEmail };
        agendaElements.Add(element);
        // With exactly one element the single-item tooltip is used, otherwise the plural one.
        // ChangeEmail keeps the count, so only adding updates this choice.
        tooltipArea.tooltipText = (agendaElements.Count == 1) ? tooltipSingle : tooltip;
        activator.SetActive(true);
        UpdateTooltip();
        agendaHelper.InternalOnElementAdded(this, element);
    }

    public void ChangeEmail(IncidentState incidentState, bool isEnd, Email newEmail, Email newProcessedEmail, bool hasProperEmail)
    {
        // Looks up the element by incident and side, the same pair HasEntry checks. If there are
        // duplicates, only the first is changed.
        var element = agendaElements.Find(e => e.incidentState == incidentState && e.isEndOfIncident == isEnd);

        if(element == null)
        {
            Debug.LogError($"Tried to change email of agendahelper, entry not found: incident '{incidentState.Incident.name}' isEnd: {isEnd}");
            return;
        }

        element.email = newEmail;
        element.processedEmail = newProcessedEmail;
        element.hasProperEmail = hasProperEmail;
        UpdateTooltip();
    }

    public bool HasEmail(Email email)
    {
        return agendaElements.Exists(e => e.email == email);
    }

    public bool HasEntry(IncidentState incidentState, bool isEnd)
    {
        return agendaElements.Exists(e => e.incidentState == incidentState && e.isEndOfIncident == isEnd);
    }

    private void OnDayStarted(Date date)
    {
        // Rebuilds each day from the incident's current state. The check skips cells with no
        // elements and cells not yet set up.
        if (!agendaElements.IsNullOrEmpty())
            UpdateTooltip();
    }

    private void UpdateTooltip()
    {
        string tooltipText = "";
        for (int i = 0; i < agendaElements.Count; i++)
        {
            var element = agendaElements[i];
            var localizedText = element.isEndOfIncident ? endIncidentTooltip : startIncidentTooltip;
            // The raw e-mail is prepared against its incident to get the title and sender that go
            // into the text.
            var email = element.email.Prepare(element.incidentState);
            if (i > 0)
                tooltipText += "\n\n";
            tooltipText += localizedText.Format(email.title, email.sender);
        }

        bool anyProperEmail = agendaElements.Any(e => e.hasProperEmail);

        // The e-mail icon and a clickable button appear only if at least one element is openable;
        // otherwise the info icon shows.
        emailIcon.SetActive(anyProperEmail);
        infoIcon.SetActive(!anyProperEmail);
        button.enabled = anyProperEmail;
        // The tooltip receives the element count and the joined text, with blank lines between
        // elements.
        tooltipArea.arguments = new string[] { agendaElements.Count.ToString(), tooltipText };
    }

    public void OnClick()
    {
        GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(emailOverlay);
        // The last match wins. If both a start and a later end element are openable, the end one,
        // added later, is opened.
        var lastEntryWithEmail = agendaElements.FindLast(e => e.hasProperEmail);

        if (lastEntryWithEmail == null)
            return;

        // The e-mail is handed over on the next frame, after the overlay has been asked to show.
        GTRun.NextFrame(() => GTSingletonBehaviour<EmailUI>.I.ShowEmail(lastEntryWithEmail.processedEmail));
    }

    public class AgendaElement
    {
        public IncidentState incidentState;
        public bool isEndOfIncident;
        public Email email;
        public Email processedEmail;
        public bool hasProperEmail;
    }
}
