using System.Collections.Generic;

/// <summary>
/// The hash set the geometry code keeps its items in (Add, Contains, foreach, Clear).
/// </summary>
public class FastHashSet<T> : HashSet<T>
{
}
