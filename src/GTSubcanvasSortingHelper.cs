/*
 * Keeps this object's canvas sortingOrder a fixed difference above its enclosing canvases. It
 * recomputes on enable and on every gizmo draw, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GTSubcanvasSortingHelper : MonoBehaviour
{
	public Canvas myCanvas;
	public int difference = 0;

	void OnDrawGizmos()
	{
		UpdateSortOrder();
	}

	void OnEnable()
	{
		UpdateSortOrder();
	}

	void UpdateSortOrder()
	{
		if (myCanvas == null)
		{
			myCanvas = GetComponent<Canvas>();
		}

		var canvases = GetComponentsInParent<Canvas>();

		// This object's own canvas is skipped. With several ancestor canvases, the last one in the
		// array sets the result.
		foreach (var canvas in canvases)
		{
			if (canvas != null)
			{
				if (canvas != myCanvas)
				{
					myCanvas.sortingOrder = canvas.sortingOrder + difference;
				}
			}
		}
	}
}
