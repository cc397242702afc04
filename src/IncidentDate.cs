using System;

// Either a fixed date (week, day), or dynamic: the day on which the 'iteration'-th unit is scheduled
// for the contract of contractType and buildingMaterial, moved by 'offset' days
[Serializable]
public class IncidentDate {
	public bool isDynamic;

	public int week;
	public int day;

	public ContractType? contractType;
	public BuildingMaterial? buildingMaterial;
	public int iteration;
	public int offset;
}
