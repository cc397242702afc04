// Stand-in for UnityEngine (Unity is not rebuilt here): ScriptableObject (data assets) and Resources.
using System;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
			Register();
		}

		// As in Unity, CreateInstance runs Awake and OnEnable.
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			SerializationRules.FillNullFields(instance);
			StandInEngine.InvokeMessage(instance, "Awake", null, false);
			StandInEngine.InvokeMessage(instance, "OnEnable", null, false);
			return instance;
		}

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			StandInEngine.InvokeMessage(this, "OnDisable", null, false);
			StandInEngine.InvokeMessage(this, "OnDestroy", null, false);
			base.DestroyNow();
		}
	}

	public static class Resources
	{
		// Every live object of the type: inactive objects, prefab assets and ScriptableObjects too.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Object.AllOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.AllOfType(type).ToArray();
		}
	}
}
