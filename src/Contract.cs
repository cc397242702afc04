/*
 * Serializable contract data: the base Contract holds identity, type, material, reliability,
 * request waiting times and per-day capacity, and three subclasses add their own cost fields.
 * TransporteurContract picks one of three transport prices by how many days ahead of execution the
 * transport was planned.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ArbeidskrachtContract : Contract {
	public int costPerTeam;

	public List<int> plannedPerDay;
}

[Serializable]
public class Contract {
	public string ID;
	public string name;

	public ContractType contractType;

	public BuildingMaterial buildingMaterial;
	public int reliability;
	public float waitingTimeStatusRequest;
	public float waitingTimeCapacityRequest;
	public List<int> capacityPerDay;
}

[Serializable]
public class LeverancierContract : Contract {
	public int productionCostPerUnit;
	public int transportCostPerUnit;
	public int storageCostPerNight;
}

[Serializable]
public class TransporteurContract : Contract {
	public int transportCost1DayAhead;
	public int transportCost2DaysAhead;
	public int transportCostMoreDaysAhead;

	public int GetTransportCost(Date planDate, Date executionDate) {
		// The Date difference converts implicitly to int. For example, plan day 3 and execution
		// day 5 give 2, which returns the two-days price. Zero or negative gaps fall into the
		// one-day price.
		int daysAhead = executionDate - planDate;

		if (daysAhead <= 1) return transportCost1DayAhead;
		if (daysAhead <= 2) return transportCost2DaysAhead;

		return transportCostMoreDaysAhead;
	}
}
