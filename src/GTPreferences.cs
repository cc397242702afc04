using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Access to all preference sets together.
/// </summary>
public static class GTPreferences {

	/// <returns>All preference sets by their key, e.g. for a debug report</returns>
	public static string ToJSONString() {
		JObject json = new JObject();
		foreach (GTAbstractPreference preference in GTResources.FindObjectsOfTypeAll<GTAbstractPreference>()) {
			json[preference.GetKey()] = preference.ToJSONObject();
		}
		return json.ToString(Formatting.Indented);
	}
}
