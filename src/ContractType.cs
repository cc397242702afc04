/// <summary>
/// Contract kinds; ContractShop casts its navigation integer variable to this.
/// </summary>
public enum ContractType {
	Arbeidskracht,
	Leverancier,
	Transporteur
}
