/*
 * Keeps a one-to-one mapping between two key types using a forward and a backward dictionary. Add
 * and Remove update both together, so lookups work in either direction.
 */
using System.Collections.Generic;
using UnityEngine;

class BiDictionary<First, Second>
{
	Dictionary<First, Second> forward = new Dictionary<First, Second>();
	Dictionary<Second, First> backward = new Dictionary<Second, First>();

	public bool Add(First first, Second second)
	{
		// Refuses the pair if either side is already mapped, and then returns false with nothing
		// changed. This keeps the two dictionaries mirror images of each other.
		if(forward.ContainsKey(first) == false && backward.ContainsKey(second) == false)
		{
			forward.Add(first, second);
			backward.Add(second, first);

			return true;
		}

		return false;
	}

	public bool Contains(First first)
	{
		return forward.ContainsKey(first);
	}

	public bool Contains(Second second)
	{
		return backward.ContainsKey(second);
	}

	public void Remove(First first)
	{
		// The partner is looked up first, so a missing key throws KeyNotFoundException before
		// either dictionary is touched.
		var second = forward[first];

		forward.Remove(first);
		backward.Remove(second);
	}

	public void Remove(Second second)
	{
		var first = backward[second];

		forward.Remove(first);
		backward.Remove(second);
	}

	public Second this[First first]
	{
		get { return Get(first); }
	}

	public First this[Second second]
	{
		get { return Get(second); }
	}

	public Second Get(First first)
	{
		return forward[first];
	}

	public First Get(Second second)
	{
		return backward[second];
	}
}
