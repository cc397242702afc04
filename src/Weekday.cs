/// <summary>
/// Working days only, Monday = 0 through Friday = 4; there are no weekend values.
/// </summary>
public enum Weekday {
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday
}
