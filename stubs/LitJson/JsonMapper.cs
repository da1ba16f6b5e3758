// Stand-in for LitJson's JsonMapper: maps JSON onto the game's classes and back, reading and writing with Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	public class JsonException : Exception
	{
		public JsonException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// JSON とオブジェクトの相互変換
	/// </summary>
	public static class JsonMapper
	{
		private static readonly Dictionary<Type, Dictionary<Type, Func<object, object>>> custom_importers_ = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();
		private static readonly Dictionary<Type, Dictionary<Type, Func<object, object>>> base_importers_ = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();
		private static readonly Dictionary<Type, Dictionary<string, MemberInfo>> members_ = new Dictionary<Type, Dictionary<string, MemberInfo>>();

		static JsonMapper()
		{
			// JSON の整数は int（収まらなければ long）、小数は double で読まれる。long への変換は登録されたものだけ
			foreach (Type t in new Type[] { typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(uint), typeof(ulong), typeof(float), typeof(double), typeof(decimal) })
			{
				AddImporter(base_importers_, typeof(int), t, v => Convert.ChangeType(v, t, CultureInfo.InvariantCulture));
			}
			foreach (Type t in new Type[] { typeof(ulong), typeof(double), typeof(decimal) })
			{
				AddImporter(base_importers_, typeof(long), t, v => Convert.ChangeType(v, t, CultureInfo.InvariantCulture));
			}
			AddImporter(base_importers_, typeof(double), typeof(float), v => (float)(double)v);
			AddImporter(base_importers_, typeof(double), typeof(decimal), v => (decimal)(double)v);
			AddImporter(base_importers_, typeof(string), typeof(char), v => ((string)v)[0]);
			AddImporter(base_importers_, typeof(string), typeof(DateTime), v => DateTime.Parse((string)v, CultureInfo.InvariantCulture));
		}

		public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
		{
			lock (custom_importers_)
			{
				AddImporter(custom_importers_, typeof(TJson), typeof(TValue), v => importer((TJson)v));
			}
		}

		public static T ToObject<T>(string json)
		{
			using (JsonTextReader reader = CreateReader(json))
			{
				return (T)ReadValue(typeof(T), reader);
			}
		}

		public static JsonData ToObject(string json)
		{
			using (JsonTextReader reader = CreateReader(json))
			{
				return ReadData(reader);
			}
		}

		public static string ToJson(object obj)
		{
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			using (JsonTextWriter writer = new JsonTextWriter(text))
			{
				writer.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
				WriteValue(obj, writer);
			}
			return text.ToString();
		}

		private static void AddImporter(Dictionary<Type, Dictionary<Type, Func<object, object>>> table, Type json_type, Type value_type, Func<object, object> importer)
		{
			if (!table.ContainsKey(json_type))
			{
				table[json_type] = new Dictionary<Type, Func<object, object>>();
			}
			table[json_type][value_type] = importer;
		}

		private static JsonTextReader CreateReader(string json)
		{
			// This reader is Newtonsoft's JsonTextReader, which also takes some input that
			// LitJson's own reader refuses, such as property names without quotes.
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Double;
			Next(reader);
			return reader;
		}

		private static void Next(JsonTextReader reader)
		{
			do
			{
				if (!reader.Read())
				{
					throw new JsonException("Input doesn't evaluate to proper JSON text");
				}
			}
			while (reader.TokenType == JsonToken.Comment);
		}

		private static object Scalar(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.Integer)
			{
				if (!(reader.Value is long))
				{
					throw new JsonException("Number out of range: " + reader.Value);
				}
				long number = (long)reader.Value;
				if (number >= int.MinValue && number <= int.MaxValue)
				{
					return (int)number;
				}
				return number;
			}
			return reader.Value;
		}

		private static JsonData ReadData(JsonTextReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonToken.Null:
					return null;
				case JsonToken.StartArray:
					List<JsonData> array = new List<JsonData>();
					for (Next(reader); reader.TokenType != JsonToken.EndArray; Next(reader))
					{
						array.Add(ReadData(reader));
					}
					return new JsonData(array);
				case JsonToken.StartObject:
					Dictionary<string, JsonData> obj = new Dictionary<string, JsonData>();
					for (Next(reader); reader.TokenType != JsonToken.EndObject; Next(reader))
					{
						string key = (string)reader.Value;
						Next(reader);
						obj[key] = ReadData(reader);
					}
					return new JsonData(obj);
				case JsonToken.Integer:
				case JsonToken.Float:
				case JsonToken.String:
				case JsonToken.Boolean:
					return new JsonData(Scalar(reader));
			}
			throw new JsonException("Unexpected token " + reader.TokenType);
		}

		private static object ReadValue(Type type, JsonTextReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonToken.Null:
					if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
					{
						throw new JsonException("Can't assign null to an instance of type " + type);
					}
					return null;
				case JsonToken.Integer:
				case JsonToken.Float:
				case JsonToken.String:
				case JsonToken.Boolean:
					return Import(Scalar(reader), Nullable.GetUnderlyingType(type) ?? type);
				case JsonToken.StartArray:
					return ReadArray(type, reader);
				case JsonToken.StartObject:
					return ReadObject(type, reader);
			}
			throw new JsonException("Unexpected token " + reader.TokenType);
		}

		private static object Import(object value, Type type)
		{
			Type json_type = value.GetType();
			if (type.IsAssignableFrom(json_type))
			{
				return value;
			}
			Func<object, object> importer = FindImporter(custom_importers_, json_type, type) ?? FindImporter(base_importers_, json_type, type);
			if (importer != null)
			{
				return importer(value);
			}
			if (type.IsEnum && (value is int || value is long))
			{
				return Enum.ToObject(type, value);
			}
			MethodInfo op = type.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new Type[] { json_type }, null);
			if (op != null && op.ReturnType == type)
			{
				return op.Invoke(null, new object[] { value });
			}
			throw new JsonException(string.Format("Can't assign value '{0}' (type {1}) to type {2}", value, json_type, type));
		}

		private static Func<object, object> FindImporter(Dictionary<Type, Dictionary<Type, Func<object, object>>> table, Type json_type, Type value_type)
		{
			lock (custom_importers_)
			{
				Dictionary<Type, Func<object, object>> row;
				Func<object, object> importer;
				if (table.TryGetValue(json_type, out row) && row.TryGetValue(value_type, out importer))
				{
					return importer;
				}
				return null;
			}
		}

		private static object ReadArray(Type type, JsonTextReader reader)
		{
			IList list;
			Type element_type = typeof(object);
			if (type.IsArray)
			{
				list = new ArrayList();
				element_type = type.GetElementType();
			}
			else if (typeof(IList).IsAssignableFrom(type) && !type.IsAbstract)
			{
				list = (IList)Activator.CreateInstance(type);
				Type generic = type.GetInterface("System.Collections.Generic.IList`1");
				if (generic != null)
				{
					element_type = generic.GetGenericArguments()[0];
				}
			}
			else
			{
				throw new JsonException(string.Format("Type {0} can't act as an array", type));
			}

			for (Next(reader); reader.TokenType != JsonToken.EndArray; Next(reader))
			{
				list.Add(ReadValue(element_type, reader));
			}

			if (!type.IsArray)
			{
				return list;
			}
			Array array = Array.CreateInstance(element_type, list.Count);
			list.CopyTo(array, 0);
			return array;
		}

		private static object ReadObject(Type type, JsonTextReader reader)
		{
			if (type.IsArray || type.IsPrimitive || type == typeof(string) || type.IsAbstract)
			{
				throw new JsonException(string.Format("Type {0} can't be read from a JSON object", type));
			}
			object instance = Activator.CreateInstance(type);
			IDictionary dictionary = instance as IDictionary;
			Type value_type = typeof(object);
			if (dictionary != null)
			{
				Type generic = type.GetInterface("System.Collections.Generic.IDictionary`2");
				if (generic != null)
				{
					value_type = generic.GetGenericArguments()[1];
				}
			}
			Dictionary<string, MemberInfo> members = GetMembers(type);

			for (Next(reader); reader.TokenType != JsonToken.EndObject; Next(reader))
			{
				string name = (string)reader.Value;
				Next(reader);
				MemberInfo member;
				if (members.TryGetValue(name, out member))
				{
					FieldInfo field = member as FieldInfo;
					if (field != null)
					{
						field.SetValue(instance, ReadValue(field.FieldType, reader));
					}
					else
					{
						PropertyInfo property = (PropertyInfo)member;
						object value = ReadValue(property.PropertyType, reader);
						if (property.CanWrite)
						{
							property.SetValue(instance, value, null);
						}
					}
				}
				else if (dictionary != null)
				{
					dictionary.Add(name, ReadValue(value_type, reader));
				}
				else
				{
					// 知らないキーは読み飛ばす
					reader.Skip();
				}
			}
			return instance;
		}

		private static Dictionary<string, MemberInfo> GetMembers(Type type)
		{
			lock (members_)
			{
				Dictionary<string, MemberInfo> members;
				if (!members_.TryGetValue(type, out members))
				{
					members = new Dictionary<string, MemberInfo>();
					foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
					{
						if (property.GetIndexParameters().Length == 0)
						{
							members[property.Name] = property;
						}
					}
					foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						members[field.Name] = field;
					}
					members_[type] = members;
				}
				return members;
			}
		}

		/// <summary>
		/// This recursion has no depth limit, unlike LitJson, which throws a JsonException once
		/// export nests deeper than 100 levels.
		/// </summary>
		private static void WriteValue(object obj, JsonTextWriter writer)
		{
			if (obj == null)
			{
				writer.WriteNull();
			}
			else if (obj is string || obj is bool || obj is double || obj is float || obj is decimal || obj is char)
			{
				writer.WriteValue(obj);
			}
			else if (obj is Enum)
			{
				writer.WriteValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
			}
			else if (obj.GetType().IsPrimitive)
			{
				writer.WriteValue(obj);
			}
			else if (obj is DateTime)
			{
				writer.WriteValue(((DateTime)obj).ToString(CultureInfo.InvariantCulture));
			}
			else if (obj is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					WriteValue(entry.Value, writer);
				}
				writer.WriteEndObject();
			}
			else if (obj is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)obj)
				{
					WriteValue(item, writer);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStartObject();
				foreach (MemberInfo member in GetMembers(obj.GetType()).Values)
				{
					FieldInfo field = member as FieldInfo;
					PropertyInfo property = member as PropertyInfo;
					if (field != null)
					{
						writer.WritePropertyName(field.Name);
						WriteValue(field.GetValue(obj), writer);
					}
					else if (property.CanRead && property.GetGetMethod() != null)
					{
						writer.WritePropertyName(property.Name);
						WriteValue(property.GetValue(obj, null), writer);
					}
				}
				writer.WriteEndObject();
			}
		}
	}
}
