// Stand-in for UnityEngine.Events (Unity is not rebuilt here): UnityEvent and UnityAction of every arity.
// Listeners run in the order they were added; adding or removing during Invoke affects only later calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	// Only runtime listeners (AddListener) exist here; there are no inspector-made ones.
	[Serializable]
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
	{
		// Runtime listeners are kept beside the event, not in it: like Unity, a copy of the event (Instantiate)
		// starts without them.
		private static readonly ConditionalWeakTable<UnityEventBase<TAction>, List<TAction>> listeners = new ConditionalWeakTable<UnityEventBase<TAction>, List<TAction>>();

		private List<TAction> Listeners
		{
			get { return listeners.GetValue(this, _ => new List<TAction>()); }
		}

		public void AddListener(TAction call)
		{
			if (call == null) return;
			Listeners.Add(call);
		}

		public void RemoveListener(TAction call)
		{
			if (call == null) return;
			Listeners.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			Listeners.Clear();
		}

		// A copy, so listeners may add or remove listeners while they run.
		protected TAction[] Snapshot()
		{
			return Listeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke()
		{
			foreach (UnityAction call in Snapshot()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Snapshot()) call(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in Snapshot()) call(arg0, arg1);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
	{
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (UnityAction<T0, T1, T2> call in Snapshot()) call(arg0, arg1, arg2);
		}
	}
}
