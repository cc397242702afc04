/*
 * Base asset for navigation variables. Subclasses supply value state, consumption and snapshots,
 * while this class keeps one multicast change callback and one-time initialization.
 */
using System;
using UnityEngine;

public abstract class GTNavigationVariableRoot : ScriptableObject
{
	public string variableName;
	Action<GTNavigationVariableRoot> onVariableChange;

	protected abstract void OnInitialize();
	public abstract void ConsumeVariable(GTScreenDefinition byScreen);
	public abstract bool IsVariableConsumed();
	public abstract bool IsVariableSet();
	public abstract void Clear();
	public abstract GTScreenDefinition GetConsumedByScreen();
	public abstract IGTNavigationVariableState GetVariableState();
	public abstract void SetVariableState(IGTNavigationVariableState state);

	public void AddOnChangeListener(Action<GTNavigationVariableRoot> onChange)
	{
		onVariableChange += onChange;
	}

	public void RemoveOnChangeListener(Action<GTNavigationVariableRoot> onChange)
	{
		onVariableChange -= onChange;
	}

	protected void NotifyOnVariableChanged()
	{
		onVariableChange?.Invoke(this);
	}

	public void Initialize()
	{
		// OnInitialize runs only when GTInitialize.Now returns true for this object; OnDestroy
		// removes the object from GTInitialize.
		if (GTInitialize.Now(this))
		{
			OnInitialize();
		}
	}

	void OnDestroy()
	{
		GTInitialize.Remove(this);
	}
}
