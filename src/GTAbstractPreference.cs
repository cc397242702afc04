using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A set of <see cref="IGTPreferenceDependency"/> that opens up a set of preferences to different instances, e.g. global, per user, etc.
/// </summary>
[Serializable]
public abstract class GTAbstractPreference : ScriptableObject {

	/// <summary>
	/// Must be called when it is safe to call <see cref="JsonConvert.DeserializeObject(string, JsonSerializerSettings)"/> once, preferrably a Monobehaviour Awake
	/// </summary>
	public abstract void Initialize();
	/// <returns>The JSON key identifier of this preference set</returns>
	public abstract string GetKey();
	/// <summary>
	/// Clears the value for the specified dependency
	/// </summary>
	public abstract void Clear(IGTPreferenceDependency dependency);
	/// <summary>
	/// Clears all dependencies with their values
	/// </summary>
	public abstract void ClearAll();
	/// <summary>
	/// Converts this set to a JSON object to e.g. sync to a cloud provider
	/// </summary>
	public abstract JObject ToJSONObject();
	/// <summary>
	/// The main method of this class that triggers a sync from a cloud provider; called off-ui thread, so you can make blocking network calls here
	/// </summary>
	public abstract void SetCloudValue(IGTPreferenceDependency dependency, String value);
}
