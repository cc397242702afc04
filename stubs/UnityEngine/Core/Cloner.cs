// Stand-in for UnityEngine (Unity is not rebuilt here): what Object.Instantiate does. A GameObject tree is
// copied with its components; serialized fields are copied (lists, arrays and [Serializable] objects deeply),
// references to objects inside the copied tree point at their copies, and the copy gets Awake / OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				var memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				CopyFields(so, copy, memo);
				SerializationRules.FillNullFields(copy);
				copy.name = so.name + "(Clone)";
				return copy;
			}

			GameObject originalRoot = original is GameObject g ? g : (original as Component)?.gameObject;
			// Only ScriptableObjects, GameObjects and Components can be copied here; anything else
			// throws. Unity can also Instantiate other Objects, such as a Material or a Mesh.
			if (originalRoot == null) throw new ArgumentException("Instantiate: cannot copy " + original.GetType());

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyTree(originalRoot, map);
			root.name = originalRoot.name + "(Clone)";

			// Serialized fields, with references into the tree pointed at the copies.
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component source && !(source is Transform))
				{
					CopyFields(source, pair.Value, map);
					SerializationRules.FillNullFields(pair.Value);
				}
			}

			// The copy is still silent (no messages ran); activation runs once below.
			var t = root.transform;
			var from = originalRoot.transform;
			if (parent == null || worldPositionStays)
			{
				t.localPosition = from.position;
				t.localRotation = from.rotation;
				t.localScale = from.lossyScale;
			}
			if (parent != null) t.SetParent(parent, worldPositionStays);
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;

			if (root.activeInHierarchy) StandInEngine.HierarchyActivationChanged(root, false);

			return original is GameObject ? root : (Object)map[original];
		}

		// Copies GameObjects, transforms and components without running messages (the copy starts inactive).
		static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
		{
			var copy = new GameObject(original.name);
			map[original] = copy;
			copy.SetActiveSilently(false);
			if (original.transform is RectTransform) copy.AddComponent(typeof(RectTransform));
			copy.transform.CopyLocalFrom(original.transform);
			map[original.transform] = copy.transform;
			copy.tag = original.tag;
			copy.layer = original.layer;

			foreach (var component in original.components)
			{
				if (component is Transform || !component.IsAlive) continue;
				var c = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.AttachComponent(c);
				if (c is Behaviour b)
				{
					b.SetEnabledSilently(((Behaviour)component).enabled);
					StandInEngine.Track(b);
				}
				map[component] = c;
			}

			foreach (var child in original.transform.children)
			{
				if (!child.IsAlive) continue;
				var childCopy = CopyTree(child.gameObject, map);
				copy.transform.AttachChildRaw(childCopy.transform);
			}
			copy.SetActiveSilently(original.activeSelf);
			return copy;
		}

		// ---- field copying ----

		// Fields a copy carries: Unity's serialized fields; for the stand-ins' own types (UI, ...) their whole state.
		static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			var stubs = typeof(Object).Assembly;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (SerializationRules.IsEngineBase(t)) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly == stubs || SerializationRules.IsSerialized(f)) yield return f;
				}
			}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in CopiedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
			if (value is Delegate) return null;
			// An object reached twice maps to one copy, so shared references and cycles survive
			// the copy. Unity's serializer writes a plain [Serializable] object inline at each
			// field that holds it, so two fields sharing one object end up with separate copies
			// there.
			if (map.TryGetValue(value, out var mapped)) return mapped;
			if (value is Object) return value;

			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (var item in list)
				{
					if (item is Delegate) continue;
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (type.IsGenericType && value is IDictionary dictionary)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry entry in dictionary) copy[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
				return copy;
			}
			if (SerializationRules.IsSerializableClass(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var copy = Activator.CreateInstance(type, true);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
