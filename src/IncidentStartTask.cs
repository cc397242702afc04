/// <summary>
/// A DateTask whose Execute calls StartIncident on the IncidentState given at construction.
/// </summary>
public class IncidentStartTask : DateTask {
	public IncidentState incidentState;

	public IncidentStartTask(Date date, IncidentState incidentState) : base(date) {
		this.incidentState = incidentState;
	}

	public override void Execute() {
		incidentState.StartIncident();
	}
}
