/*
 * Keeps a set of pooled child instances under this transform in step with a list of data items,
 * using one or more keyed prefabs. Sync first records every existing instance id, works out the
 * first sibling index, then walks the items with a Builder. For each item, the placer callback set
 * by SetPrefabPlacer chooses which prefab keys to place. Each placement maps the item to an id,
 * then either creates and sets up a new instance or updates the existing one. It then moves that
 * instance to the next sibling slot. Ids that no item claimed are removed at the end of the pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/*
   The linear algorithm deduces the position of a game object in the list by looking at the immediate previous object in the list;
   The idea of this algorithm is to evaluate the child placement of the game object simutaneously when the parent eval its children;
   By that, the algorithm just have to determine the start evaluation (the first item in the list) and then iterate it until the end.
 */

public class GTPoolDynamicList : MonoBehaviour 
{
    /// <summary>
    /// Chooses where the synced block begins among the container's children: index 0, right after
    /// any non-list children, or at specificChildPlacementIndex.
    /// </summary>
    public enum PoolPlacement { Start, End, Specific }

    [Header("Settings")]
    public PoolPlacement childPlacement = PoolPlacement.End;
    public int specificChildPlacementIndex = 0;
    /// <summary>
    /// When true, every placement uses the same sibling index instead of advancing it, so each
    /// later item lands in front of the earlier ones and the block comes out reversed.
    /// </summary>
    public bool reverseOrder = false;

    /// <summary>
    /// One context per prefab key, each with its own id-to-instance map; "mainPrefab" is the key
    /// PlaceMainPrefab looks up.
    /// </summary>
    private Dictionary<string, PrefabContext> prefabs = new ();
    /// <summary>
    /// Sync invokes this once per item, so it must be set with SetPrefabPlacer before the first
    /// Sync.
    /// </summary>
    private Action<object> placementLogic = null;
    private int currentInstancesCount;
    /// <summary>
    /// Next sibling slot to hand out during a Sync pass, advanced by SetSiblingIndex unless
    /// reverseOrder is set.
    /// </summary>
    private int currentSiblingIndex;

    /// <summary>
    /// The wrapper casts the untyped builder back with as, so the ListObject here has to match the
    /// one Sync is called with, or the callback receives null.
    /// </summary>
    public void SetPrefabPlacer<ListObject>(Action<Builder<ListObject>> placementLogic)
    {
        this.placementLogic = delegate(object builder)
            { placementLogic(builder as Builder<ListObject>); };
    }

    public void SetMainPrefab<ListObject, PrefabComponent>(PrefabComponent prefab, 
                    Func<AlgorithmState<ListObject>, object> objectToUID, 
                    Action<PrefabComponent, AlgorithmState<ListObject>> setupMethod) where PrefabComponent : MonoBehaviour
    {
        // Registers under "mainPrefab", the key that Builder.PlaceMainPrefab places.
        AddPrefab("mainPrefab", prefab, objectToUID, setupMethod);
    }
    

    //assure to have at least one main prefab with key mainPrefab
    public void AddPrefab<ListObject, PrefabComponent>(string key, PrefabComponent prefab, 
                    Func<AlgorithmState<ListObject>, object> objectToUID, 
                    Action<PrefabComponent, AlgorithmState<ListObject>> setupMethod) where PrefabComponent : MonoBehaviour
    {
        // Without a separate update method, the setup method also runs on every later Sync for
        // instances that already exist.
        AddPrefab(key, prefab, objectToUID, setupMethod, setupMethod);
    }

    public void AddPrefab<ListObject, PrefabComponent>(string key, PrefabComponent prefab, 
                    Func<AlgorithmState<ListObject>, object> objectToUID, 
                    Action<PrefabComponent, AlgorithmState<ListObject>> setupMethod,
                    Action<PrefabComponent, AlgorithmState<ListObject>> updateMethod) where PrefabComponent : MonoBehaviour
    {
        var newPrefabContext = prefabs.AddUnique(key, new PrefabContext { listContainer = transform });

        // The typed arguments are wrapped in object-based delegates, so contexts for different
        // ListObject and component types can share one dictionary; placeMethod closes over this
        // context.
        newPrefabContext.prefabSetup = new PrefabSetup
        {
            prefab = prefab,
            placeMethod = (state)=> newPrefabContext.PlacePrefab<ListObject, PrefabComponent>(state as AlgorithmState<ListObject>),
            objectToUID = (state)=> objectToUID((AlgorithmState<ListObject>)state),
            setupMethod = (prefabInstance, algorithmState)=> setupMethod((PrefabComponent)prefabInstance, (AlgorithmState<ListObject>)algorithmState),
            updateMethod = (prefabInstance, algorithmState)=> updateMethod((PrefabComponent)prefabInstance, (AlgorithmState<ListObject>)algorithmState)
        };
    }

