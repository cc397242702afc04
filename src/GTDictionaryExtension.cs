/*
 * Extension helpers on Dictionary and IDictionary wrap common lookups and writes so callers can
 * skip repeated ContainsKey checks. ClearOrCreate and Replace reuse an existing instance where
 * they can and return it, so callers assign the result back. The two-level helpers treat a
 * dictionary of lists or of inner dictionaries as a grouped or nested table, and create the inner
 * container on first write.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GTDictionaryExtension
{
    public static Dictionary<K, V> ClearOrCreate<K, V> ( this Dictionary<K, V> dict )
    {
        // Calling this on a null reference works because extension methods are static; the caller
        // must assign the result back, e.g. map = map.ClearOrCreate().
        if ( dict == null )
        {
            return new Dictionary<K, V> ();
        }
        dict.Clear ();
        return dict;
    }

    public static Dictionary<K, V> ClearOrCreate<K, V> ( this Dictionary<K, V> dict, Dictionary<K, V> copyFrom )
    {
        if ( dict == null )
        {
            // A freshly built copy uses the default key comparer, not the comparer of copyFrom.
            return new Dictionary<K, V> ( copyFrom );
        }
        dict.Clear ();
        foreach ( var kvp in copyFrom )
        {
            // Add throws if two source keys collide under this dictionary's comparer, which can
            // happen when its comparer differs from the source's.
            dict.Add ( kvp.Key, kvp.Value );
        }
        return dict;
    }

    public static Dictionary<K, V> Replace<K, V> ( this Dictionary<K, V> dict, Dictionary<K, V> copyFrom )
    {
        // Unlike ClearOrCreate, dict must already exist here.
        dict.Clear ();
        foreach ( var kvp in copyFrom )
        {
            dict.Add ( kvp.Key, kvp.Value );
        }
        return dict;
    }

    public static string ToDebugString<TKey, TValue> ( this IDictionary<TKey, TValue> dictionary, string separator = ", ", params TKey[] skipKeys )
    {
        if ( dictionary == null )
            return "null";
        // The empty check runs before skipKeys filtering, so a dictionary whose keys are all
        // skipped prints "{}" rather than "empty"; e.g. {a=1} with skip a gives "{}".
        if ( dictionary.Count == 0 )
        {
            return "empty";
        }
        return "{" + string.Join ( separator, dictionary.Where ( kv => !skipKeys.Contains ( kv.Key ) ).Select ( kv => $"{kv.Key}={kv.Value}" ).ToArray () ) + "}";
    }

    public static void RemoveIfContainsKey<TKey, TValue> ( this IDictionary<TKey, TValue> dict, TKey key )
    {
        if ( dict.ContainsKey ( key ) )
        {
            dict.Remove ( key );
        }
    }

    public static TValue GetOrDefault<TKey, TValue> ( this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default )
    {
        // Dictionary throws on a null key in ContainsKey, so a null key returns defaultValue
        // first.
        if ( key == null ) return defaultValue;
        if ( dictionary.ContainsKey ( key ) )
        {
            return dictionary[key];
        }
        return defaultValue;
    }

    public static TValue AddUnique<TKey, TValue> ( this IDictionary<TKey, TValue> dictionary, TKey key, TValue value )
    {
        if ( !dictionary.ContainsKey ( key ) )
        {
            dictionary.Add ( key, value );
        }
        // Returns the passed value whether or not it was stored; an existing entry is left
        // unchanged, so the return can differ from what the dictionary holds.
        return value;
    }
    public static TValue SetIfContainsKey<TKey, TValue> ( this IDictionary<TKey, TValue> dictionary, TKey key, TValue value )
    {
        if ( dictionary.ContainsKey ( key ) )
        {
            dictionary [ key ] = value;
        }
        // The value is returned even when the key was absent and nothing was written.
        return value;
    }

    //Useful method to avoid the trycatch or containsKey everywhere
    public static TValue SetOrAdd<TKey, TValue> ( this IDictionary<TKey, TValue> dictionary, TKey key, TValue value )
    {
        if ( dictionary.ContainsKey ( key ) )
        {
            dictionary [ key ] = value;
        }
        else
        {
            dictionary.Add ( key, value );
        }
        return value;
    }

    public static TValue SetOrAdd2D<TKey, TValue> ( this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value )
    {
        // Groups values by key: the first value for a key creates its list and later ones append,
        // so {a:[1]} plus (a,2) gives {a:[1,2]}.
        if ( dictionary.ContainsKey ( key ) )
        {
            dictionary [ key ].Add ( value );
        }
        else
        {
            var list = new List<TValue> ();
            list.Add ( value );
            dictionary.Add ( key, list );
        }
        return value;
    }

    public static TValue SetOrAdd2D<TKey, TSubKey, TValue> ( this IDictionary<TKey, Dictionary<TSubKey, TValue>> dictionary, TKey key, TSubKey subkey, TValue subValue )
    {
        if ( !dictionary.ContainsKey ( key ) )
        {
            // The inner dictionary is created on first use of key; then the subkey is set or
            // overwritten.
            dictionary.Add ( key, new Dictionary<TSubKey, TValue> () );
        }
        dictionary [ key ].SetOrAdd ( subkey, subValue );
        return subValue;
    }

    public static TValue GetOrDefault2D<TKey, TSubKey, TValue> ( this IDictionary<TKey, Dictionary<TSubKey, TValue>> dictionary, TKey key, TSubKey subkey )
    {
        // Reading also inserts an empty inner dictionary for an unknown key, so this lookup
        // changes the outer dictionary; Contains2D below does not.
        if ( !dictionary.ContainsKey ( key ) )
        {
            dictionary.Add ( key, new Dictionary<TSubKey, TValue> () );
        }

        return dictionary [ key ].GetOrDefault ( subkey );
    }

    public static bool Contains2D<TKey, TSubKey, TValue> ( this IDictionary<TKey, Dictionary<TSubKey, TValue>> dictionary, TKey key, TSubKey subkey )
    {
        // TryGetValue needs a single lookup and leaves the dictionary unchanged when key is
        // absent.
        return dictionary.TryGetValue ( key, out var inner ) && inner.ContainsKey ( subkey );
    }

}
