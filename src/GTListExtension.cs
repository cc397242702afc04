/*
 * Extension helpers for lists and collections offer null-tolerant reads and writes with clamped,
 * looped or reversed indexing, debug and joined string output, lock-wrapped mutation, several
 * shuffles driven by GTRandom, and float statistics over a picked property. Several methods take
 * their working lists from ListPool<T> instead of allocating, and OffsetLooped hands its temporary
 * copy back with ListPool<T>.Put. The index readers return default on a null or empty list rather
 * than throwing, and the index writers return silently. The Sync methods only help if every other
 * access locks the same collection instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Random = System.Random;

public static class GTListExtension
{
    public static bool IsNullOrEmpty<TValue> ( this ICollection<TValue> collection )
    {
        // True for null as well as for zero items, so callers can skip a separate null check.
        return collection == null || collection.Count == 0;
    }

    public static string ToDebugString<TValue> ( this IList<TValue> list, string separator = ", " )
    {
        if ( list == null )
            return "null";
        if ( list.Count == 0 )
        {
            return "empty";
        }
        // string.Join formats each element with ToString, and a null element contributes an empty
        // string, e.g. [1,null,3] gives "{1, , 3}".
        return "{" + string.Join ( separator, list.Select ( kv => kv ).ToArray () ) + "}";
    }

    //Thease are sometimes useful since they immediately lock the object
    public static void SyncPush<T> ( this Stack<T> stack, T itemToPush )
    {
        // Locks on the collection object itself, so it only excludes other code that locks that
        // same instance.
        lock ( stack )
        {
            stack.Push ( itemToPush );
        }
    }

    public static T SyncPop<T> ( this Stack<T> stack )
    {
        lock ( stack )
        {
            // Pop on an empty stack still throws, from inside the lock.
            return stack.Pop ();
        }
    }

    public static void SyncRemove<T> ( this ICollection<T> collection, T removable )
    {
        lock ( collection )
        {
            collection.Remove ( removable );
        }
    }

    public static void SyncAdd<T> ( this ICollection<T> collection, T item )
    {
        lock ( collection )
        {
            collection.Add ( item );
        }
    }

    public static void SyncRemove<T> ( this LinkedList<T> list, LinkedListNode<T> removable )
    {
        lock ( list )
        {
            list.Remove ( removable );
        }
    }

    public static List<T> Intersect<T> ( this List<T> list, List<T> intersectWith )
    {
        // The result comes from ListPool<T> rather than a new list and keeps list's order and
        // duplicates, e.g. [1,2,2,3] with [2,3] gives [2,2,3]. Each check scans intersectWith, so
        // cost grows with the product of both sizes.
        var intersections = ListPool<T>.Get ();
        for ( int i = 0; i < list.Count; i++ )
        {
            if ( intersectWith.Contains ( list [ i ] ) )
            {
                intersections.Add ( list [ i ] );
            }
        }
        return intersections;
    }

    public static List<T> AddOrCreate<T> ( this List<T> list, T item )
    {
        if ( list == null )
        {
            // A null list is replaced by a pooled one, so the caller must keep the returned
            // reference.
            list = ListPool<T>.Get ( );
        }
        list.Add ( item );
        return list;
    }

    //Some useful helpers for joining clearing copying
    public static List<T> ClearOrCreate<T> ( this List<T> list )
    {
        if ( list == null )
        {
            return ListPool<T>.Get ();
        }
        list.Clear ();
        return list;
    }

    public static List<T> ClearOrCreate<T> ( this List<T> list, List<T> copyFrom )
    {
        if ( list == null )
        {
            // When list is null, copyFrom's items go into a pooled list; otherwise the same
            // instance is cleared and refilled.
            return ListPool<T>.Get ( copyFrom );
        }
        list.Clear ();
        list.AddRange ( copyFrom );
        return list;
    }

    //Useful destructive replacement so no memory is leaked in the process
    public static List<T> Replace<T> ( this List<T> list, List<T> copyFrom )
    {
        list.Clear ();
        list.AddRange ( copyFrom );
        return list;
    }

    //Searches for a match and replaces it with another value
    public static List<T> FindReplace<T> ( this List<T> list, T find, T replace )
    {
        for ( int i = 0; i < list.Count; i++ )
        {
            // object.Equals handles null on either side, so null can be searched for, and every
            // match is replaced, not just the first.
            if ( Equals ( list [ i ], find ) )
            {
                list [ i ] = replace;
            }
        }
        return list;
    }

    public static Queue<T> AsQueue<T> ( this IEnumerable<T> list )
    {
        return new Queue<T> ( list );
    }
    public static Stack<T> AsStack<T> ( this IEnumerable<T> collection )
    {
        return new Stack<T> ( collection );
    }

    public static void RemoveAtLooped<T> ( this IList<T> list, int index )
    {
        // Adding Count before the modulo wraps -1 to the last item: with Count 4, index -1 gives 3
        // % 4 = 3 and index 5 gives 9 % 4 = 1. An empty list throws DivideByZeroException from the
        // modulo.
        list.RemoveAt ( (index + list.Count) % list.Count );
    }

    public static bool RemoveIfContains<TValue> ( this ICollection<TValue> list, TValue value )
    {
        // Returns whether the value was present; Contains and Remove each scan the collection.
        if ( list.Contains ( value ) )
        {
            list.Remove ( value );
            return true;
        }
        return false;
    }

    public static void SetClamped<TValue> ( this IList<TValue> list, int index, TValue value )
    {
        if ( list == null || list.Count == 0 )
        {
            return;
        }
        // Out-of-range indices pin to the nearest end: -3 writes slot 0 and 99 writes the last
        // slot.
        list [ Mathf.Clamp ( index, 0, list.Count - 1 ) ] = value;
    }

    public static void SetLooped<TValue> ( this IList<TValue> list, int index, TValue value )
    {
        if ( list == null || list.Count == 0 )
        {
            return;
        }
        if ( index < 0 )
        {
            // C# division and % truncate toward zero, so a negative index is first shifted into
            // the positive range: with Count 5 and index -7, -7 / 5 = -1, -1 * 5 - 5 = -10, the
            // index becomes 3, and 3 % 5 = 3.
            index -= ( index / list.Count ) * list.Count - list.Count;
        }
        list [ index % list.Count ] = value;
    }

    public static void SetReversed<TValue> ( this IList<TValue> list, int indexFromEnd, TValue value )
    {
        if ( list == null || list.Count == 0 )
        {
            return;
        }
        // indexFromEnd 0 is the last slot; the value is passed to the indexer without a range
        // check.
        list [ list.Count - 1 - indexFromEnd ] = value;
    }

    public static void SetLast<TValue> ( this IList<TValue> list, TValue value )
    {
        if ( list == null || list.Count == 0 )
        {
            return;
        }
        list [ list.Count - 1 ] = value;
    }

    public static TValue GetClamped<TValue> ( this IList<TValue> list, int index )
    {
        if ( list == null || list.Count == 0 )
        {
            return default;
        }
        return list [ Mathf.Clamp ( index, 0, list.Count - 1 ) ];
    }

    public static TValue GetLooped<TValue> ( this IList<TValue> list, int index )
    {
        if ( list == null || list.Count == 0 )
        {
            return default;
        }
        if ( index < 0 )
        {
            // Uses the same wrap as SetLooped; e.g. Count 5 and index -5 becomes 5, which reads
            // slot 0.
            index -= ( index / list.Count ) * list.Count - list.Count;
        }
        return list [ index % list.Count ];
    }

    public static TValue GetOrDefault<TValue> ( this IList<TValue> list, int index, TValue defaultValue = default )
    {
        // Any index outside 0..Count-1 returns defaultValue instead of throwing.
        if ( list != null && 0 <= index && index < list.Count )
        {
            return list [ index ];
        }
        return defaultValue;
    }

    public static T GetReversed<T> ( this IList<T> list, int reverseIndex )
    {
        // reverseIndex 0 reads the last item, and a reverseIndex at or past Count returns default.
        if ( list == null || list.Count <= reverseIndex )
        {
            return default;
        }
        return list [ list.Count - 1 - reverseIndex ];
    }

    public static T Last<T> ( this IList<T> list )
    {
        // For IList receivers, overload resolution prefers this method and First below over LINQ's
        // First and Last, and these return default instead of throwing on empty.
        if ( list == null || list.Count <= 0 )
        {
            return default;
        }
        return list [ list.Count - 1 ];
    }


    public static T First<T> ( this IList<T> list )
    {
        if ( list == null || list.Count <= 0 )
        {
            return default;
        }
        return list [ 0 ];
    }


    public static T GetRandom<T> ( this IList<T> list )
    {
        if ( list == null || list.Count == 0 )
        {
            return default;
        }
        return list [ GetRandomIndex ( list ) ];
    }

    public static T GetRandom<T> ( this IList<T> list, int maxIndex )
    {
        if ( list == null || list.Count == 0 )
        {
            return default;
        }
        return list [ GetRandomIndex ( list ).Min ( maxIndex ) ];
    }

    public static T GetRandom<T> ( this IList<T> list, int minIndex, int maxIndex )
    {
        if ( list == null || list.Count == 0 )
        {
            return default;
        }
        return list [ GetRandomIndex ( list ).Clamp ( minIndex, maxIndex ) ];
    }

    public static int GetRandomIndex<T> ( this ICollection<T> list )
    {
        // Returns -1 on empty, which is not a usable index; the GetRandom overloads check for
        // empty first, so they never pass -1 to the indexer.
        if ( list.Count == 0 )
        {
            return -1;
        }
        return GTRandom.Range ( 0, list.Count );
    }


    public static string Join<T> ( this IList<T> list, string separator, int start = 0, int length = int.MaxValue )
    {
        return list.Join ( separator, ( a ) => a.ToString (), start, length );
    }

    public delegate string ToString<T> ( T item );

    public static string Join<T> ( this IList<T> list, string separator, ToString<T> toString, int start = 0, int length = int.MaxValue )
    {
        var builder = new StringBuilder ();
        // start + length is summed as long so the default length of int.MaxValue cannot overflow;
        // e.g. start 2 on 5 items gives end 5. The separator is left off after item end - 1.
        int end = (int) Math.Min ( (long) start + length, list.Count );
        for ( int i = start; i < end; i++ )
        {
            builder.Append ( $"{toString ( list [ i ] )}{( i == end - 1 ? "" : separator )}" );
        }
        return builder.ToString ();
    }

    public delegate void OnAction ();

    public static bool AddUnique<T> ( this ICollection<T> list, T toAdd, OnAction onAdd = null )
    {
        // Returns false and skips onAdd when the item is already present; onAdd runs only after a
        // real insert.
        if ( list.Contains ( toAdd ) )
        {
            return false;
        }
        list.Add ( toAdd );
        onAdd?.Invoke ();
        return true;
    }

    public static bool AddTimes<T> ( this ICollection<T> list, T toAdd, float times )
    {
        // times is a float compared against an int counter, so a fractional count rounds up: 2.5
        // adds the item three times (i = 0, 1, 2), and zero or less adds nothing. The method
        // returns true in every case.
        for ( int i = 0; i < times; i++ )
        {
            list.Add ( toAdd );
        }
        return true;
    }

    public static void AddRangeUnique<TValue> ( this ICollection<TValue> list, IEnumerable<TValue> values )
    {
        foreach ( TValue item in values )
        {
            // Each check sees the items added earlier in the same call, so duplicates within
            // values are added once.
            list.AddUnique ( item );
        }
    }

    public static bool AddNonNull<T> ( this ICollection<T> list, T toAdd, OnAction onAdd = null )
    {
        // For value types toAdd is never null, so the item is always added.
        if ( toAdd == null )
        {
            return false;
        }
        list.Add ( toAdd );
        onAdd?.Invoke ();
        return true;
    }

    public static T Shift<T> ( this IList<T> list )
    {
        // On an empty list Shift and Pop return default without removing anything.
        T value = default;
        if ( list.Count > 0 )
        {
            value = list [ 0 ];
            list.RemoveAt ( 0 );
        }
        return value;
    }

    public static T Pop<T> ( this IList<T> list )
    {
        T value = default;
        if ( list.Count > 0 )
        {
            // Removing from the end shifts no elements, whereas Shift moves every remaining item
            // down.
            value = list [ list.Count - 1 ];
            list.RemoveAt ( list.Count - 1 );
        }
        return value;
    }

    public static ICollection<int> Fill ( this ICollection<int> list, int to )
    {
        // Appends 0..to-1 after any existing items; a to of zero or less adds nothing.
        for ( int i = 0; i < to; i++ )
        {
            list.Add ( i );
        }
        return list;
    }

    public static ICollection<T> Fill<T, T2> ( this ICollection<T> list, ICollection<T2> with, Func<T2, T> propertyPicker )
    {
        foreach ( T2 item in with )
        {
            // Each source item is mapped through propertyPicker and appended in with's enumeration
            // order.
            list.Add ( propertyPicker ( item ) );
        }
        return list;
    }

    /// <summary>
    /// Does a single run through, equal to forshuffling system
    /// </summary>
    public static void Shuffle<T> ( this IList<T> list )
    {
        // Walks from the last index down and swaps slot i with the slot drawn by GTRandom.Range(0,
        // i + 1); once the walk moves below i, slot i is never touched again, so each position is
        // settled in a single pass.
        for ( int i = list.Count - 1; i >= 0; i-- )
        {
            int j = GTRandom.Range ( 0, i + 1 );
            T tmp = list [ j ];
            list [ j ] = list [ i ];
            list [ i ] = tmp;
        }
    }
    public static void Jitter<T> ( this IList<T> list, int degree = 1 )
    {
        for ( int i = list.Count - 1; i >= 0; i-- )
        {
            // Each slot swaps with one reached by stepping back a draw of GTRandom.Range(0, degree
            // + 1), clamped into 0..Count-1, so near slot 0 the clamp pins j at 0. Because the
            // walk keeps going downward, an item moved to a lower slot can be carried further.
            int j = GTPrimitiveExtenstion.Clamp ( i - GTRandom.Range ( 0, degree + 1 ), 0, list.Count - 1 );
            T tmp = list [ j ];
            list [ j ] = list [ i ];
            list [ i ] = tmp;
        }
    }

    /// <summary>
    /// Does a single run through, useful if u want uniforms distribution on number pickers
    /// </summary>
    public static void Shuffle<T> ( this IList<T> list, params int [ ] skip )
    {
        for ( int i = list.Count - 1; i >= 0; i-- )
        {
            // Indices listed in skip are never taken as i, and the retry loop below tries to keep
            // them from being taken as j, so skipped items stay in place.
            if ( !skip.Contains ( i ) )
            {
                int j = GTRandom.Range ( 0, i + 1 );
                //Just limits the repetitions by set amount, so this doesn't run forever if it has to
                int iteration = 20;
                //Also prevents so we don't have swapping index of something we should skip
                while ( skip.Contains ( j ) && iteration > 0 )
                {
                    j = GTRandom.Range ( 0, i + 1 );
                    iteration--;
                }
                // Once iteration reaches 0, slot i is left unswapped for this pass.
                if ( iteration == 0 )
                {
                    continue;
                }
                T tmp = list [ j ];
                list [ j ] = list [ i ];
                list [ i ] = tmp;
            }
        }
    }

    /// <summary>
    /// Only shuffles locally so you can refine how chaotic your values are.
    /// Best used to suffle numerical lists, like 1,2,3... etc.
    /// </summary>
    public static void ShuffleLocally<T> ( this IList<T> list, int size, bool recursively = false )
    {
        // Pairs each slot with the one size positions ahead and swaps them when GTRandom.Boolean()
        // is true; e.g. size 2 over five items considers pairs (0,2), (1,3) and (2,4). Because the
        // walk runs forward, an item moved to j can move again when i reaches j.
        for ( int i = 0; i < list.Count - size; i++ )
        {
            int j = i + size;
            if ( GTRandom.Boolean () )
            {
                T tmp = list [ j ];
                list [ j ] = list [ i ];
                list [ i ] = tmp;
            }
        }
        if ( recursively && size > 1 )
        {
            // With recursively set, further passes run with size - 1, ending with a pass of size 1
            // that mixes neighbours.
            ShuffleLocally ( list, size - 1, recursively );
        }
    }

    public static Tuple<List<T>, List<T>> Split<T> ( this List<T> list, int splitBeforeIndex )
    {
        // GetRange copies into new lists: splitBeforeIndex 2 on [a,b,c,d] gives ([a,b],[c,d]), and
        // an index outside 0..Count makes GetRange throw.
        return new Tuple<List<T>, List<T>> ( list.GetRange ( 0, splitBeforeIndex ), list.GetRange ( splitBeforeIndex, list.Count - splitBeforeIndex ) );

    }

    public static void OffsetLooped<T> ( this List<T> list, int offset )
    {
        var count = list.Count;
        if ( count == 0 )
        {
            return;
        }
        //Might as well not allocate another array as can just use the list to copy else where
        var original = ListPool<T>.Get ( list );

        // Brings an offset from -count up to count - 1 into the range 0..count-1; e.g. count 4 and
        // offset -1 becomes 3.
        offset = ( offset + count ) % count;

        // Rotates right, so the item at i moves to (i + offset) mod count and offset 1 turns
        // [a,b,c,d] into [d,a,b,c]. The pooled snapshot is needed because the loop overwrites
        // slots it still has to read.
        for ( int i = 0; i < count; i++ )
        {
            // For this index, we want to get the value of the original array
            // when this index is offset by the specified amount
            list [ offset ] = original [ i ];

            // Increment offset
            if ( ( ++offset ) >= count )
            {
                // Overflow
                offset -= count;
            }
        }
        // The snapshot goes back to the pool and is not used after this point.
        ListPool<T>.Put ( original );
    }

    //Gets the average of a list based on float property picker
    public static float Average<T> ( this IList<T> list, Func<T, float> floatGetter )
    {
        // Sum over an empty list is 0, so the float division 0 / 0 gives NaN rather than throwing.
        return list.Sum ( floatGetter ) / list.Count;
    }

    /// <summary>
    /// Gets the standard deviation based on certain parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="floatGetter">Acheives data we want to get average of.</param>
    /// <returns></returns>
    public static float StandardDeviation<T> ( this IEnumerable<T> list, Func<T, float> floatGetter )
    {
        //Standard deviation, useful to check distribution of data
        float average = list.Average ( floatGetter );
        // Uses the population form, dividing by count rather than count - 1. list.Average resolves
        // to LINQ's Average because list is only IEnumerable, and it throws on an empty sequence,
        // so count is never zero at the final division. E.g. 2,4,4,4,5,5,7,9 has mean 5 and
        // squared deviations summing to 32; 32 / 8 = 4, giving 2.
        float sumOfSquaredDeviations = 0;
        float deviation = 0;
        int count = 0;
        foreach ( T item in list )
        {
            deviation = floatGetter ( item ) - average;
            sumOfSquaredDeviations += deviation * deviation;
            count++;
        }
        return Mathf.Sqrt ( sumOfSquaredDeviations * ( 1.0f / count ) );
    }

    /// <summary>
    /// Gets the minimum  based on certain parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="floatGetter">Acheives data we want to get min of.</param>
    /// <returns></returns>
    public static float Min<T> ( this IEnumerable<T> list, Func<T, float> floatGetter )
    {
        // An empty sequence returns float.MaxValue, the starting value.
        float min = float.MaxValue;
        foreach ( T item in list )
        {
            min = Mathf.Min ( floatGetter ( item ), min );
        }
        return min;
    }

    /// <summary>
    /// Gets the maximum  based on certain parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="floatGetter">Acheives data we want to get max of.</param>
    /// <returns></returns>
    public static float Max<T> ( this IEnumerable<T> list, Func<T, float> floatGetter )
    {
        // An empty sequence returns float.MinValue, the most negative finite float, not zero.
        float max = float.MinValue;
        foreach ( T item in list )
        {
            max = Mathf.Max ( floatGetter ( item ), max );
        }
        return max;
    }

    /// <summary>
    /// Gets the range between min and max based on certain parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="floatGetter">Acheives data we want to get range of.</param>
    /// <returns></returns>
    public static float Range<T> ( this IEnumerable<T> list, Func<T, float> floatGetter )
    {
        // Tracks both bounds in one pass; e.g. values 3, -1 and 4 give 4 - (-1) = 5. An empty
        // sequence gives float.MinValue - float.MaxValue, which overflows to negative infinity.
        float min = float.MaxValue;
        float max = float.MinValue;
        foreach ( T item in list )
        {
            float value = floatGetter ( item );
            min = Mathf.Min ( value, min );
            max = Mathf.Max ( value, max );
        }
        return max - min;
    }
}