    public ReadOnlyCollection<MonoBehaviour> GetReadOnlyInstancesCollection(string key)
    {
        // Wraps the live instance list rather than copying it, so later Sync or Clear calls show
        // through; an unregistered key throws KeyNotFoundException.
        return new ReadOnlyCollection<MonoBehaviour>(prefabs[key].currentInstances);
    }

    private void AlgorithmStart()
    {
        foreach (var prefab in prefabs.Values)
            prefab.OnAlgorithmStart();
    }

    private void DetermineTotalInstancesCount()
    {
        currentInstancesCount = 0;
        
        foreach (var prefab in prefabs.Values)
            currentInstancesCount += prefab.currentInstances.Count;
    }

    private void DetermineSiblingStartIndex()
    {
        DetermineTotalInstancesCount();
        currentSiblingIndex = 0;

        switch (childPlacement)
        {
            case PoolPlacement.Start:
                return;
            case PoolPlacement.End:
                // Assumes the list's instances sit after all other children: with 5 children, 3 of
                // them list instances, placement starts at index 2. The count is taken before this
                // pass creates or removes anything.
                currentSiblingIndex = transform.childCount - currentInstancesCount;
                return;
            case PoolPlacement.Specific:
                currentSiblingIndex = specificChildPlacementIndex;
                return;
        }
    }

    private void SetSiblingIndex(Component component)
    {
        // Forward order with a start of 0 puts items A, B, C at 0, 1, 2; reverse sets each to 0,
        // giving C, B, A.
        component.transform.SetSiblingIndex(!reverseOrder? currentSiblingIndex++ : currentSiblingIndex);
    }
    
    private void AlgorithmEnd()
    {
        foreach (var prefab in prefabs.Values)
            prefab.OnAlgorithmEnd();
    }

    public void Clear()
    {
        // Releases every instance but keeps the registered prefab setups, so Sync can run again
        // without another AddPrefab.
        foreach (var prefab in prefabs.Values)
            prefab.Clear();
    }

    public void Sync<ListObject, PrefabComponent>(IEnumerable<ListObject> itemList) where PrefabComponent : MonoBehaviour 
    {
        // Must run before any placement, because it snapshots the existing ids that placements
        // then cross off.
        AlgorithmStart();
        DetermineSiblingStartIndex();

       // Lists are used as given; other enumerables are copied once, so the Builder can index
       // ahead for NextItem.
       var items = itemList is List<ListObject>? itemList as List<ListObject> : new List<ListObject>(itemList);
       
       // Used through the private interface, whose explicit members keep Setup and Next hidden
       // from the placer callback.
       IHelperLooper<ListObject> helper = new Builder<ListObject>();
       helper.Setup(this, items);

       while (helper.HasNext())
       {
            helper.Next();
            
            // The callback can place zero, one or several prefabs for an item, and each placement
            // takes its own sibling slot.
            placementLogic(helper);
       }

       // Removes instances whose ids no item claimed in this pass.
       AlgorithmEnd();
    }


    private interface IHelperLooper<ListObject>
    {
        public void Setup(GTPoolDynamicList dynamicList, List<ListObject> items);
        public void Next();
        public bool HasNext();
    }

    public class AlgorithmState<ListObject> : IHelperLooper<ListObject>
    {
        public GTPoolDynamicList DynamicList { get; protected set; }

        public List<ListObject> Items { get; protected set; }

        public int CurrentIndex { get; protected set; }

        public ListObject PreviousItem { get; protected set; }

        public ListObject CurrentItem { get; protected set; }

        public ListObject NextItem { get; protected set; }

        void IHelperLooper<ListObject>.Setup(GTPoolDynamicList dynamicList, List<ListObject> items)
        {
            DynamicList = dynamicList;
            Items = items;

            // Starts one before the first item so the first Next lands on index 0 and PreviousItem
            // stays default.
            CurrentIndex = -1;
            PreviousItem = default;
            CurrentItem = default;
            NextItem = Items.GetOrDefault(CurrentIndex + 1);
        }

