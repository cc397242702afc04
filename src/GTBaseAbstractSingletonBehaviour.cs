/*
 * Gives every scene singleton component three startup phases: remember, initialize and begin. The
 * first Awake of any subclass calls FindAllSingletons. That method finds each enabled instance
 * that GTHierarchy reports as in a scene and runs each phase for all of them before the next phase
 * starts, so every instance is registered before any of them initializes. Per-instance flags make
 * each phase run at most once, so later Awake calls on instances already handled do nothing more.
 * The static flags are shared by every subclass.
 */
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// This behavior enables the integration of abstract singletons.
/// </summary>
public abstract class GTBaseAbstractSingletonBehaviour : SerializedMonoBehaviour
{
    /// <summary>
    /// Static, so one gathering pass serves every subclass; nothing here sets it back to false, so
    /// instances loaded afterwards go through their own Awake.
    /// </summary>
    protected static bool allSingletonsGathered = false;
    /// <summary>
    /// Read by subclasses to hold back warnings while the application shuts down.
    /// </summary>
    protected static bool quitting = false;

    [System.NonSerialized]
    bool _initialized = false;
    [System.NonSerialized]
    bool _remembered = false;
    [System.NonSerialized]
    bool _begun = false;

    protected abstract void DoRememberSingleton();
    protected abstract void OnSingletonInitialize();

    void Awake()
    {
        FindAllSingletons();

        // Objects that GTHierarchy does not report as in a scene, such as assets, skip all three
        // phases.
        if (!GTHierarchy.ExistsObjectInScene(this)) return;
        _RememberInstance();
        _Initialize();
        _Begin();
    }

    protected void _RememberInstance()
    {
        if (!GTHierarchy.ExistsObjectInScene(this)) return;
        if (!_remembered)
        {
            _remembered = true;
            DoRememberSingleton();
        }
    }

    protected void _Initialize()
    {
        if (!GTHierarchy.ExistsObjectInScene(this)) return;
        if (!_initialized)
        {
            _initialized = true;
            OnSingletonInitialize();
        }
    }

    protected void _Begin()
    {
        if (!GTHierarchy.ExistsObjectInScene(this)) return;
        if (!_begun)
        {
            _begun = true;
            OnSingletonBegin();
        }
    }

    protected void OnApplicationQuit()
    {
        quitting = true;
    }

    protected static void FindAllSingletons()
    {
        if (!allSingletonsGathered)
        {
            GTBaseAbstractSingletonBehaviour[] singletons = Resources.FindObjectsOfTypeAll<GTBaseAbstractSingletonBehaviour>();

            foreach (var singleton in singletons)
            {
                if (!GTHierarchy.ExistsObjectInScene(singleton) || !singleton.enabled) continue;
                singleton._RememberInstance();
            }

            // Set before the initialize phase, so a GetInstance call made from inside
            // OnSingletonInitialize does not start a second gathering pass.
            allSingletonsGathered = true;

            foreach (var singleton in singletons)
            {
                if (!GTHierarchy.ExistsObjectInScene(singleton) || !singleton.enabled) continue;
                singleton._Initialize();
            }

            foreach (var singleton in singletons)
            {
                if (!GTHierarchy.ExistsObjectInScene(singleton) || !singleton.enabled) continue;
                singleton._Begin();
            }
        }
    }

    protected virtual void OnSingletonBegin()
    {
    }
}
