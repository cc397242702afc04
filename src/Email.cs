/*
 * Email data built from an incident and handed to game events. Prepare first fills the sender and
 * type from the incident when they are unset. It then returns a copy with variables replaced. Send
 * stamps the current clock date and raises onEmailAvailable, skipping empty messages.
 */
using System;
using System.Collections.Generic;
using GameToolkit.Localization;
using UnityEngine;

[Serializable]
public class Email {
	public string title;
	public string message;
	public string sender;
	public EmailType? emailType;

	public Date date;

	public Email() { }

	/// <summary>
	/// The date is not copied and stays at its default until Send sets it.
	/// </summary>
	public Email(Email email) {
		this.title = email.title;
		this.message = email.message;
		this.sender = email.sender;
		this.emailType = email.emailType;
	}

	// Return a new email (as copy) where all the variables have been replaced
	public Email Prepare(
		IncidentState incidentState,
		Dictionary<string, string> additionalReplacements = null
	) {
		Incident incident = incidentState.Incident;

		// Initialize from incident
		if (sender.IsNullOrEmpty())
			sender = incident.sender;
		// This changes the template instance itself, not only the copy. A null emailType does not
		// equal None, so it stays null.
		if (emailType == EmailType.None)
			emailType = incident.emailType;

		return new Email
			   {
				   date = date,
				   emailType = emailType,

				   title = incidentState.ReplaceVariables(title, additionalReplacements),
				   sender = incidentState.ReplaceVariables(sender, additionalReplacements),
				   message = incidentState.ReplaceVariables(message, additionalReplacements),
			   };
	}

	public void Send() {
		if (message.IsNullOrEmpty()) {
			Debug.Log("Email not sent because message was empty.");
			return;
		}

		date = new Date(GameClock.I.Date);
		GameEvents.I.onEmailAvailable?.Invoke(this);
	}
}
