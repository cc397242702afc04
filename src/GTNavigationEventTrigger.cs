/*
 * Raises UnityEvents that say whether the active screen can navigate to toScreen. It re-checks on
 * enable, after each navigation and after any navigation variable change. On navigation,
 * onScreenSwitch fires before the re-check.
 */
using UnityEngine;
using UnityEngine.Events;

public class GTNavigationEventTrigger:MonoBehaviour, IGTOnNavigatedListener, IGTOnAnyNavigationVariableChangedListener
{
	[Header("Navigate from active screen, to...")]
	public GTScreenDefinition toScreen;

	[Header("When state of possibility chagnes")]
	public SimpleEvent onNotPossible;
	public SimpleEvent onPossible;
	public SimpleEvent onScreenSwitch;

	/// <summary>
	/// Registers both listeners, then evaluates at once so the events match the current screen
	/// without waiting for a change.
	/// </summary>
	void OnEnable()
	{
		GTNavigation.I.AddOnNavigatedListener(this);
		GTNavigation.I.AddOnAnyVariableChangedListener(this);
		HandleCurrentScreen(GTNavigation.I.GetCurrentScreen());
	}

	void OnDisable()
	{
		GTNavigation.I.RemoveOnNavigatedListener(this);
		GTNavigation.I.RemoveOnAnyVariableChangedListener(this);
	}

	void OnDestroy()
	{
		GTNavigation.I.RemoveOnNavigatedListener(this);
		GTNavigation.I.RemoveOnAnyVariableChangedListener(this);
	}

	public void OnAnyNavigationVariableChanged()
	{
		HandleCurrentScreen(GTNavigation.I.GetCurrentScreen());
	}

	public void OnNavigated(GTScreenDefinition oldScreen, GTScreenDefinition newCurrentScreen)
	{
		onScreenSwitch?.Invoke();
		HandleCurrentScreen(newCurrentScreen);
	}

	/// <summary>
	/// Invokes exactly one of onPossible or onNotPossible on every call, even when the result has
	/// not changed since the last call.
	/// </summary>
	void HandleCurrentScreen(GTScreenDefinition currentScreen)
	{
		if (toScreen.CanTransitionFrom(currentScreen))
			onPossible?.Invoke();
		else
			onNotPossible?.Invoke();
	}
}
