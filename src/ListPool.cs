/*
 * Keeps a stack of cleared List<T> objects per element type so callers can reuse lists. The
 * non-generic class forwards to the generic one, whose stack is shared by all users of the same T.
 */
using System.Collections;
using System.Collections.Generic;

public static class ListPool
{
    public static void Put<T>(ref List<T> list)
    {
        ListPool<T>.Put(ref list);
    }

    public static void Put<T>(List<List<T>> listOfLists)
    {
        ListPool<T>.Put(listOfLists);
    }

    public static void Put<T>(List<T> list) 
    {
        ListPool<T>.Put(list);
    }
    
    public static void GetEmptyListIfNull<T>(ref List<T> list)
    {
        // Leaves an existing list untouched, even if it holds items.
        if(list == null) 
            list = ListPool<T>.Get();
    } 
}

public class ListPool<T> 
{
    //for holding pools of lists for each T
    static Stack<List<T>> pool = new Stack<List<T>>(); 
    
        public static List<T> Get()
        {
            lock(pool) {
            if (pool.Count > 0)
            {
                return pool.Pop();
            }
            }

            // When the pool is empty, a fresh list is made outside the lock.
            return new List<T>();
        }

        public static List<T> Get(List<T> copyFrom)
        {
            lock(pool) {
            if (pool.Count > 0)
            {
                var list = pool.Pop();
                list.AddRange(copyFrom);
                return list;
            }
            }

            return new List<T>(copyFrom);
        }

        //CopyFrom
        public static void ReplaceCopy(ref List<T> variable, List<T> copyFrom)
        {
            // The old list is cleared and pooled before the new one is taken, so it may come
            // straight back as the result.
            Put(ref variable);

            variable = Get(copyFrom);
        }

        public static void Replace(ref List<T> variable)
        {
            Put(ref variable);

            variable = Get();
        }

        public static void Put(ref List<T> list)
        {
            Put(list);
            // Nulls the caller's variable so the pooled list isn't used again by mistake.
            list = null;
        }

        public static void Put(List<List<T>> listOfLists)
        {
            foreach (var list in listOfLists)
                Put(list);
            listOfLists.Clear();
        }

        public static void Put(List<T> list)
        {
            lock(pool) {
            if (list == null) return;

            // Lists are cleared on return, so Get always hands out empty lists.
            list.Clear();
            pool.SyncPush(list); 
            }
        }
}
