/*
 * Counts and searches this object's ancestors. GetHierarchyDepth gives 0 for a root and 1 under
 * one parent. IsParent is true for an ancestor at any depth but false for the object itself.
 */
using UnityEngine;

public class PopperBlocker : MonoBehaviour 
{
	public bool blockParentPops;

	public int GetHierarchyDepth()
	{
		int count = 0;
		Transform currentParent = transform.parent;
		while(currentParent != null)
		{
			currentParent = currentParent.parent;
			count++;
		}
		return count;
	}

	public bool IsParent(Transform toCheck)
	{
		Transform currentParent = transform.parent;
		while(currentParent != null)
		{
			if(currentParent == toCheck)
			{
				return true;
			}
			currentParent = currentParent.parent;
		}
		return false;
	}
}