        void IHelperLooper<ListObject>.Next()
        {
            CurrentIndex++;
            PreviousItem = CurrentItem;
            CurrentItem = NextItem;
            NextItem = Items.GetOrDefault(CurrentIndex + 1);
        }
        
        bool IHelperLooper<ListObject>.HasNext()
        {
            // With two items: -1 gives true, 0 gives true, 1 gives false (2 > 2), so Next runs
            // exactly once per item and never on an empty list.
            return Items.Count > CurrentIndex + 1;
        }
    }

    public class Builder<ListObject> : AlgorithmState<ListObject>
    {
        public void PlaceMainPrefab()
        {
            PlacePrefab("mainPrefab");
        }

        public void PlacePrefab(string key)
        {
            // Throws KeyNotFoundException for a key that was never added.
            DynamicList.prefabs[key].prefabSetup.placeMethod(this);
        }
    }

    private class PrefabSetup
    {
        public MonoBehaviour prefab;
        public Action<object> placeMethod;
        public Func<object, object> objectToUID;
        public Action<object, object> setupMethod;
        public Action<object, object> updateMethod;
    }

    private class PrefabContext
    {
        public Transform listContainer;
        public PrefabSetup prefabSetup;

        /// <summary>
        /// Maps each id from objectToUID to its live instance, while currentInstances keeps
        /// creation order; both are kept in step.
        /// </summary>
        public Dictionary<object, MonoBehaviour> instanceMapping = new ();
        public List<MonoBehaviour> currentInstances = new ();

        //in each frame, the uid are evaluated.
        //the list of all the uids that were created in the last frame but were not even
        //..evaluated in the current should be removed.
        public HashSet<object> existingIDsNotCovered = new ();
        

        private T CreateInstance<T>(object id) where T : MonoBehaviour
        {
            // The new copy is parented through the container's GameObject, then registered in both
            // collections so Sync and Clear can find it.
            var newItem = GTPool.placeCopy(prefabSetup.prefab as T, listContainer.gameObject);

            instanceMapping.Add(id, newItem);
            currentInstances.Add(newItem);

            return newItem;
        }

        private void RemoveInstance(object id)
        {
            MonoBehaviour instanceToRemove = instanceMapping.GetOrDefault(id);
            
            GTPool.removeCopy(instanceToRemove);
            instanceMapping.Remove(id);
            currentInstances.Remove(instanceToRemove);
        }

        public T GetInstance<T>(object id) where T : MonoBehaviour
        {
            return instanceMapping.GetOrDefault(id) as T;
        }

        public void Clear()
        {
            foreach(var instance in currentInstances)
                GTPool.removeCopy(instance);
            
            currentInstances.Clear();
            instanceMapping.Clear();
        }

        public void OnAlgorithmStart()
        {
            existingIDsNotCovered.Clear();
            // Starts every pass by treating all current ids as unclaimed.
            existingIDsNotCovered.AddRangeUnique(instanceMapping.Keys);
        }

        public void OnAlgorithmEnd()
        {
            // RemoveInstance does not touch this set, so the loop can walk it while removing.
            foreach(var id in existingIDsNotCovered)
            {
                RemoveInstance(id);
            }
        }

        public void PlacePrefab<ListObject, PrefabComponent>(AlgorithmState<ListObject> state) where PrefabComponent : MonoBehaviour
        {
            var uid = prefabSetup.objectToUID(state);

            // Claims the id even when it is new; a new id isn't in the set, so this does nothing
            // for it.
            existingIDsNotCovered.Remove(uid);

            if(!instanceMapping.ContainsKey(uid))
            {
                var newItem = CreateInstance<PrefabComponent>(uid);
                prefabSetup.setupMethod?.Invoke(newItem, state);
                // Positioned after setup runs, so the ordering applies to the instance as the
                // setup left it.
                state.DynamicList.SetSiblingIndex(newItem);
            }
            else
            {
                // If two items map to the same id, the one instance is updated and moved twice and
                // uses two sibling slots.
                var item = instanceMapping[uid];

                prefabSetup.updateMethod?.Invoke(item as PrefabComponent, state);
                state.DynamicList.SetSiblingIndex(item);
            }

        }

    }

}
