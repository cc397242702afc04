/// <summary>
/// Pairs a message text with the contract state it concerns.
/// </summary>
public class PhoneMessage {
	public ContractState contractState;
	public string message;

	public PhoneMessage(ContractState contractState, string message) {
		this.contractState = contractState;
		this.message = message;
	}
}
