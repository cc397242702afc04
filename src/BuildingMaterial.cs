/// <summary>
/// Names the three building materials keyed by styles, schedule lines and counts.
/// </summary>
public enum BuildingMaterial {
	PrefabWanden,
	Isolatie,
	Gevelstenen
}
