// Stand-in for UnityEngine (Unity is not rebuilt here): which fields Unity's serializer keeps.
using System;
using System.Collections.Generic;
using System.Reflection;

// The field and type flags Unity's serializer reads are marked obsolete for .NET's own formatters only.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class SerializationRules
	{
		// Public fields and [SerializeField] fields, not static, const, readonly or [NonSerialized].
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

		// The engine's own base classes, whose bookkeeping fields are never serialized or copied.
		internal static bool IsEngineBase(Type type)
		{
			return Array.IndexOf(engineBases, type) >= 0;
		}

		// Types marked [Serializable].
		internal static bool IsSerializableClass(Type type)
		{
			return (type.Attributes & TypeAttributes.Serializable) != 0;
		}

		// Field types Unity's serializer writes: primitives, strings, enums, the engine's structs, [Serializable]
		// classes and structs, one-dimensional arrays and List<T> of those; references to engine objects.
		internal static bool IsSerializableType(Type type, bool allowObjectReferences)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return allowObjectReferences;
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), allowObjectReferences);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0], allowObjectReferences);
			if (type.IsInterface || type.IsAbstract || type.ContainsGenericParameters) return false;
			if (type.Namespace != null && type.Namespace.StartsWith("System")) return false; // e.g. Dictionary: not serialized by Unity
			return IsSerializableClass(type) || type.IsValueType && type.Namespace == "UnityEngine";
		}

		// The serialized fields of a type, base classes first (the engine's own bases left out).
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
			var fields = new List<FieldInfo>();
			foreach (var t in chain)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f) && IsSerializableType(f.FieldType, true)) fields.Add(f);
				}
			}
			return fields;
		}

		// As Unity's serializer leaves them on a new component, asset or copy: serialized strings, arrays, lists
		// and [Serializable] objects are never null (references to engine objects stay null).
		internal static void FillNullFields(object obj, int depth = 0)
		{
			if (depth > 7) return;
			foreach (var f in SerializedFields(obj.GetType()))
			{
				var type = f.FieldType;
				if (typeof(Object).IsAssignableFrom(type)) continue;
				var value = f.GetValue(obj);
				if (value == null)
				{
					if (type == typeof(string)) value = "";
					else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
					else if (type.IsClass && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						value = Activator.CreateInstance(type, true);
					else continue;
					f.SetValue(obj, value);
				}
				if (type.IsClass && type != typeof(string) && !type.IsArray && !(value is System.Collections.IList)) FillNullFields(value, depth + 1);
			}
		}
	}
}
