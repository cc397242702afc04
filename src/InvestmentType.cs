/// <summary>
/// The three kinds of investment, matching the field groups in Investment.
/// </summary>
public enum InvestmentType {
	InformatieBron,
	HelpdeskContact,
	Ketensamenwerking
}
