/*
 * Flattens a cell inside a BoundsInt to an x-fastest index; size (4,3,2), offset (1,2,1) gives 21,
 * and a cell outside gives −1.
 */
using UnityEngine;

public static class GTBoundsIntExtension
{
    public static int IndexOf(this BoundsInt bounds, Vector3Int pos)
    {
        if (!bounds.Contains(pos))
            return -1;
        
        Vector3Int offsetV = pos - bounds.min;

        return offsetV.x + (offsetV.y * bounds.size.x) + (offsetV.z * bounds.size.x * bounds.size.y);
    }
}
