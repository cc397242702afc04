// Stand-in for UnityEngine (Unity is not rebuilt here): JsonUtility through Newtonsoft.Json, with Unity's rules:
// public fields and [SerializeField] private fields (inherited ones too), no properties, no [NonSerialized];
// nested [Serializable] types, lists and arrays; enums as numbers; a null string field as "", infinity and NaN
// as the symbols Infinity and NaN. References to engine objects are left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class UnityFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return SerializationRules.SerializedFields(objectType)
					.Where(f => SerializationRules.IsSerializableType(f.FieldType, false)).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				if (property.PropertyType == typeof(string)) property.ValueProvider = new NullStringAsEmpty(property.ValueProvider);
				return property;
			}
		}

		// Unity writes a null string field as "".
		class NullStringAsEmpty : IValueProvider
		{
			readonly IValueProvider inner;
			public NullStringAsEmpty(IValueProvider inner) { this.inner = inner; }
			public object GetValue(object target) => inner.GetValue(target) ?? "";
			public void SetValue(object target, object value) => inner.SetValue(target, value);
		}

		static JsonSerializerSettings Settings(bool pretty)
		{
			return new JsonSerializerSettings
			{
				ContractResolver = new UnityFieldsResolver(),
				Formatting = pretty ? Formatting.Indented : Formatting.None,
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				FloatFormatHandling = FloatFormatHandling.Symbol
			};
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, Settings(prettyPrint));
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
			var obj = Activator.CreateInstance(type, true);
			JsonConvert.PopulateObject(json, obj, Settings(false));
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false));
		}
	}
}
