using System;
using System.Collections.Generic;

public static class GTCodeUtils
{
    /// <summary>
    /// Calls action with 0, 1, ..., count - 1. A return inside the action only ends that step.
    /// </summary>
    public static void For(int count, Action<int> action)
    {
        for (int i = 0; i < count; i++)
        {
            action(i);
        }
    }

    /// <summary>
    /// Sorts three key/value pairs by key, ascending in the default order of the key type (for ints:
    /// smallest first). Each value moves along with its key.
    /// </summary>
    public static void Sort<TKey, TValue>(ref TKey k1, ref TValue v1, ref TKey k2, ref TValue v2, ref TKey k3, ref TValue v3)
    {
        Sort(ref k1, ref v1, ref k2, ref v2, ref k3, ref v3, Comparer<TKey>.Default.Compare);
    }

    /// <summary>
    /// Sorts three key/value pairs by key so that comparison(k1, k2) &lt;= 0 and
    /// comparison(k2, k3) &lt;= 0 afterwards. Each value moves along with its key.
    /// </summary>
    public static void Sort<TKey, TValue>(ref TKey k1, ref TValue v1, ref TKey k2, ref TValue v2, ref TKey k3, ref TValue v3, Comparison<TKey> comparison)
    {
        if (comparison(k1, k2) > 0)
            Swap(ref k1, ref v1, ref k2, ref v2);
        if (comparison(k2, k3) > 0)
            Swap(ref k2, ref v2, ref k3, ref v3);
        if (comparison(k1, k2) > 0)
            Swap(ref k1, ref v1, ref k2, ref v2);
    }

    private static void Swap<TKey, TValue>(ref TKey ka, ref TValue va, ref TKey kb, ref TValue vb)
    {
        TKey k = ka;
        ka = kb;
        kb = k;

        TValue v = va;
        va = vb;
        vb = v;
    }
}
