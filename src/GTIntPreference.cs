/*
 * Keeps an int preference as an invariant-culture decimal string, so the stored text reads back
 * the same whatever number format the device uses.
 */
using System;
using System.Globalization;
using UnityEngine;

[CreateAssetMenu(fileName = "Int Preference", menuName = "Preferences/New Int Preference", order = 1)]
[Serializable]
public class GTIntPreference : GTPreference<int> {

	protected override string ToPreferenceString(int value) {
		return value.ToString(CultureInfo.InvariantCulture);
	}

	protected override int FromPreferenceString(string stored) {
		// A stored string that doesn't parse, such as one beyond the int range, leaves value at 0.
		int.TryParse(stored, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
		return value;
	}
}
