// Stand-in for UnityEngine (Unity is not rebuilt here): PlayerPrefs, kept in memory and saved as JSON to
// PlayerPrefs.json under Application.persistentDataPath (on Save, on every change, and read at first use).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Entry
		{
			public string type;
			public string value;
		}

		static Dictionary<string, Entry> entries;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, Entry> Entries
		{
			get
			{
				if (entries == null)
				{
					entries = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, Entry>()
						: new Dictionary<string, Entry>();
				}
				return entries;
			}
		}

		/// <summary>
		/// This stub writes the file to disk on every change; Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, string type, string value)
		{
			Entries[key] = new Entry { type = type, value = value };
			Save();
		}

		static string Get(string key, string type)
		{
			return Entries.TryGetValue(key, out var e) && e.type == type ? e.value : null;
		}

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue)
		{
			var v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue)
		{
			var v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

		public static bool HasKey(string key) => Entries.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (Entries.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Entries.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Entries, Formatting.Indented));
		}
	}
}
