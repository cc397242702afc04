/*
 * Serializable settings for one difficulty level: a name and flags toggling helpers and flow
 * features.
 */
using System;

[Serializable]
public class Difficulty {
	public string name;
	public bool enableStorageHelper;
	public bool enableAgendaHelper;
	public bool enableScheduleHelper;
	public bool enableCountHelper;
	
	public bool enableFlow;
	public bool enableFlowCounters;
}
