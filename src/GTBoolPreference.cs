/*
 * Stores a bool preference as text and parses it back.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Bool Preference", menuName = "Preferences/New Bool Preference", order = 1)]
[Serializable]
public class GTBoolPreference : GTPreference<bool> {

	protected override string ToPreferenceString(bool value) {
		return value.ToString();
	}

	protected override bool FromPreferenceString(string stored) {
		// Unparsable or null text leaves value false, the default.
		bool.TryParse(stored, out bool value);
		return value;
	}
}
