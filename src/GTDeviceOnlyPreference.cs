/*
 * Dependency with one fixed cloud key; every instance equals any other of the same type.
 */
using System;

public class GTDeviceOnlyPreference : IGTPreferenceDependency, IEquatable<IGTPreferenceDependency> {


	public bool Equals(IGTPreferenceDependency other) {
		return other != null && other.GetType().Equals(GetType());
	}

	public string ToCloudKey() {
		return "deviceOnly";
	}
	
	public string ToDebugString()
	{
		return ToCloudKey();
	}
	
	/// <summary>
	/// A constant hash agrees with Equals, which compares type only.
	/// </summary>
	public override int GetHashCode() {
		return 0;
	}
}
