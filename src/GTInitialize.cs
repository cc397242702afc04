/*
 * Keeps a static set of objects for callers to register in through Now and remove from through
 * Remove. The set is emptied each time this singleton is remembered.
 */
using System.Collections.Generic;
using UnityEngine;

public class GTInitialize : GTSingletonBehaviour<GTInitialize>
{
    // Private members
    private static HashSet<object> initializedChecker = new HashSet<object>();

    protected override void DoRememberSingleton()
    {
        // Clearing after the base call drops entries left over from before this singleton instance
        // was taken.
        base.DoRememberSingleton();
        initializedChecker.Clear();
    }

    protected override void OnSingletonInitialize() { }

    /// <summary>
    /// Returns the result of AddUnique on the shared set.
    /// </summary>
    public static bool Now(object obj) => initializedChecker.AddUnique(obj);
    public static void Remove(object obj) => initializedChecker.RemoveIfContains(obj);

}
