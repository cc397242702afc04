/// <summary>
/// A DateTask whose Execute calls EndIncident on the IncidentState given at construction.
/// </summary>
public class IncidentEndTask : DateTask {
	public IncidentState incidentState;

	public IncidentEndTask(Date date, IncidentState incidentState) : base(date) {
		this.incidentState = incidentState;
	}

	public override void Execute() {
		incidentState.EndIncident();
	}
}
