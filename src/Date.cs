/*
 * Stores a day as week * 5 + weekday, so a date is a single integer. Week and Day are derived with
 * floor division and a modulo, which keeps negative startup-week dates split correctly. Operators
 * and the implicit int conversion let dates be added, subtracted and compared as plain integers.
 */
using System;

[Serializable]
public struct Date : IComparable {
	public int date; // Format: week * DaysInAWeek + day

	public const int DaysInAWeek = 5;

	// Days since the first build day (Monday of week 0): negative in the startup weeks
	public int asDayNumber => date;

	public int Week {
		// Flooring rounds toward negative infinity, so date -1 gives week -1 instead of week 0.
		get => UnityEngine.Mathf.FloorToInt((float) date / DaysInAWeek);
		set {
			// Keeps the current weekday and replaces only the week part.
			int day = date.PositiveMod(DaysInAWeek);
			date = value * DaysInAWeek + day;
		}
	}

	public Weekday Day {
		get => (Weekday) date.PositiveMod(DaysInAWeek);
		set {
			int week = UnityEngine.Mathf.FloorToInt((float) date / DaysInAWeek);
			date = week * DaysInAWeek + (int) value;
		}
	}

	public Date(int date) {
		this.date = date;
	}

	public Date(int week, Weekday day) {
		date = week * DaysInAWeek + (int) day;
	}

	public Date(Date date) {
		this.date = date.date;
	}

	public Date Add(int days) => new Date(date + days);

	public int CompareTo(object other) {
		if (other is Date d) {
			return date.CompareTo(d.date);
		}

		// Any non-Date object makes this date sort as smaller.
		return -1;
	}

	#region Operators

	public static bool operator <(Date lhs, Date rhs) => lhs.CompareTo(rhs) < 0;
	public static bool operator >(Date lhs, Date rhs) => lhs.CompareTo(rhs) > 0;

	public static Date operator ++(Date lhs) => lhs.Add(1);
	public static Date operator --(Date lhs) => lhs.Add(-1);

	/// <summary>
	/// rhs converts to int, so adding two dates sums their day numbers.
	/// </summary>
	public static Date operator +(Date lhs, Date rhs) => lhs.Add(rhs);

	public static Date operator -(Date lhs, Date rhs) => lhs.Add(-rhs);

	public static Date operator +(Date lhs, int rhs) => lhs.Add(rhs);
	public static Date operator -(Date lhs, int rhs) => lhs.Add(-rhs);
	public static implicit operator int(Date date) => date.date;

	#endregion

	public override string ToString() {
		return Week + "-" + Day;
	}

	public string ToReadableString() {
		// Week is shown one-based, so week 0 reads as week 1.
		return GameLocalization.I.Localize(Day) + ", week " + (Week + 1);
	}

	public string ToReadableStringShort() {
		return GameLocalization.I.LocalizeShort(Day) + ", week " + (Week + 1);
	}
}
