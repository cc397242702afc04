/// <summary>
/// Stages of an incident, from not active through announced, started and ended.
/// </summary>
public enum IncidentStatus {
	NotActive,
	Scheduled,
	Announced,
	Started,
	Ended,
	EndEmailSent
}
