/// <summary>
/// A DateTask whose Execute calls AnnounceIncident on the IncidentState given at construction.
/// </summary>
public class IncidentAnnounceTask : DateTask {
	public IncidentState incidentState;

	public IncidentAnnounceTask(Date date, IncidentState incidentState) : base(date) {
		this.incidentState = incidentState;
	}

	public override void Execute() {
		incidentState.AnnounceIncident();
	}
}
