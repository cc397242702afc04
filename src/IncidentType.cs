/// <summary>
/// Kinds of effect an incident has, with Multiple for several.
/// </summary>
public enum IncidentType {
	NoDelivery,
	DelayedDelivery,
	EarlyDelivery,
	BlockedStorage,
	Multiple
}
