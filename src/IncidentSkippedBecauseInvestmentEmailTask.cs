/// <summary>
/// A DateTask that holds an IncidentState and an Investment, both fixed at construction. Its
/// Execute passes that Investment to the IncidentState's SendIncidentSkippedBecauseInvestmentEmail.
/// </summary>
public class IncidentSkippedBecauseInvestmentEmailTask : DateTask {
	public IncidentState incidentState;
	public Investment investmentPreventingIncident;

	public IncidentSkippedBecauseInvestmentEmailTask(Date date, IncidentState incidentState, Investment investmentPreventingIncident) : base(date) {
		this.incidentState = incidentState;
		this.investmentPreventingIncident = investmentPreventingIncident;
	}

	public override void Execute() {
		incidentState.SendIncidentSkippedBecauseInvestmentEmail(investmentPreventingIncident);
	}
}
