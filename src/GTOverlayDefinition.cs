/*
 * Overlay asset that decides whether it may open over a screen and tracks whether it is open. It
 * may open only if it is allowed for all screens or listed in the screen's allowedOverlays, and
 * its conditions are met. Opening consumes each condition for the opening screen and fires onOpen.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Navigation", menuName = "Navigation/New Overlay Definition", order = 1)]
public class GTOverlayDefinition : ScriptableObject
{
	public bool opensAutomatically = true;
	public bool canBeClosedByUser = true;
	[Header("General Settings")]
	[FormerlySerializedAs("allScreens")]
	[FormerlySerializedAs("alwaysOpen")]
	public bool allowedForAllScreens;
	[NonSerialized] public bool isOpen;

	[Header("Conditions")]
	public List<GTNavigationConditionBase> overlayConditions;

	public SimpleEvent onOpen;
	public SimpleEvent onClose;

	int frameChecked;
	bool frameValue;

	public bool CanOverlayBeOpenedForScreen(GTScreenDefinition screenDefinition)
	{
		// Records the frame number and the result of the latest check in frameChecked and
		// frameValue.
		frameChecked = Time.frameCount;
		frameValue = false;

		if (allowedForAllScreens || screenDefinition.allowedOverlays.Contains(this))
		{
			frameValue = overlayConditions.AllTrueForItems(c => {
				// A null entry logs an error and counts as unmet, which blocks the overlay.
				if (c == null)
				{
					Debug.LogError("Found 'null' condition for overlay " + base.name + "; Assuming conditions are NOT met.");
					return false;
				}

				return c.IsConditionMet();
			});
		}

		return frameValue;
	}

	public void OnOpened(GTScreenDefinition byScreen)
	{
		isOpen = true;
		overlayConditions.ForEachItem(c => { c.ConsumeCondition(byScreen); });
		onOpen?.Invoke();
	}

	public void OnClosed()
	{
		isOpen = false;
		onClose?.Invoke();
	}
}
