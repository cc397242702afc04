/*
 * Serialized data for one investment and its costs, with one group of fields per investment type,
 * marked by the headings below; the nullable materials can be left unset.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Investment {
	public string ID;
	public string name;
	public InvestmentType investmentType;
	public int costs;

	// Ketensamenwerking
	public BuildingMaterial? buildingMaterial;
	public int capacityLookaheadWeeks;
	public float regellastReductionPerAction;

	// Helpdesk contact
	public BuildingMaterial? helpdeskBuildingMaterial;
	public int freeStatusUpdatesAmount;

	// Informatiebron
	public List<string> incidentsAnnouncedImmediatelyIDs;

	// Set at load
	public List<Incident> incidentsAnnouncedImmediately;
}
