/*
 * A preference holding plain text: the stored string is written and read back unchanged, with no
 * conversion.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "String Preference", menuName = "Preferences/New String Preference", order = 1)]
[Serializable]
public class GTStringPreference : GTPreference<string> {

	protected override string ToPreferenceString(string value) {
		return value;
	}

	protected override string FromPreferenceString(string stored) {
		return stored;
	}
}
