using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Scenario {
	public string name;
	public List<Difficulty> difficulties;

	public float startupWeeksTimeScale;
	public int storageCapacity;

	public bool investmentsEnabled;
	public int availableInvestmentCoins;
	public List<string> investmentIDs;

	public string arbeidskrachtPrefabWandenID;
	public string arbeidskrachtIsolatieID;
	public string arbeidskrachtGevelstenenID;
	public List<string> leverancierIDs;
	public List<string> transporteurIDs;
	public bool leveranciersHandleTransport;

	public List<Incident> incidents;

	public int staffBudget;
	public int transportBudget;
	public int productionBudget;
	public int ridesBudget;

	public int workloadThreshold1;
	public int workloadThreshold2;
	public int workloadThreshold3;
	public int workloadThreshold4;

	// Set at load
	public List<Investment> investments;
	public ArbeidskrachtContract arbeidskrachtPrefabWandenContract;
	public ArbeidskrachtContract arbeidskrachtIsolatieContract;
	public ArbeidskrachtContract arbeidskrachtGevelstenenContract;
	public List<LeverancierContract> leverancierContracten;
	public List<TransporteurContract> transporteurContracten;

	// True if the incident happens whatever contracts the player chooses, can't be prevented by an investment,
	// and has fixed (non dynamic) start and end dates
	public bool IncidentWillAlwaysHappen(Incident incident) {
		if (incident.startDate == null || incident.startDate.isDynamic) return false;
		if (incident.endDate == null || incident.endDate.isDynamic) return false;

		if (incident.incidentType == IncidentType.BlockedStorage) return true;

		if (incident.skippedIfKetensamenwerkingInvestment && investmentsEnabled && investments != null
			&& investments.Any(i => i.investmentType == InvestmentType.Ketensamenwerking
				&& incident.contracts.Any(c => c.buildingMaterial == i.buildingMaterial))) {
			return false;
		}

		// The arbeidskrachten are fixed for the scenario
		if (incident.arbeidskrachtContracts.Contains(arbeidskrachtPrefabWandenContract)
			|| incident.arbeidskrachtContracts.Contains(arbeidskrachtIsolatieContract)
			|| incident.arbeidskrachtContracts.Contains(arbeidskrachtGevelstenenContract)) {
			return true;
		}

		// Leveranciers and transporteurs are chosen per building material: always happens if every choice for a material is affected
		foreach (BuildingMaterial buildingMaterial in Enum.GetValues(typeof(BuildingMaterial))) {
			var leveranciers = leverancierContracten.Where(l => l.buildingMaterial == buildingMaterial).ToList();
			if (leveranciers.Count > 0 && leveranciers.All(l => incident.leverancierContracts.Contains(l))) {
				return true;
			}

			if (leveranciersHandleTransport) continue;

			var transporteurs = transporteurContracten.Where(t => t.buildingMaterial == buildingMaterial).ToList();
			if (transporteurs.Count > 0 && transporteurs.All(t => incident.transporteurContracts.Contains(t))) {
				return true;
			}
		}

		return false;
	}

	// The budget for a KPI, 0 if the KPI has no budget
	public int GetBudget(KPI kpi) {
		switch (kpi) {
			case KPI.StaffCost: return staffBudget;
			case KPI.TransportCost: return transportBudget;
			case KPI.ProductionCost: return productionBudget;
			case KPI.Rides: return ridesBudget;
			default: return 0;
		}
	}
}
