/*
 * Pops by activating a list of GameObjects one after another and unpops by deactivating them.
 * After a start delay scaled by sibling index, each sequence walks objects in order, waiting that
 * object's own entry in fwObjectDelay or rvObjectDelay before toggling it. SetPopping and
 * SetUnpopping map a percent onto the same delays. The delay lists are indexed alongside objects,
 * so they must be at least as long as objects; InitObjectDelays makes their counts equal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnablerPopper2 : BasePopper
{
    [Header("Forward")]
    public float fwDelay;
    public float fwChildDelay;
    public bool onAwake;
    public bool onEnable;
    public bool skipFirst;

    [Header("Backward")]
    public float rvDelay;
    public float rvChildDelay;
    public float rvDuration;
    public List<GameObject> objects = new List<GameObject>();
    public List<float> fwObjectDelay = new List<float>();
    public List<float> rvObjectDelay = new List<float>();

    [Buttons("Insert Children", "InsertChildren", "Init Object Delays", "InitObjectDelays")] public Nothing helperButtons;
    /// <summary>
    /// Adds direct children only, then resizes both delay lists to match.
    /// </summary>
    public void InsertChildren()
    {
        foreach (Transform t in transform)
            objects.AddUnique(t.gameObject);

        InitObjectDelays();
    }
    /// <summary>
    /// New entries start at 0, so added objects toggle with no wait of their own.
    /// </summary>
    public void InitObjectDelays()
    {
        // expand
        while (fwObjectDelay.Count < objects.Count)
            fwObjectDelay.Add(0);
        while (rvObjectDelay.Count < objects.Count)
            rvObjectDelay.Add(0);

        // shrink
        while (fwObjectDelay.Count > objects.Count)
            fwObjectDelay.RemoveAtLooped(-1);
        while (rvObjectDelay.Count > objects.Count)
            rvObjectDelay.RemoveAtLooped(-1);
    }

    public override void DoPop()
    {
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }
    public override void DoUnpop()
    {
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }

    public override void SetPopping(float percent)
    {
        // The percent times the summed delays gives a time point, and objects whose running total
        // is at or below it are activated. For example, delays 0.2, 0.3, 0.5 at percent 0.5 give
        // 0.5, which activates the first two objects.
        float newTime = percent * fwObjectDelay.Sum(a => a);

        float cummTime = 0;

        for (int i = 0; i < objects.Count; i++)
        {
            cummTime += fwObjectDelay[i];

            // Cumulative times only grow, so the first object past the time point ends the walk.
            // This method never deactivates anything.
            if (cummTime > newTime)
                return;

            if (!objects[i].activeSelf)
                objects[i].SetActive(true);
        }
    }
    public override void SetUnpopping(float percent)
    {
        // Same mapping as SetPopping, but using rvObjectDelay, and objects are deactivated
        // instead.
        float newTime = percent * rvObjectDelay.Sum(a => a);

        float cummTime = 0;

        for (int i = 0; i < objects.Count; i++)
        {
            cummTime += rvObjectDelay[i];

            if (cummTime > newTime)
                return;

            if (objects[i].activeSelf)
                objects[i].SetActive(false);
        }
    }

    private IEnumerator popSequence()
    {
        // For example, fwDelay 0.1, fwChildDelay 0.05 and sibling index 2 wait 0.2 seconds.
        yield return new WaitForSeconds(fwDelay + fwChildDelay * transform.GetSiblingIndex());

        for (int i = 0; i < objects.Count; i++)
        {
            // A delay of 0 or less skips the wait, so that object toggles in the same frame as the
            // one before.
            if (fwObjectDelay[i] > 0)
                yield return new WaitForSeconds(fwObjectDelay[i]);

            objects[i].SetActive(true);
        }
    }
    private IEnumerator unpopSequence()
    {
        // rvDuration is also added to this wait, so deactivation begins only after all three
        // values have passed.
        yield return new WaitForSeconds(rvDelay + rvChildDelay * transform.GetSiblingIndex() + rvDuration);
        
        for (int i = 0; i < objects.Count; i++)
        {
            if (rvObjectDelay[i] > 0)
                yield return new WaitForSeconds(rvObjectDelay[i]);

            objects[i].SetActive(false);
        }
    }
}
