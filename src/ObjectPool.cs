/*
 * Keeps a locked stack of reusable T objects, creating more through an optional bulk filler or a
 * parameterless constructor.
 */
using System.Collections.Generic;

public static class ObjectPool<T>
{
    private static Stack<T> pool = new Stack<T>();
	private static System.Action<int> filler = null;
	public const int FILL_RATE = 64;

	public static void SetPoolFiller(System.Action<int> createBunchOfObjects)
	{
		filler = createBunchOfObjects;
	}

	private static T Create()
	{
        if(filler != null)
        {
            // The filler is expected to Put objects back; 64 is the requested batch size.
            filler(FILL_RATE);
            lock(pool) {
            if (pool.Count > 0) 
                return pool.Pop();
            }
        }

		// Throws if T has no public parameterless constructor.
		return System.Activator.CreateInstance<T>();
	}

	public static T Get()
	{
		lock(pool) {
		if (pool.Count > 0) 
			return pool.Pop();
		}

		return Create();
	}

	public static void Put(ref T item)
	{
		Put(item);
		item = default(T);
	}

	public static void Put(T item)
	{
		lock(pool) {
		if (item == null) return;
		pool.Push(item);
		}
	}

	public static void Put(ICollection<T> items, System.Action<T> clearDelegate)
	{
		// Nulls are skipped; each other item is cleared by the delegate before it is pooled, then
		// the source collection is emptied.
		lock(pool) {
		foreach (var item in items) 
            if(item != null)
            {
                clearDelegate(item);
                pool.Push(item);
            }

		items.Clear();
		}
	}
}
