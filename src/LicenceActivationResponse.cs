// InvalidKey first: a response that was never filled in does not read as Activated
public enum LicenceActivationResponse {
	InvalidKey,
	Activated,
	LicenceExpired,
	TooManyActivations,
	Deactivated
}
