/*
 * Abstract MonoBehaviour contract for per-dependency cloud syncing of preference values;
 * subclasses send and load values as tasks, then report loaded state and the loaded value.
 */
using System;
using UnityEngine;

public abstract class GTBasePreferenceDependencyCloudSyncHandler : MonoBehaviour {
	/// <summary>
	/// The listed types tell which dependency classes this handler serves.
	/// </summary>
	public abstract Type[] 	GetHandlingDependencyTypes();

	public abstract IGTTask SendPreferenceValue	 (string preferenceKey, IGTPreferenceDependency dependency, string cloudValue);
	public abstract bool 	IsPreferenceValueLoaded(string preferenceKey, IGTPreferenceDependency dependency);
	public abstract IGTTask LoadPreferenceValue	 (string preferenceKey, IGTPreferenceDependency dependency);
	public abstract string  GetLoadedPreferenceValue(string preferenceKey, IGTPreferenceDependency dependency);
	
}
