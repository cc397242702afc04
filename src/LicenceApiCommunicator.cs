/*
 * Sends JSON POST requests to a licence web API from Unity coroutines and passes the results to
 * caller-supplied callbacks. ValidateLicence and RevokeLicence build their request bodies and
 * delegate to SendRequest, which serialises the body with JsonUtility, builds the request through
 * CreatePostRequest and waits for it. On a 200 or 204 response it checks an ECDSA secp256k1
 * signature from the X-Signature header over the raw body, then deserialises the body. Revocation
 * skips that signature check. Any other status is checked for a JSON content type, parsed as an
 * ErrorResponse and thrown, and every exception is routed to the error callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

public class LicenceApiCommunicator {
	/// <summary>
	/// Marked Serializable so that JsonUtility maps these public fields by name into the JSON
	/// request body.
	/// </summary>
	[Serializable]
	public class LicenceValidationRequest {
		public string hashedLicenceKey;
		public string deviceId;
		public string deviceName;
		public string deviceDescription;
	}

	/// <summary>
	/// Filled by JsonUtility.FromJson, and fields missing from the JSON keep their defaults; the
	/// time values stay as strings here.
	/// </summary>
	[Serializable]
	public class LicenceValidationResponse {
		public string licenceStatus;
		public string activationTime;
		public string currentTime;
		public string validUntil;
		public long offlineSeconds;
		public string owner;
	}

	public enum LicenceValidationStatus {
		VALID,
		INVALID,
		EXPIRED,
		TOO_MANY_ACTIVATIONS
	};

	[Serializable]
	public class LicenceRevokeRequest {
		public string hashedLicenceKey;
		public string deviceId;
	}

	/// <summary>
	/// The body shape expected on non-success statuses; CheckForErrors copies its code and message
	/// into the exception it throws.
	/// </summary>
	[Serializable]
	public class ErrorResponse {
		public ErrorDetails error;

		[Serializable]
		public class ErrorDetails {
			public string code;
			public string message;
			public string target;
			public string trace;
		}
	}

	/// <summary>
	/// Response type for RevokeLicence; it meets the new() constraint, so an empty success body
	/// still yields an instance.
	/// </summary>
	[Serializable]
	public class Empty {}

	/// <summary>
	/// A bit-flag set where 0 means full processing, including signature verification.
	/// </summary>
	public enum APIRequestProcessingFlags {
		SKIP_SIGNATURE_VERIFICATION = 1 << 0
	}

	private readonly string _apiUrl;
	private readonly int _timeout;
	private readonly BigInteger _signaturePublicKeyX;
	private readonly BigInteger _signaturePublicKeyY;

	private static readonly string SIGNATURE_HEADER = "X-Signature";

	public LicenceApiCommunicator(string apiUrl, int timeout, string signaturePublicKeyX, string signaturePublicKeyY) {
		this._apiUrl = apiUrl;
		this._timeout = timeout;

		// The sign argument 1 reads the decoded bytes as an unsigned big-endian magnitude, so a
		// set top bit never makes a coordinate negative. Invalid Base64 throws here, at
		// construction.
		this._signaturePublicKeyX = new BigInteger(1, Convert.FromBase64String(signaturePublicKeyX));
		this._signaturePublicKeyY = new BigInteger(1, Convert.FromBase64String(signaturePublicKeyY));
	}

	public IEnumerator ValidateLicence(LicenceValidationRequest validationRequest, Action<LicenceValidationResponse> responseHandler, Action<Exception> errorHandler) {
		// Yielding the nested IEnumerator lets Unity's coroutine runner step through SendRequest
		// as part of this coroutine.
		yield return SendRequest(validationRequest, "licence/validate", responseHandler, errorHandler);
	}

	public IEnumerator RevokeLicence(string hashedLicenceKey, string deviceId, Action<Empty> responseHandler, Action<Exception> errorHandler) {
		// Sent with SKIP_SIGNATURE_VERIFICATION, so a success body is deserialised into Empty
		// without a signature check.
		yield return SendRequest(new LicenceRevokeRequest {
			hashedLicenceKey = hashedLicenceKey,
			deviceId = deviceId
		}, "licence/revoke", responseHandler, errorHandler, APIRequestProcessingFlags.SKIP_SIGNATURE_VERIFICATION);
	}

	/// <summary>
	/// Results reach the caller only through the two callbacks. R needs new() so that an empty
	/// success body can still produce a response object.
	/// </summary>
	protected IEnumerator SendRequest<T, R>(T requestBody, string resourcePath, Action<R> responseHandler, Action<Exception> errorHandler, APIRequestProcessingFlags flags = (APIRequestProcessingFlags) 0)
		where T : new()
		where R : new() {
		string requestBodyString = JsonUtility.ToJson(requestBody);
		UnityWebRequest licenceAPIRequest = CreatePostRequest(requestBodyString, _apiUrl + resourcePath);

		Debug.Log($"{nameof(LicenceApiCommunicator)}: Sending Http request to '{licenceAPIRequest.url}'");

		yield return licenceAPIRequest.SendWebRequest();

		try {
			// The send is awaited before this try because C# forbids yield return inside a try
			// that has a catch. From here on, exceptions go to errorHandler instead of escaping
			// the coroutine.
			string responseBodyString = licenceAPIRequest.downloadHandler.text;
			Debug.Log($"{nameof(LicenceApiCommunicator)}: Received response:\n{responseBodyString}");

			// Only 200 and 204 count as success; every other code takes the error path.
			switch (licenceAPIRequest.responseCode) {
				case 200:
				case 204:
					if ((flags & APIRequestProcessingFlags.SKIP_SIGNATURE_VERIFICATION) == 0) {
						// Verification runs before parsing, so a body that fails it never reaches
						// responseHandler.
						bool signatureVerified = VerifySignature(licenceAPIRequest);
						Debug.Log("Response Signature verified: " + signatureVerified);
						if (!signatureVerified) {
							throw new LicenceApiCommmunicatorException("signature.invalid", "The signature could not be verified");
						}
					}

					// An empty body, as a 204 may have, gives a default-constructed R instead of
					// being parsed.
					if (!responseBodyString.IsNullOrEmpty()) {
						R response = JsonUtility.FromJson<R>(responseBodyString);
						responseHandler(response);
					}
					else {
						responseHandler(new R());
					}

					yield break;

				default:
					// Checking the content type first turns a non-JSON error body into a clear
					// error code instead of a JSON parse failure.
					CheckContentType(licenceAPIRequest);
					// CheckForErrors always throws, so the error is handled by the catch blocks
					// below.
					CheckForErrors(responseBodyString);
					break;
			}
		}
		catch (LicenceApiCommmunicatorException exception) {
			Debug.LogError($"{nameof(LicenceApiCommunicator)}: Got an error from the API: {exception.Code}: {exception.Message}");
			errorHandler(exception);
		}
		catch (Exception exception) {
			// This branch catches parse failures, a missing signature header and exceptions thrown
			// by responseHandler itself, and logs the full stack trace.
			Debug.LogError($"{nameof(LicenceApiCommunicator)}: Unexpected error while processing the response: {exception.Message}");
			Debug.LogException(exception);
			errorHandler(exception);
		}
	}

	protected UnityWebRequest CreatePostRequest(string requestBody, string url) {
		byte[] postData = GetBytes(requestBody);
		// DownloadHandlerBuffer keeps the body in memory, so both its text and its raw bytes are
		// available for logging, parsing and verification; timeout is in seconds.
		UnityWebRequest request = new UnityWebRequest {
			url = url,
			method = "POST",
			uploadHandler = new UploadHandlerRaw(postData) {contentType = "application/json"},
			downloadHandler = new DownloadHandlerBuffer(),
			timeout = _timeout,
		};
		request.SetRequestHeader("Content-Type", "application/json");
		return request;
	}

	protected byte[] GetBytes(string data) {
		return Encoding.UTF8.GetBytes(data.ToCharArray());
	}

	protected void CheckForErrors(string responseBodyString) {
		ErrorResponse errorResponse = JsonUtility.FromJson<ErrorResponse>(responseBodyString);
		throw new LicenceApiCommmunicatorException(errorResponse.error.code, errorResponse.error.message);
	}

	protected void CheckContentType(UnityWebRequest www, string expectedContentType = "application/json") {
		// The comparison is exact, so for example "application/json; charset=utf-8" does not equal
		// "application/json" and is rejected as invalidContentType.
		string contentType = www.GetResponseHeader("Content-Type");

		if (contentType.IsNullOrEmpty()) {
			throw new LicenceApiCommmunicatorException("missingContentType", "Invalid response: \"Content-Type\" was not found in the response headers of UnityWebRequest");
		}
		else if (contentType != expectedContentType) {
			throw new LicenceApiCommmunicatorException("invalidContentType", "Expected Content-Type was '" + expectedContentType + "', but got '" + contentType + "' in UnityWebRequest");
		}
	}

	private bool VerifySignature(UnityWebRequest www) {
		// The signature is checked against the raw response bytes, exactly as received, not
		// against the decoded text.
		byte[] message = www.downloadHandler.data;
		// A missing header makes GetResponseHeader return null, and Convert.FromBase64String then
		// throws ArgumentNullException, which SendRequest reports through its generic catch.
		byte[] signature = Convert.FromBase64String(www.GetResponseHeader(SIGNATURE_HEADER));
		return VerifySignature(message, signature, _signaturePublicKeyX, _signaturePublicKeyY);
	}

	private static bool VerifySignature(byte[] message, byte[] signature, BigInteger publicKeyX, BigInteger publicKeyY) {
		// The secp256k1 domain parameters are rebuilt from BouncyCastle's named-curve table on
		// every call.
		X9ECParameters curveParameters = ECNamedCurveTable.GetByName("secp256k1");
		ECDomainParameters domainParams = new ECDomainParameters(curveParameters.Curve, curveParameters.G, curveParameters.N, curveParameters.H, curveParameters.GetSeed());

		ECPublicKeyParameters keyParameters = new ECPublicKeyParameters(curveParameters.Curve.CreatePoint(publicKeyX, publicKeyY), domainParams);

		// SHA-256withECDSA hashes the message itself, so the raw bytes are fed in and the
		// signature is expected in DER-encoded form.
		ISigner signer = SignerUtilities.GetSigner("SHA-256withECDSA");
		// Passing false puts the signer in verification mode, using the public key point.
		signer.Init(forSigning: false, keyParameters);
		signer.BlockUpdate(message, 0, message.Length);

		return signer.VerifySignature(signature);
	}
}

[Serializable]
public class LicenceApiCommmunicatorException : Exception {
	/// <summary>
	/// Either the API's error code or a local one such as signature.invalid or missingContentType.
	/// </summary>
	public string Code { get; private set; }

	public LicenceApiCommmunicatorException(string code) {
		Code = code;
	}

	public LicenceApiCommmunicatorException(string code, string message) : base(message) {
		Code = code;
	}

	public LicenceApiCommmunicatorException(string code, string message, Exception inner) : base(message, inner) {
		Code = code;
	}
}
