/*
 * Keeps pooled children of this transform, all copied from one prefab, matched to a list by
 * caller-supplied ids. Each Sync pass creates instances for new ids, optionally re-runs setup on
 * existing ones, and puts them in list order from a start slot. It then removes instances whose
 * ids no longer appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GTPoolManagedList : MonoBehaviour 
{
    public UnityEngine.Transform prefab;
    public enum PoolPlacement { Start, End, Specific }

    public PoolPlacement childPlacement = PoolPlacement.End;
    public int specificChildPlacementIndex = 0;
    public bool reverseOrder = false;

    /// <summary>
    /// Id-to-instance lookup plus a creation-order list, kept in step by CreateInstance and
    /// RemoveInstance.
    /// </summary>
    private Dictionary<object, MonoBehaviour> instanceMapping = new Dictionary<object, MonoBehaviour>();
    private List<MonoBehaviour> currentInstances = new List<MonoBehaviour>();

    public void Clear()
    {
        foreach(var instance in currentInstances)
        {
            GTPool.removeCopy(instance);
        }
        currentInstances.Clear();
        instanceMapping.Clear();
    }

    public void SyncNewAndRemovedOnly<W, T>(IEnumerable<W> list,
            Func<W, object> idGetter, 
            Action<W, T> setupMethod) where T : MonoBehaviour
    {
        // Passing null as the update method means existing instances are only moved to their new
        // slot, not refreshed.
        Sync(list, idGetter, setupMethod, null);
    }
    
    public void SyncFully<W, T>(IEnumerable<W> list,
            Func<W, object> idGetter, 
            Action<W, T> setupMethod) where T : MonoBehaviour
    {
        Sync(list, idGetter, setupMethod, setupMethod);
    }
    
    private void Sync<W, T>(IEnumerable<W> list,
                Func<W, object> idGetter, 
                Action<W, T> setupMethod,
                Action<W, T> updateMethod) where T : MonoBehaviour 
    {
        // Starts with every current id unmatched; each id found in the list is crossed off, and
        // what remains is removed after the loop.
        var instancesWithoutMatch = new HashSet<object>(instanceMapping.Keys);
        
        int currentChild = 0;

        switch(childPlacement)
        {
            case PoolPlacement.Start:
                break;
            case PoolPlacement.End:
                // Same rule as elsewhere: 6 children of which 4 are instances gives a start of 2,
                // counted before this pass changes anything.
                currentChild = transform.childCount - currentInstances.Count;
                break;
            case PoolPlacement.Specific:
                currentChild = specificChildPlacementIndex;
                break;
        }

        foreach (var info in list)
        {
            var id = idGetter(info);
            
            instancesWithoutMatch.Remove(id);

            if(instanceMapping.ContainsKey(id) == false) 
            {
                var newInstance = CreateInstance<T>(id);
                setupMethod?.Invoke(info, newInstance);
                // Setup runs before the move. With reverseOrder, every item goes to the same slot,
                // so the block ends up reversed.
                newInstance.transform.SetSiblingIndex(!reverseOrder? currentChild++ : currentChild);
            }
            else
            {
                var item = instanceMapping[id];
                updateMethod?.Invoke(info, item as T);
                item.transform.SetSiblingIndex(!reverseOrder? currentChild++ : currentChild);
            }
        }

        // remove everyone left
        foreach (var id in instancesWithoutMatch)
        {
            RemoveInstance(id);
        }
    }

    private T CreateInstance<T>(object id) where T : MonoBehaviour
    {
        // The component of type T is taken from the prefab; it has to be on the prefab's root for
        // the copy to work.
        var newInstance = GTPool.placeCopy(prefab.GetComponent<T>(), this);

        instanceMapping.Add(id, newInstance);
        currentInstances.Add(newInstance);

        return newInstance;
    }

    public void RemoveInstance(object id)
    {
        // The indexer throws KeyNotFoundException for an unknown id, as GetInstance does.
        var instanceToRemove = instanceMapping[id];
        GTPool.removeCopy(instanceToRemove);
        instanceMapping.Remove(id);
        currentInstances.Remove(instanceToRemove);
    }

    public bool HasInstance(object id)
    {
        return instanceMapping.ContainsKey(id);
    }

    public T GetInstance<T>(object id) where T : MonoBehaviour
    {
        return instanceMapping[id] as T;
    }
}
