// Stand-in for UnityEngine (Unity is not rebuilt here): the engine's player loop. The host calls
// RunFrame(deltaTime) once a frame; messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationQuit) are called by reflection, with any access modifier, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandInEngine
	{
		// Every live Behaviour attached to a GameObject, in the order they were added.
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>True once Quit (or Application.Quit) was called: the host should stop running frames.</summary>
		public static bool QuitRequested { get; private set; }

		/// <summary>Runs one frame: advances Time, then Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);

			RunStarts();
			CallOnRunning("FixedUpdate");
			Coroutine.StepAll(Coroutine.Phase.AfterFixedUpdate);
			ProcessDestroys();

			RunStarts();
			CallOnRunning("Update");
			Coroutine.StepAll(Coroutine.Phase.AfterUpdate);
			ProcessDestroys();

			CallOnRunning("LateUpdate");
			ProcessDestroys();

			Canvas.ForceUpdateCanvases();

			Coroutine.StepAll(Coroutine.Phase.EndOfFrame);
			ProcessDestroys();
		}

		/// <summary>Ends the play session: OnApplicationQuit on every active script.</summary>
		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			foreach (var b in behaviours.ToArray())
			{
				if (b is MonoBehaviour && b.IsAlive && b.gameObject.activeInHierarchy) InvokeMessage(b, "OnApplicationQuit", null, false);
			}
		}

		/// <summary>
		/// Marks a GameObject tree as a prefab asset: outside every scene (scene not valid), never active in the
		/// hierarchy, so its scripts get no messages. Instantiate makes live copies of it.
		/// Call it right after creating the root, before adding components.
		/// </summary>
		public static void MarkAsPrefab(GameObject root)
		{
			bool wasActive = root.activeInHierarchy;
			root.isAsset = true;
			HierarchyActivationChanged(root, wasActive);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (methodCache.TryGetValue(key, out var cached)) return cached;
			MethodInfo found = null;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
			{
				found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition
					&& m.GetParameters().Length == (withArgument ? 1 : 0));
			}
			methodCache[key] = found;
			return found;
		}

		// Calls a message on one component. Exceptions are logged, as Unity does. Returns whether a receiver existed.
		internal static bool InvokeMessage(Object target, string name, object argument, bool argumentAllowed)
		{
			MethodInfo method = null;
			bool withArgument = false;
			if (argumentAllowed && argument != null)
			{
				method = FindMethod(target.GetType(), name, true);
				withArgument = method != null;
			}
			if (method == null) method = FindMethod(target.GetType(), name, false);
			if (method == null && argumentAllowed)
			{
				method = FindMethod(target.GetType(), name, true);
				withArgument = method != null;
			}
			if (method == null) return false;

			try
			{
				var result = method.Invoke(target, withArgument ? new[] { argument } : null);
				if (result is IEnumerator routine && target is MonoBehaviour mono) mono.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			return true;
		}

		static void CallOnRunning(string message)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (b is MonoBehaviour && b.started && b.isActiveAndEnabled) InvokeMessage(b, message, null, false);
			}
		}

		static void RunStarts()
		{
			foreach (var b in behaviours.ToArray())
			{
				if (b is MonoBehaviour && !b.started && b.awoken && b.isActiveAndEnabled)
				{
					b.started = true;
					InvokeMessage(b, "Start", null, false);
				}
			}
		}

		static void Awake(Behaviour b)
		{
			b.awoken = true;
			InvokeMessage(b, "Awake", null, false);
		}

		static void OnEnable(Behaviour b)
		{
			b.onEnableCalled = true;
			InvokeMessage(b, "OnEnable", null, false);
		}

		static void OnDisable(Behaviour b)
		{
			b.onEnableCalled = false;
			InvokeMessage(b, "OnDisable", null, false);
		}

		// ---- lifecycle hooks from GameObject / Component ----

		internal static void ComponentAdded(Component component)
		{
			if (!(component is Behaviour b)) return;
			behaviours.Add(b);
			if (!b.gameObject.activeInHierarchy) return;
			Awake(b);
			if (b.IsAlive && b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy) OnEnable(b);
		}

		// A Behaviour attached without messages (an Instantiate copy).
		internal static void Track(Behaviour b)
		{
			behaviours.Add(b);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.IsAlive || !b.gameObject.activeInHierarchy) return;
			if (b.enabled)
			{
				if (!b.awoken) Awake(b);
				if (!b.onEnableCalled && b.enabled) OnEnable(b);
			}
			else if (b.onEnableCalled)
			{
				OnDisable(b);
			}
		}

		// The GameObjects of a tree, depth first, parents before children.
		static List<GameObject> Tree(GameObject root)
		{
			var list = new List<GameObject>();
			void Walk(GameObject go)
			{
				list.Add(go);
				foreach (var child in go.transform.children) Walk(child.gameObject);
			}
			Walk(root);
			return list;
		}

		// Called after activeSelf, the parent or the prefab mark of a GameObject changed.
		internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
		{
			bool isActive = go.activeInHierarchy;
			if (wasActive == isActive) return;
			if (isActive) Activate(go);
			else Deactivate(go);
		}

		// As when Unity loads a scene or activates an object: every object of the tree exists before the first Awake.
		static void Activate(GameObject root)
		{
			foreach (var go in Tree(root))
			{
				foreach (var c in go.components.ToArray())
				{
					if (!(c is Behaviour b) || !b.IsAlive || !go.activeInHierarchy) continue;
					if (!b.awoken) Awake(b);
					if (b.IsAlive && b.enabled && !b.onEnableCalled && go.activeInHierarchy) OnEnable(b);
				}
			}
		}

		// Objects that were active lose OnEnable state and their coroutines (Unity stops them with the object).
		static void Deactivate(GameObject root)
		{
			foreach (var go in Tree(root))
			{
				foreach (var c in go.components.ToArray())
				{
					if (!(c is Behaviour b) || !b.IsAlive) continue;
					if (b.onEnableCalled) OnDisable(b);
					if (b is MonoBehaviour mono) Coroutine.StopAllOf(mono);
				}
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object target, float delay)
		{
			if (target.destroyQueued && delay <= 0f)
			{
				pendingDestroys.RemoveAll(p => ReferenceEquals(p.target, target));
			}
			target.destroyQueued = true;
			pendingDestroys.Add((target, Time.time + Math.Max(0f, delay)));
		}

		static void ProcessDestroys()
		{
			var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
			if (due.Count == 0) return;
			pendingDestroys.RemoveAll(p => p.time <= Time.time);
			foreach (var (target, _) in due)
			{
				if (target) target.DestroyNow();
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.isDestroyed) return;
			var tree = Tree(go);
			if (go.activeInHierarchy) Deactivate(go);

			foreach (var member in tree)
			{
				foreach (var c in member.components.ToArray())
				{
					if (c is MonoBehaviour mono) Coroutine.StopAllOf(mono);
					if (c is Behaviour b && b.awoken && !b.isDestroyed) InvokeMessage(b, "OnDestroy", null, false);
				}
			}

			var parent = go.transform.parent;
			if (parent != null) parent.RemoveChild(go.transform);
			foreach (var member in tree)
			{
				foreach (var c in member.components)
				{
					c.isDestroyed = true;
					c.Unregister();
					if (c is Behaviour b) behaviours.Remove(b);
				}
				member.isDestroyed = true;
				member.Unregister();
			}
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.isDestroyed) return;
			if (c is Transform)
			{
				Debug.LogError("Destroying the Transform of '" + c.name + "' is not permitted; destroy the GameObject instead.");
				return;
			}
			if (c is Behaviour b)
			{
				if (b.onEnableCalled && b.gameObject.activeInHierarchy) OnDisable(b);
				if (b is MonoBehaviour mono) Coroutine.StopAllOf(mono);
				if (b.awoken) InvokeMessage(b, "OnDestroy", null, false);
				behaviours.Remove(b);
			}
			c.gameObject.RemoveComponent(c);
			c.isDestroyed = true;
			c.Unregister();
		}
	}
}
