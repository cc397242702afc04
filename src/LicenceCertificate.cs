/*
 * Holds one device's licence state as a Unity-serialisable record that round-trips through JSON,
 * with a salted hash over most fields to detect edits to the saved data. The licence key is stored
 * only as a Base64 SHA-256 digest. Dates live in NonSerialized DateTime fields, each with a
 * tick-string twin, because JsonUtility cannot serialise DateTime. DecodeFromString loads the
 * fields, rebuilds the dates from their ticks and passes its tamper result to CheckLicence, which
 * refreshes the witnessed time and hash unless tampered and recomputes the helper flags. IsValid
 * combines those cached flags with live checks.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

[Serializable]
public class LicenceCertificate {
	const string SALT = "YOUR_SALT_HERE";
	const string PREFS_KEY = "__licence__";

	/// <summary>
	/// The Base64 SHA-256 digest of the licence key, set by SetNameKeyPair; the plain key is not
	/// kept.
	/// </summary>
	public string encodedKey;

	[Header("Names")]
	public string deviceName; // Device name (user input)
	public string deviceInfo; // A description of the device (generated)
	public string deviceID;   // Unique device Id (generated)
	public string licensedTo; // Customer name

	[Header("Times")]
	public float offlineRemaining;
	/// <summary>
	/// Each DateTime must be set through its Update...Time method so that its tick string, which is
	/// what gets saved, stays in step.
	/// </summary>
	[NonSerialized] public DateTime validated; // Last time we validated correctly with the server
	public string validatedTicks; // string for serialization
	[NonSerialized] public DateTime validUntil; // The licence is valid up to here
	public string validUntilTicks; // string for serialization
	[NonSerialized] public DateTime lastTimeWitnessed;
	public string lastTimeWitnessedTicks; // string for serialization

	/// <summary>
	/// Compared against a fresh hash of GetHashData to detect edits; HideInInspector only hides it
	/// in the editor.
	/// </summary>
	[HideInInspector] public string hash;

	[Header("Helpers")]
	public bool isOnlineAccessGranted;
	public bool isOfflineAccessGranted;
	public bool wasActivated;
	public bool isSameDevice;
	public bool isTampered;
	public bool isTimeValid;
	public bool isExpired;
	public bool isConnectionRequired;

	/// <summary>
	/// This does not refresh the hash, so IsValid reports tampering until CheckLicence or Reset
	/// recomputes it.
	/// </summary>
	public void SetNameKeyPair(string name, string key) {
		deviceName = name;
		encodedKey = HashLicenceKey(key);
	}

	public string HashLicenceKey(string key) {
		byte[] sourceBytes = System.Text.Encoding.UTF8.GetBytes(key);
		HashAlgorithm sha256 = new SHA256Managed();
		return Convert.ToBase64String(sha256.ComputeHash(sourceBytes));
	}

	private string GenerateDeviceInfo() {
		return SystemInfo.deviceType + ", " +
		       SystemInfo.deviceModel + ", " +
		       SystemInfo.operatingSystem;
	}

	/// <summary>
	/// Blanks the certificate for the current device, then stamps the current time and rehashes, so
	/// the blank state passes the tamper check.
	/// </summary>
	public void Reset() {
		encodedKey = "";
		deviceName = SystemInfo.deviceName;
		deviceInfo = GenerateDeviceInfo();
		deviceID = SystemInfo.deviceUniqueIdentifier;
		licensedTo = "";
		offlineRemaining = 0;
		validated = new DateTime();
		validatedTicks = "";
		validUntil = new DateTime();
		validUntilTicks = "";
		lastTimeWitnessed = new DateTime();
		lastTimeWitnessedTicks = "";
		wasActivated = false;
		isSameDevice = false;
		isTampered = false;
		isTimeValid = false;
		isExpired = false;
		isConnectionRequired = false;
		isOnlineAccessGranted = false;
		isOfflineAccessGranted = false;

		UpdateSecurity();
	}

	private void UpdateSecurity() {
		UpdateLastWitnessedTime();
		UpdateHash();
	}

	/// <summary>
	/// The hash covers only these fields joined with no separators; validatedTicks, hash and the
	/// helper flags are outside it, and the offlineRemaining float is formatted with the current
	/// culture.
	/// </summary>
	private string GetHashData() {
		return SALT +
				encodedKey +
				deviceName +
				deviceInfo +
				deviceID +
				licensedTo +
				offlineRemaining +
				validUntilTicks + 
				lastTimeWitnessedTicks;
	}

	private void UpdateHash() {
		hash = GTCryptography.Hash(GetHashData());
	}

	public void UpdateValidatedTime(DateTime validated) {
		this.validated = validated;
		validatedTicks = validated.Ticks.ToString();
	}

	/// <summary>
	/// validUntilTicks is part of the hash input, so the hash must be refreshed afterwards or the
	/// tamper check fails.
	/// </summary>
	public void UpdateValidUntilTime(DateTime validUntil) {
		this.validUntil = validUntil;
		validUntilTicks = validUntil.Ticks.ToString();
	}

	/// <summary>
	/// Sets the time unconditionally, even backwards, unlike the private overload below.
	/// </summary>
	public void UpdateLastWitnessedTime(DateTime forceWith) {
		lastTimeWitnessed = forceWith;
		lastTimeWitnessedTicks = forceWith.Ticks.ToString();
	}

	/// <summary>
	/// The time only moves forward: if the witnessed time is 10:00 and the clock reads 09:00, 10:00
	/// is kept and IsDeviceTimeValid then returns false.
	/// </summary>
	private void UpdateLastWitnessedTime() {
		DateTime now = System.DateTime.Now;
		if (now < lastTimeWitnessed) return;
		UpdateLastWitnessedTime(now);
	}

	// Checks
	private bool IsOnlineAccessGranted() {
		// Reads only the flags cached by the last CheckLicence, without rechecking anything.
		return wasActivated &&
		       !isTampered &&
		       isTimeValid &&
		       isSameDevice &&
		       !isExpired;
	}

	private bool IsOfflineAccessGranted() {
		return IsOnlineAccessGranted() && !isConnectionRequired;
	}

	private bool IsDeviceTimeValid() {
		return lastTimeWitnessed <= System.DateTime.Now;
	}

	private bool IsLicenceTamperedWith() {
		return !GTCryptography.Compare(GetHashData(), hash);
	}

	private bool IsLicensedToThisDevice() {
		return deviceID == SystemInfo.deviceUniqueIdentifier;
	}

	private bool IsLicenceExpired() {
		// Using the latest witnessed time means setting the clock back does not revive a licence;
		// a validUntil that was never set, the default DateTime, counts as expired.
		return System.DateTime.Now >= validUntil || lastTimeWitnessed >= validUntil;
	}

	private bool IsConnectionRequiredForReactivation() {
		return offlineRemaining <= 0;
	}

	/// <summary>
	/// Mixes the cached flags with live clock, device and hash checks, so it can become false
	/// between CheckLicence calls, for example once validUntil passes.
	/// </summary>
	public bool IsValid() {
		return IsOnlineAccessGranted() &&
		       IsLicensedToThisDevice() &&
		       !IsLicenceExpired() &&
		       IsOfflineAccessGranted() &&
		       !IsConnectionRequiredForReactivation() &&
		       !IsLicenceTamperedWith() &&
		       IsDeviceTimeValid();
	}

	/// <summary>
	/// Empty tick strings, as after Reset, leave the DateTime unchanged; a non-numeric string
	/// throws FormatException, which DecodeFromString catches.
	/// </summary>
	public void DeserializeTicks() {
		if (validatedTicks.Length > 0) validated = new DateTime(long.Parse(validatedTicks));
		if (validUntilTicks.Length > 0) validUntil = new DateTime(long.Parse(validUntilTicks));
		if (lastTimeWitnessedTicks.Length > 0) lastTimeWitnessed = new DateTime(long.Parse(lastTimeWitnessedTicks));
	}

	public void CheckLicence(bool wasTampered = false) {
		isTampered = isTampered || wasTampered; // a certificate found tampered keeps its old hash, so no save makes the edit pass
		if (!isTampered) UpdateSecurity();
		// Activation is inferred from validated having been set at least once, since the default
		// DateTime means never.
		wasActivated = validated != default(DateTime);
		isSameDevice = IsLicensedToThisDevice();
		isTimeValid = IsDeviceTimeValid();
		isExpired = IsLicenceExpired();
		isConnectionRequired = IsConnectionRequiredForReactivation();
		isOnlineAccessGranted = IsOnlineAccessGranted();
		isOfflineAccessGranted = IsOfflineAccessGranted();
		Debug.Log("Licence checked. We have found that online access is granted? " + (isOnlineAccessGranted ? "yes!" : "NO...") + ". Offline? " + (isOfflineAccessGranted ? "yes!" : "no!") + ". Because: \n" + 
			"wasActivated: " + wasActivated + "\n" + 
			"isSameDevice: " + isSameDevice + "\n" + 
			"isTampered: " + isTampered + "\n" + 
			"isTimeValid: " + isTimeValid + "\n" + 
			"isExpired: " + isExpired + "\n" + 
			"isConnectionRequired: " + isConnectionRequired); 
	}
	
	public string EncodeToString() {
		return JsonUtility.ToJson(this);
	}

	public void DecodeFromString(string json) {
		// Strings of length 0 or 1 are treated as no stored licence.
		if (json.Length > 1) {
			try {
				// This overwrites only the fields present in the JSON and leaves the NonSerialized
				// DateTimes untouched, so DeserializeTicks must follow.
				JsonUtility.FromJsonOverwrite(json, this);
				DeserializeTicks();
				Debug.Log("Licence loaded.");
				// The tamper test is evaluated on the loaded data before CheckLicence can refresh
				// the hash; testing afterwards would hash the edited fields and hide the edit.
				CheckLicence(IsLicenceTamperedWith());
			} catch(Exception ex) {
				Debug.LogError("Licence failed to load and was found to be an invalid JSON string");
				Debug.LogException(ex);
			}
		} else {
			Debug.LogWarning("No licence was found in the preferences.");
		}
	}
}
