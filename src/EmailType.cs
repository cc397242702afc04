/// <summary>
/// Kinds of email, with None as the zero default value.
/// </summary>
public enum EmailType {
	None,
	Personal
}
