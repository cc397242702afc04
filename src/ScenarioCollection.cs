/*
 * Serializable root of the game's settings. It holds the list of scenarios alongside values kept
 * once for the whole collection: timing, building size, per-slot amounts, the deadline, the
 * contract and investment pools and the workload settings. deadline is the one field not read from
 * data; it is filled in at load.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ScenarioCollection {
	public List<Scenario> scenarios;

	public int buildWeeks;
	public int startupWeeks;
	public float weekInSeconds;
	public int buildingFloors;
	public int unitsPerFloor;
	public int capacityRevealMaxWeeks;
	public float workloadTimeScale;

	public int prefabWandenPerSlot;
	public int isolatiePerSlot;
	public int gevelstenenPerSlot;

	public int deadlineWeek;
	public int deadlineDay;

	// Set at load from deadlineWeek and deadlineDay
	public Date deadline;

	public List<ArbeidskrachtContract> arbeidskrachten;
	public List<LeverancierContract> leveranciers;
	public List<TransporteurContract> transporteurs;
	public List<Investment> investments;

	public RegellastConfig regellastConfig;
	public GeneralTexts generalTexts;
}
