/// <summary>
/// Holds one language's general texts: an investment explanation and three investment descriptions.
/// </summary>
public class GeneralTexts {
	public string language;

	public string investmentGeneralExplanation;
	public string investmentDescriptionInformatievoorziening;
	public string investmentDescriptionHelpdeskContact;
	public string investmentDescriptionKetensamenwerking;
}
