// Stand-in for UnityEngine (Unity is not rebuilt here): GameObject, a named holder of components in the
// transform hierarchy. Activation runs Awake / OnEnable / OnDisable on its components as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool selfActive = true;
		// Prefab assets live outside every scene: no messages, no valid scene (see StandInEngine.MarkAsPrefab).
		internal bool isAsset;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Register();
			AttachTransform(components.Any(t => t == typeof(RectTransform)) ? new RectTransform() : new Transform());
			foreach (var type in components)
			{
				if (type == typeof(Transform) || type == typeof(RectTransform)) continue;
				AddComponent(type);
			}
		}

		void AttachTransform(Transform t)
		{
			t.gameObject = this;
			components.Insert(0, t);
			t.Register();
		}

		internal override bool IsAlive => !isDestroyed;

		public Transform transform => components.Count > 0 ? components[0] as Transform : null;

		public GameObject gameObject => this;

		/// <summary>
		/// Any string is accepted, unlike Unity, which throws when the tag isn't defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is stored, unlike Unity, which accepts only layers 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public Scene scene
		{
			get
			{
				if (isDestroyed) return default(Scene);
				var root = transform.root.gameObject;
				// Every live, non-asset object reports the active scene here, unlike Unity, where
				// each object reports the scene it actually belongs to.
				return root.isAsset ? default(Scene) : SceneManager.GetActiveScene();
			}
		}

		// ---- activation ----

		public bool activeSelf => selfActive;

		public bool activeInHierarchy
		{
			get
			{
				if (isDestroyed || !selfActive) return false;
				var parent = transform.parent;
				if (parent == null) return !isAsset;
				return parent.gameObject.activeInHierarchy;
			}
		}

		// Used by Instantiate while a copy is built: no messages.
		internal void SetActiveSilently(bool value)
		{
			selfActive = value;
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool wasActive = activeInHierarchy;
			selfActive = value;
			StandInEngine.HierarchyActivationChanged(this, wasActive);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// A destroyed object throws InvalidOperationException here, where Unity throws
			// MissingReferenceException.
			if (isDestroyed) throw new InvalidOperationException("Cannot add a component to a destroyed GameObject.");
			if (componentType == typeof(RectTransform))
			{
				var old = transform;
				if (old is RectTransform) return old;
				var rect = new RectTransform();
				rect.TakeOverFrom(old);
				components[0] = rect;
				rect.gameObject = this;
				old.Unregister();
				old.isDestroyed = true;
				rect.Register();
				return rect;
			}
			if (componentType == typeof(Transform)) return transform;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
				throw new ArgumentException("AddComponent: " + componentType + " is not a concrete component type.");

			// As in Unity, components named by [RequireComponent] come first.
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && GetComponent(required) == null) AddComponent(required);
				}
			}

			var component = (Component)Activator.CreateInstance(componentType, true);
			SerializationRules.FillNullFields(component);
			AttachComponent(component);
			StandInEngine.ComponentAdded(component);
			return component;
		}

		// Adds without running any message (used when cloning).
		internal void AttachComponent(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			component.Register();
		}

		internal void RemoveComponent(Component component)
		{
			components.Remove(component);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
			{
				if (c.IsAlive && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => c.IsAlive && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return ComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return ComponentsInChildren(type, includeInactive).ToArray();
		}

		// Depth first, this object first, as Unity orders them.
		IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in GetComponents(type)) yield return c;
			foreach (var child in transform.children.ToArray())
			{
				if (!child.IsAlive) continue;
				foreach (var c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
			}
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type)
		{
			return GetComponentInParent(type, false);
		}

		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			return ComponentsInParent(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			return ComponentsInParent(type, includeInactive).ToArray();
		}

		// This object first, then up to the root.
		IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var go = t.gameObject;
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (var c in go.GetComponents(type)) yield return c;
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour && c.IsAlive) received |= StandInEngine.InvokeMessage(c, methodName, value, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in ComponentsInChildren(typeof(MonoBehaviour), false).ToArray())
			{
				if (c.IsAlive) received |= StandInEngine.InvokeMessage(c, methodName, parameter, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			// Only the whole name is compared, unlike Unity, which treats a name containing '/' as
			// a path down the hierarchy.
			return AllOfType(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		internal override void DestroyNow()
		{
			StandInEngine.DestroyGameObject(this);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
