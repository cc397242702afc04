/*
 * Keeps one shared, lock-guarded stack of emptied dictionaries for each pair of type arguments, so
 * callers borrow with Get and hand back with Put instead of allocating. Put clears each dictionary
 * before stacking it, which is what lets Get(copyFrom) fill a popped one with Add without key
 * clashes. The ref overloads also null the caller's variable, so a returned dictionary is not used
 * again through it.
 */
using System.Collections.Generic;

public class DictionaryPool<T, W>
{
    private static Stack<Dictionary<T, W>> pool = new Stack<Dictionary<T, W>>();

    public static Dictionary<T, W> Get()
    {
        lock (pool)
        {
            if (pool.Count > 0)
            {
                return pool.Pop();
            }
        }
        return new Dictionary<T, W>();
    }

    public static Dictionary<T, W> Get(Dictionary<T, W> copyFrom)
    {
        lock (pool)
        {
            if (pool.Count > 0)
            {
                Dictionary<T, W> copy = pool.Pop();
                foreach (KeyValuePair<T, W> keyValuePair in copyFrom)
                {
                    copy.Add(keyValuePair.Key, keyValuePair.Value);
                }
                return copy;
            }
        }
        return new Dictionary<T, W>(copyFrom);
    }

    public static void ReplaceCopy(ref Dictionary<T, W> variable, Dictionary<T, W> copyFrom)
    {
        Put(ref variable);
        variable = Get(copyFrom);
    }

    public static void Replace(ref Dictionary<T, W> variable)
    {
        Put(ref variable);
        variable = Get();
    }

    public static void Put(ref Dictionary<T, W> dict)
    {
        Put(dict);
        dict = null;
    }

    public static void Put(List<Dictionary<T, W>> listsOfDictionaries)
    {
        foreach (Dictionary<T, W> d in listsOfDictionaries)
        {
            Put(d);
        }
        listsOfDictionaries.Clear();
    }

    public static void Put(Dictionary<T, W> dict)
    {
        lock (pool)
        {
            // A null dictionary is ignored, so Put on a list tolerates null entries and Put on a
            // null ref variable leaves it null.
            if (dict == null) return;

            dict.Clear();
            pool.SyncPush(dict);
        }
    }
}
