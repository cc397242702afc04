using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs code later (next frame, after a delay, in LateUpdate, every Update) or as a coroutine, from anywhere, also from
/// classes that are no MonoBehaviour. A hidden runner object is created on first use and survives scene loads.
/// </summary>
public static class GTRun
{
    private static Runner runner;

    private static Runner GetRunner()
    {
        if (runner == null)
        {
            GameObject runnerObject = new GameObject("GTRun");
            UnityEngine.Object.DontDestroyOnLoad(runnerObject);
            runner = runnerObject.AddComponent<Runner>();
        }

        return runner;
    }

    /// <summary>
    /// Runs the action in the next frame.
    /// </summary>
    public static Coroutine NextFrame(Action action)
    {
        return Coroutine(NextFrameRoutine(action));
    }

    /// <summary>
    /// Runs the action after the given (scaled) seconds.
    /// </summary>
    public static Coroutine Delayed(float seconds, Action action)
    {
        return Coroutine(DelayedRoutine(seconds, action));
    }

    /// <summary>
    /// Runs the action once, in the first LateUpdate to come.
    /// </summary>
    public static void LateUpdate(Action action)
    {
        GetRunner().lateUpdateActions.Add(action);
    }

    public static Coroutine Coroutine(IEnumerator routine)
    {
        return GetRunner().StartCoroutine(routine);
    }

    /// <summary>
    /// The listener is called in every Update until it is removed.
    /// </summary>
    public static void AddUpdateListener(Action listener)
    {
        GetRunner().updateListeners.Add(listener);
    }

    public static void RemoveUpdateListener(Action listener)
    {
        if (runner == null) return;
        runner.updateListeners.Remove(listener);
    }

    private static IEnumerator NextFrameRoutine(Action action)
    {
        yield return null;
        action?.Invoke();
    }

    private static IEnumerator DelayedRoutine(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }

    private class Runner : MonoBehaviour
    {
        public readonly List<Action> updateListeners = new List<Action>();
        public List<Action> lateUpdateActions = new List<Action>();

        private void Update()
        {
            // A copy, as listeners may add or remove listeners while being called
            Action[] listeners = updateListeners.ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                if (!updateListeners.Contains(listeners[i])) continue;
                listeners[i]();
            }
        }

        private void LateUpdate()
        {
            if (lateUpdateActions.Count == 0) return;

            // Actions added while running are run in the next LateUpdate
            List<Action> actions = lateUpdateActions;
            lateUpdateActions = new List<Action>();
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i]?.Invoke();
            }
        }
    }
}
