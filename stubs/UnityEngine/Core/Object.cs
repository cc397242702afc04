// Stand-in for UnityEngine (Unity is not rebuilt here): Object, the base of every engine object.
// Destroyed objects compare == null and are false as bool, as in Unity; a registry of live objects
// answers Resources.FindObjectsOfTypeAll and FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId = 0;
		// Live objects by instance id (insertion ordered while nothing is removed).
		internal static readonly Dictionary<int, Object> registry = new Dictionary<int, Object>();

		readonly int instanceId;
		string objectName = "";
		internal bool isDestroyed;
		internal bool destroyQueued;

		public Object()
		{
			instanceId = --nextInstanceId;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal void Register()
		{
			registry[instanceId] = this;
		}

		internal void Unregister()
		{
			registry.Remove(instanceId);
		}

		// Overridden by GameObject / Component to say whether the object is gone.
		internal virtual bool IsAlive => !isDestroyed;

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || !o.IsAlive;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---- destruction ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// As in Unity, the object goes at the end of the current frame (or after t seconds of game time).
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			StandInEngine.QueueDestroy(obj, t);
		}

		internal virtual void DestroyNow()
		{
			isDestroyed = true;
			Unregister();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Scenes are never unloaded here.
		}

		// ---- instantiation ----

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null, false);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Instantiate(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, position, rotation, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		// ---- finding ----

		// Live objects of a type, including inactive objects, prefab assets and ScriptableObjects.
		internal static IEnumerable<Object> AllOfType(Type type)
		{
			return registry.Values.Where(o => o.IsAlive && type.IsInstanceOfType(o)).ToList();
		}

		static bool IsFindable(Object o)
		{
			if (o is GameObject go) return go.activeInHierarchy;
			if (o is Component c) return c.gameObject.activeInHierarchy;
			return true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return AllOfType(type).Where(IsFindable).ToArray();
		}
	}
}
