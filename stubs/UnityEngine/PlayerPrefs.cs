// Part of the stand-in for the Unity engine: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.txt (one "type<TAB>key<TAB>value" a line).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		/// <summary>Reads the file of the current persistentDataPath (EngineHost.Init calls it).</summary>
		internal static void Load()
		{
			values_.Clear();
			if (!File.Exists(FilePath))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				switch (parts[0])
				{
					case "int": values_[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "float": values_[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
					default: values_[key] = value; break;
				}
			}
		}

		/// <summary>
		/// Values set since Init reach the file only through this call. Unity also writes its
		/// preferences to disk when the application quits, which this stub never does, so a run
		/// that ends without Save loses them.
		/// </summary>
		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values_)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
				text.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString(), Encoding.UTF8);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
				{
					result.Append(s[i]);
				}
			}
			return result.ToString();
		}

		public static bool HasKey(string key)
		{
			return values_.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values_.Remove(key);
		}

		public static void DeleteAll()
		{
			values_.Clear();
		}

		public static void SetInt(string key, int value)
		{
			values_[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values_[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values_[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values_.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return values_.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values_.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
	}
}
