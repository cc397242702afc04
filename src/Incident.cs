/*
 * Serialized description of one incident: when it starts, ends and is announced, which emails and
 * phone messages go with it, and which contracts or storage slots it affects.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Incident {
	public string ID;
	public string name;
	public string sender;
	public EmailType emailType;

	public IncidentType incidentType;

	public IncidentDate startDate;
	public IncidentDate endDate;
	public int announcementDaysBefore;

	public int percentage;
	public bool hasEffectOnScoring;
	public bool skippedIfKetensamenwerkingInvestment;

	public bool announcementEmailRevealsEndDate;
	public bool startEmailRevealsEndDate;

	public Email announcementEmail;
	public Email email;
	public Email endEmail;
	public Email skippedBecauseInvestmentEmail;

	public List<string> announcementPhoneMessages;
	public List<string> phoneMessages;

	public List<int> blockedStorageSlots;

	/// <summary>
	/// Contract IDs per contract kind; the object lists below are separate fields, so changing one
	/// list does not change the other.
	/// </summary>
	public List<string> arbeidskrachtContractIDs;
	public List<string> leverancierContractIDs;
	public List<string> transporteurContractIDs;

	// Set at load
	public List<ArbeidskrachtContract> arbeidskrachtContracts;
	public List<LeverancierContract> leverancierContracts;
	public List<TransporteurContract> transporteurContracts;
	public List<Contract> contracts;
}
