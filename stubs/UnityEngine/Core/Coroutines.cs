// Stand-in for UnityEngine (Unity is not rebuilt here): coroutines and yield instructions, stepped by
// StandInEngine.RunFrame in Unity's order (after Update: null / WaitForSeconds / custom instructions;
// after FixedUpdate: WaitForFixedUpdate; at the end of the frame: WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// As in Unity, a custom instruction is an enumerator that keeps the coroutine waiting while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float waitUntil = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (waitUntil < 0f) waitUntil = Time.realtimeSinceStartup + waitTime;
				bool waiting = Time.realtimeSinceStartup < waitUntil;
				if (!waiting) waitUntil = -1f;
				return waiting;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;
		Action<AsyncOperation> completedHandlers;

		public bool isDone => done;

		/// <summary>
		/// Progress stays 0 until SetDone makes it 1, unless a subclass sets it, where Unity
		/// reports intermediate values while the operation runs.
		/// </summary>
		public float progress { get; protected set; }

		/// <summary>
		/// Priority is only stored and nothing here orders operations by it, unlike Unity, which
		/// uses it to order pending asynchronous operations.
		/// </summary>
		public int priority { get; set; }

		// As in Unity, a handler added after completion is called at once.
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (done) value?.Invoke(this);
				else completedHandlers += value;
			}
			remove { completedHandlers -= value; }
		}

		// For the stand-ins that finish an operation (e.g. a web request).
		protected internal void SetDone()
		{
			if (done) return;
			done = true;
			progress = 1f;
			var handlers = completedHandlers;
			completedHandlers = null;
			handlers?.Invoke(this);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		// Counts the stepping phases, so a coroutine resumes at most once a phase.
		static int phaseSerial;

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		int yieldFrame;
		int yieldSerial;
		float resumeTime;
		bool finished;
		bool stopped;
		List<Coroutine> waiters;

		Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool IsRunning => !finished && !stopped;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.IsAlive || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(owner, routine, methodName);
			running.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var c in running.ToArray())
			{
				if (c.owner == (object)owner && c.IsRunning && match(c)) c.Halt();
			}
		}

		internal static void StopAllOf(MonoBehaviour owner)
		{
			Stop(owner, c => true);
		}

		void Halt()
		{
			stopped = true;
			running.Remove(this);
		}

		// Runs the routine until it yields something to wait for, or ends.
		void Advance()
		{
			while (IsRunning)
			{
				var top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, owner);
					Finish();
					return;
				}
				if (!IsRunning) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}

				var current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (current is Coroutine other)
				{
					if (!other.IsRunning) continue;
					(other.waiters ??= new List<Coroutine>()).Add(this);
				}
				waitingFor = current;
				yieldFrame = Time.frameCount;
				yieldSerial = phaseSerial;
				if (current is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
				return;
			}
		}

		void Finish()
		{
			finished = true;
			running.Remove(this);
			if (waiters == null) return;
			foreach (var waiter in waiters)
			{
				if (waiter.IsRunning && waiter.waitingFor == this) waiter.Advance();
			}
			waiters = null;
		}

		internal enum Phase { AfterFixedUpdate, AfterUpdate, EndOfFrame }

		bool IsReady(Phase phase)
		{
			if (yieldSerial >= phaseSerial) return false;
			if (waitingFor is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (yieldFrame >= Time.frameCount) return false;
			switch (waitingFor)
			{
				case WaitForFixedUpdate _: return phase == Phase.AfterFixedUpdate;
				case WaitForSeconds _: return phase == Phase.AfterUpdate && Time.time >= resumeTime;
				case Coroutine _: return false;
				case AsyncOperation op: return phase == Phase.AfterUpdate && op.isDone;
				default: return phase == Phase.AfterUpdate;
			}
		}

		internal static void StepAll(Phase phase)
		{
			phaseSerial++;
			var ready = running.Where(c => c.IsRunning && c.IsReady(phase)).ToList();
			foreach (var coroutine in ready)
			{
				if (!coroutine.IsRunning || coroutine.yieldSerial >= phaseSerial) continue;
				if (!coroutine.owner.IsAlive || !coroutine.owner.gameObject.activeInHierarchy)
				{
					coroutine.Halt();
					continue;
				}
				coroutine.Advance();
			}
		}
	}
}
