/// <summary>
/// A DateTask whose Execute calls SendEndEmail on the IncidentState given at construction.
/// </summary>
public class IncidentEndEmailTask : DateTask {
	public IncidentState incidentState;

	public IncidentEndEmailTask(Date date, IncidentState incidentState) : base(date) {
		this.incidentState = incidentState;
	}

	public override void Execute() {
		incidentState.SendEndEmail();
	}
}
