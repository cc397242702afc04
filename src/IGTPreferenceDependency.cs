/// <summary>
/// What a preference value depends on, e.g. only this device, or a user; each dependency holds its own value.
/// </summary>
public interface IGTPreferenceDependency {

	/// <returns>The key the value of this dependency is stored under</returns>
	string ToCloudKey();

	string ToDebugString();
}
