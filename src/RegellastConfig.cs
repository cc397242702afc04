/*
 * Plain serializable set of integer settings, read as a field of ScenarioCollection, with no logic
 * of its own.
 */
using System;

// Regellast (workload) added per action
[Serializable]
public class RegellastConfig {
	public int confirmContract;
	public int planMoreDaysAhead;
	public int plan2DaysAhead;
	public int plan1DayAhead;
	public int statusRequests;
	public int firstStorageIndexThatCausesRegellast;
	public int storagePerSlotPerNight;
}
