/*
 * Sync handler for device-only dependencies that never reaches a cloud: nothing is ever loaded,
 * and no value or task is produced.
 */
using System;

public class GTDeviceOnlyPreferenceCloudSyncHandler : GTBasePreferenceDependencyCloudSyncHandler {

	public override Type[] GetHandlingDependencyTypes() {
		return new[] { typeof(GTDeviceOnlyPreference) };
	}

	public override string GetLoadedPreferenceValue(string preferenceKey, IGTPreferenceDependency dependency) {
		return null;
	}

	/// <summary>
	/// Always false, so the null from GetLoadedPreferenceValue never stands for a loaded value.
	/// </summary>
	public override bool IsPreferenceValueLoaded(string preferenceKey, IGTPreferenceDependency dependency) {
		return false;
	}

	public override IGTTask LoadPreferenceValue(string preferenceKey, IGTPreferenceDependency dependency)
	{
		return null;
	}

	/// <summary>
	/// The value is dropped and null is returned in place of a task.
	/// </summary>
	public override IGTTask SendPreferenceValue(string preferenceKey, IGTPreferenceDependency dependency, string cloudValue)
	{
		return null;
	}
}
