using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A preference holding a value of type T per <see cref="IGTPreferenceDependency"/>, kept in <see cref="PlayerPrefs"/>
/// as a string under the key of the preference and the cloud key of the dependency.
/// </summary>
[Serializable]
public abstract class GTPreference<T> : GTAbstractPreference {

	private static readonly GTDeviceOnlyPreference deviceOnly = new GTDeviceOnlyPreference();

	/// <summary>
	/// The value that is kept on this device only
	/// </summary>
	public T DeviceValue {
		get { return GetValue(deviceOnly); }
		set { SetValue(deviceOnly, value); }
	}

	protected abstract string ToPreferenceString(T value);
	protected abstract T FromPreferenceString(string stored);

	private T GetValue(IGTPreferenceDependency dependency) {
		string key = GetPlayerPrefsKey(dependency);
		if (!PlayerPrefs.HasKey(key)) return default(T);

		return FromPreferenceString(PlayerPrefs.GetString(key));
	}

	private void SetValue(IGTPreferenceDependency dependency, T value) {
		PlayerPrefs.SetString(GetPlayerPrefsKey(dependency), ToPreferenceString(value));
		PlayerPrefs.Save();
	}

	private string GetPlayerPrefsKey(IGTPreferenceDependency dependency) {
		return GetKey() + "." + dependency.ToCloudKey();
	}

	public override void Initialize() {
	}

	public override string GetKey() {
		return name;
	}

	public override void Clear(IGTPreferenceDependency dependency) {
		PlayerPrefs.DeleteKey(GetPlayerPrefsKey(dependency));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Clears the device value, the only dependency kept here (see <see cref="GTDeviceOnlyPreferenceCloudSyncHandler"/>)
	/// </summary>
	public override void ClearAll() {
		Clear(deviceOnly);
	}

	/// <returns>The stored value per dependency, as stored</returns>
	public override JObject ToJSONObject() {
		JObject json = new JObject();
		string key = GetPlayerPrefsKey(deviceOnly);
		json[deviceOnly.ToCloudKey()] = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		return json;
	}

	/// <summary>
	/// Stores a value as it came from the cloud, in its stored form
	/// </summary>
	public override void SetCloudValue(IGTPreferenceDependency dependency, string value) {
		PlayerPrefs.SetString(GetPlayerPrefsKey(dependency), value);
		PlayerPrefs.Save();
	}
}
