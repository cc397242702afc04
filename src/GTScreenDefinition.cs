/*
 * Screen node in the navigation graph. It holds an incoming list that acts as a whitelist or
 * blacklist, conditions that must hold to enter, allowed overlays, escape behavior and open and
 * close events. Initialize fills the private outgoingScreens list once with every other screen
 * that accepts a transition from this one. CanTransitionFrom answers yes or no, while
 * EvaluateTransitionToScreen records a block reason on the result it is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using GameToolkit.Localization;

[CreateAssetMenu(fileName = "Navigation", menuName = "Navigation/New Screen Definition", order = 1)]
public class GTScreenDefinition : ScriptableObject
{
	[Header ("Allowed source screens")]
	public IncomingScreenListFunction whiteOrBlacklist;
	public List<GTScreenDefinition> incomingScreens = new List<GTScreenDefinition>();
	/// <summary>
	/// Not serialized; it is filled only by Initialize, from GTNavigation's list of all screen
	/// definitions.
	/// </summary>
	List<GTScreenDefinition> outgoingScreens = new List<GTScreenDefinition>();

	[Header("Conditions")]
	public List<GTNavigationConditionBase> screenConditions;

	[FormerlySerializedAs("overlaysForScreen")]
	[Header("Allowed overlays")]
	public List<GTOverlayDefinition> allowedOverlays;

	[Header("On escape")]
	public GTScreenDefinition goToScreenOnEscape;
	public bool showConfirmPopup;
	public LocalizedText confirmTitle;
	public LocalizedText confirmMessage;

	[Header("Events")]
	public SimpleEvent onOpen;
	public SimpleEvent onClose;

	public void Initialize()
	{
		if (GTInitialize.Now(this))
		{
			GTNavigation.I.GetAllScreenDefinitions().ForEach(otherScreen => {
				if (otherScreen != this && otherScreen.IsTransitionFromScreenDefined(this))
					outgoingScreens.Add(otherScreen);
			});
		}
	}

	void OnDestroy()
	{
		GTInitialize.Remove(this);
	}

	public bool IsTransitionFromScreenDefined(GTScreenDefinition sourceScreen)
	{
		// A null source is accepted in either list mode.
		if (sourceScreen == null)
			return true;

		if (whiteOrBlacklist == IncomingScreenListFunction.ALLOW_ALL_EXCEPT_THESE_SPECIFIC_SCREENS)
		{
			// Blacklist mode accepts any source that is not listed; whitelist mode accepts only
			// listed ones.
			return !incomingScreens.Contains(sourceScreen);
		}
		else
		{
			return incomingScreens.Contains(sourceScreen);
		}
	}

	public bool CanTransitionFrom(GTScreenDefinition sourceScreen)
	{
		if (IsTransitionFromScreenDefined(sourceScreen))
			return screenConditions.TrueForAll(c => { return c.IsConditionMet(); });

		return false;
	}

	public void EvaluateTransitionToScreen(GTScreenDefinition sourceScreen, RunningNavigationCheckObject result)
	{
		// With a null source the list check is skipped and only the conditions are evaluated.
		if (sourceScreen != null)
		{
			if (whiteOrBlacklist == IncomingScreenListFunction.ALLOW_ALL_EXCEPT_THESE_SPECIFIC_SCREENS)
			{
				if (incomingScreens.Contains(sourceScreen))
				{
					result.Block("Source screen is actively blocked as a possible source from which to transition to by destination screen");
					return;
				}
			}
			else
			{
				if (!incomingScreens.Contains(sourceScreen))
				{
					result.Block("Source screen is not listed as a possible source from which to transition to by destination screen");
					return;
				}
			}
		}

		// Conditions are evaluated in list order, and the first one that blocks the result stops
		// the loop, leaving its reason in place.
		foreach (GTNavigationConditionBase c in screenConditions)
		{
			c.EvaluateConditionForNavigation(result, sourceScreen, this);
			if (result.IsBlocked())
			{
				return;
			}
		}
	}

	public void OnTransitionedFrom(GTScreenDefinition sourceScreen)
	{
		// Consumes each condition with the source screen passed in, then fires onOpen.
		screenConditions.ForEachItem(c => { c.ConsumeCondition(sourceScreen); });
		onOpen?.Invoke();
	}

	public void OnTransitionedTo(GTScreenDefinition targetScreen)
	{
		onClose?.Invoke();
	}

	public enum IncomingScreenListFunction
	{
		ALLOW_ONLY_SPECIFIC_SCREENS = 0,
		ALLOW_ALL_EXCEPT_THESE_SPECIFIC_SCREENS = 1
	}
}
