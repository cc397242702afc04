/*
 * Every frame, even in the editor, spaces the active items evenly on a circle around their anchor,
 * starting at startPhase degrees, and scales them all alike; a lone active item sits at the
 * centre.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[ExecuteInEditMode]
public class GTCircleLayout : MonoBehaviour
{
    public List<RectTransform> items;
    public float diameter;
    public float midScale = 1;
    public float startPhase = 0f;
    void Update()
    {
        int activeCount = items.Count(i=>i.gameObject.activeSelf);
        Vector2 pos = new Vector2(diameter, 0);
        pos = Quaternion.AngleAxis(startPhase, Vector3.forward) * pos;

        if (activeCount == 0) return;
        
        // Scale moves from midScale toward 1 as the active count grows: midScale 2 gives 2 for one
        // item and 1.25 for four.
        Vector3 scale = Vector3.one * (1 + (midScale - 1) / activeCount);

        if (activeCount == 1)
        {
            pos = Vector2.zero;
        }

        foreach(RectTransform i in items)
        {
            if (i.gameObject.activeSelf)
            {
                i.anchoredPosition = pos;
                i.localScale = scale;
                pos = Quaternion.AngleAxis(360f / activeCount, Vector3.forward) * pos;
            }
        }
    }

}
