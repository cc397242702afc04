using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A preference holding any object that Newtonsoft can serialize; set its type with <see cref="SetPreferenceType"/>
/// before reading it, or it is read back as a JSON object.
/// </summary>
[CreateAssetMenu(fileName = "Serializable Preference", menuName = "Preferences/New Serializable Preference", order = 1)]
[Serializable]
public class GTSerializablePreference : GTPreference<object> {

	[NonSerialized]
	private Type preferenceType = typeof(object);

	public void SetPreferenceType(Type type) {
		preferenceType = type;
	}

	protected override string ToPreferenceString(object value) {
		return JsonConvert.SerializeObject(value);
	}

	protected override object FromPreferenceString(string stored) {
		return JsonConvert.DeserializeObject(stored, preferenceType);
	}
}
