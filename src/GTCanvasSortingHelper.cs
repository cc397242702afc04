/*
 * Assigns sortingOrder and planeDistance to the canvases directly under each helper in a chain.
 * LinkHelpers wires the previous and next links among helpers. ApplySorting walks forward to the
 * chain's end, then ApplySortingNow recurses back, so numbering starts at the first helper and
 * keeps counting up through each later one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GTCanvasSortingHelper : MonoBehaviour
{
	public static readonly int stepsize = 10;
	public static readonly float planeDistanceScale = 0.1f;
	public static readonly int startValue = 0;
	public static readonly int maxValue = 30;

	[Buttons("Auto-link helpers", "LinkHelpers", tiny=true)]
	public ButtonsContainer finderButton;

	[Buttons("Apply sorting", "ApplySorting")]
	public ButtonsContainer button;

	public GTCanvasSortingHelper previousHelper;
	public GTCanvasSortingHelper nextHelper;

    public void LinkHelpers()
    {
		for (Transform canvas = transform; canvas.parent != null; canvas = canvas.parent)
        {
			// finds my canvas, the main one, the UI.
		}

        // Collects every helper below this object's parent, this one included, and links each to
        // its neighbours in the order returned.
        var helpers = transform.parent.GetComponentsInChildren<GTCanvasSortingHelper>();
		helpers.For((i, helper) =>
        {
			helper.previousHelper = helpers.GetOrDefault(i - 1);
			helper.nextHelper = helpers.GetOrDefault(i + 1);
		});
    }
    public void ApplySorting()
	{
		// Sets each backlink on the way forward, so the last helper can recurse back through the
		// whole chain.
		if (nextHelper != null)
		{
			nextHelper.previousHelper = this;
			nextHelper.ApplySorting();
		}
		else
		{
			ApplySortingNow();
		}
	}

	int ApplySortingNow()
	{
		// NOTE: the higher this value, the closer it is to the camera.
		int value = startValue;

		if (previousHelper != null)
		{
			value = previousHelper.ApplySortingNow();
		}

		List<GTBaseCanvas> canvasObjectsToProcessLater = new List<GTBaseCanvas>();

		for (int i = 0; i < transform.childCount; i++)
		{
			var canvas = transform.GetChild(i).GetComponent<Canvas>();
			if (canvas == null)
			{
				continue;
			}

			var canvasGT = transform.GetChild(i).GetComponent<GTBaseCanvas>();
			
			if (canvasGT != null && canvasGT.forceOrderAboveCanvas != null)
			{
				canvasObjectsToProcessLater.Add(canvasGT);
			}

			canvas.sortingOrder = value;
			// Example: value 0 gives distance 30 and value 10 gives 29, so a higher sort order
			// also sits nearer the camera.
			canvas.planeDistance = maxValue - value * planeDistanceScale;
			value += stepsize;
		}

		// After everything is processed, fix anything here.
		foreach (var canvasGT in canvasObjectsToProcessLater)
		{
			var canvas = canvasGT.GetComponent<Canvas>();
			// stepsize / 2 is integer 5, so a target at order 20 puts this canvas at 25, between
			// the target and the next canvas.
			canvas.sortingOrder = canvasGT.forceOrderAboveCanvas.sortingOrder + stepsize / 2;
		}
		canvasObjectsToProcessLater.Clear();

		return value;
	}
}
