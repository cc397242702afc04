using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A command the player can give, e.g. escape. When executed, its plain listeners are all called, and its stack
/// listeners are asked one by one, highest priority first (among equal priorities the one added last first), until one
/// does not pass the command through.
/// </summary>
[CreateAssetMenu(fileName = "Command", menuName = "Commands/New Command", order = 1)]
public class GTCommandDefinition : ScriptableObject
{
    /// <summary>
    /// Returns whether the command was handled; sets passthrough when the next listener should be asked as well.
    /// </summary>
    public delegate bool OnStackExecute(out bool passthrough);

    private class StackListener
    {
        public OnStackExecute handler;
        public int priority;
    }

    [Tooltip("The key that executes this command through GTCommands; None for no key")]
    public KeyCode key = KeyCode.None;

    [NonSerialized] private Action onExecute;
    [NonSerialized] private List<StackListener> stackListeners = new List<StackListener>();

    public void AddOnExecuteListener(Action listener)
    {
        onExecute += listener;
    }

    public void AddOnStackExecuteListener(OnStackExecute handler, int priority)
    {
        RemoveOnStackExecuteListener(handler);

        int index = stackListeners.FindIndex(l => l.priority <= priority);
        if (index < 0) index = stackListeners.Count;
        stackListeners.Insert(index, new StackListener { handler = handler, priority = priority });
    }

    public void RemoveOnStackExecuteListener(OnStackExecute handler)
    {
        stackListeners.RemoveAll(l => l.handler == handler);
    }

    /// <returns>Whether a stack listener handled the command or kept it from passing through</returns>
    public bool Execute()
    {
        onExecute?.Invoke();

        // A copy, as listeners may remove themselves, e.g. by closing
        StackListener[] listeners = stackListeners.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            bool handled = listeners[i].handler(out bool passthrough);
            if (handled || !passthrough) return true;
        }

        return false;
    }
}
