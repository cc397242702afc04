/*
 * Typed navigation variable holding a validated value that a screen transition can consume, which
 * moves the value aside and resets it to the default. Setting Value marks the variable set and
 * unconsumed and notifies listeners; consuming and clearing do not notify. Snapshots of the
 * runtime fields can be taken and restored through the nested state struct.
 */
using System;
using UnityEngine;

public abstract class GTNavigationVariableBase<T> : GTNavigationVariableRoot
{
	public T defaultValue;

	[Header("Consumable")]
	public bool consumableByTransition;

	[NonSerialized] protected bool _isSet;
	protected bool _isConsumed;
	private T _consumedValue;
	private GTScreenDefinition _consumedBy;

	[NonSerialized] protected T _value;

	/// <summary>
	/// Snapshot of the value, the consumed value, the consuming screen and both flags. Applying it
	/// to a variable of the same T copies them back and notifies listeners; a variable of another
	/// type is left untouched.
	/// </summary>
	public struct GTNavigationVariableState : IGTNavigationVariableState
	{
		private readonly T _value;
		private readonly GTScreenDefinition _consumedBy;
		private readonly T _consumedValue;
		private readonly bool _isSet;
		private readonly bool _isConsumed;

		public GTNavigationVariableState(GTNavigationVariableBase<T> variable)
		{
			this._value = variable._value;
			this._consumedValue = variable._consumedValue;
			this._consumedBy = variable._consumedBy;
			this._isConsumed = variable._isConsumed;
			this._isSet = variable._isSet;
		}

		public void ApplyStateToVariable(GTNavigationVariableRoot variable)
		{
			var target = variable as GTNavigationVariableBase<T>;
			if (target != null)
			{
				target._value = _value;
				target._consumedValue = _consumedValue;
				target._consumedBy = _consumedBy;
				target._isConsumed = _isConsumed;
				target._isSet = _isSet;
				target.NotifyOnVariableChanged();
			}
		}
	}

	public abstract bool VerifyValueValidity(T value);

	public T ConsumedValue
	{
		private set { _consumedValue = value; }
		get { return _consumedValue; }
	}

	public T Value
	{
		get => _value;
		set {
			// An invalid value is discarded with a warning and leaves every field as it was.
			if (VerifyValueValidity(value))
			{
				_isSet = true;
				_isConsumed = false;
				_value = value;
				NotifyOnVariableChanged();
			}
			else
			{
				Debug.LogWarning("Tried setting value for variable " + variableName + ", but value was discarded as being invalid. Value: " + value);
			}
		}
	}

	protected override void OnInitialize()
	{
		Clear();
	}

	public override void ConsumeVariable(GTScreenDefinition byScreen)
	{
		// Without consumableByTransition this does nothing. Otherwise _isSet stays true while the
		// value returns to defaultValue.
		if (consumableByTransition)
		{
			_consumedValue = Value;
			_consumedBy = byScreen;
			_value = defaultValue;
			_isConsumed = true;
		}
	}

	public override void Clear()
	{
		_value = defaultValue;
		_consumedValue = defaultValue;
		_consumedBy = null;
		_isConsumed = false;
		_isSet = false;
	}

	public override bool IsVariableSet()
	{
		return _isSet;
	}

	public override GTScreenDefinition GetConsumedByScreen()
	{
		return _consumedBy;
	}

	public override bool IsVariableConsumed()
	{
		return _isConsumed;
	}

	public override IGTNavigationVariableState GetVariableState()
	{
		return new GTNavigationVariableState(this);
	}

	public override void SetVariableState(IGTNavigationVariableState state)
	{
		state.ApplyStateToVariable(this);
	}
}
