// Stand-in for LitJson's JsonData (a parsed JSON value), with the members the game calls.
using System;
using System.Collections.Generic;

namespace LitJson
{
	/// <summary>
	/// JSON の値（オブジェクト・配列・文字列・数値・真偽値）
	/// </summary>
	public class JsonData
	{
		private object value_;
		private Dictionary<string, JsonData> object_;
		private List<JsonData> array_;

		internal JsonData(object value)
		{
			value_ = value;
		}

		internal JsonData(Dictionary<string, JsonData> obj)
		{
			object_ = obj;
		}

		internal JsonData(List<JsonData> array)
		{
			array_ = array;
		}

		public bool IsObject { get { return object_ != null; } }
		public bool IsArray { get { return array_ != null; } }
		public bool IsString { get { return value_ is string; } }
		public bool IsInt { get { return value_ is int; } }
		public bool IsLong { get { return value_ is long; } }
		public bool IsDouble { get { return value_ is double; } }
		public bool IsBoolean { get { return value_ is bool; } }

		public ICollection<string> Keys
		{
			get
			{
				if (object_ == null)
				{
					throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				}
				return object_.Keys;
			}
		}

		public int Count
		{
			get
			{
				if (object_ != null)
				{
					return object_.Count;
				}
				if (array_ != null)
				{
					return array_.Count;
				}
				throw new InvalidOperationException("Instance of JsonData is not a collection");
			}
		}

		/// <summary>
		/// Both indexers only read here, unlike LitJson, whose indexers also set values and turn an
		/// empty JsonData into an object or an array on first use.
		/// </summary>
		public JsonData this[string key]
		{
			get
			{
				if (object_ == null)
				{
					throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				}
				return object_[key];
			}
		}

		public JsonData this[int index]
		{
			get
			{
				if (array_ == null)
				{
					throw new InvalidOperationException("Instance of JsonData is not a list");
				}
				return array_[index];
			}
		}

		public static explicit operator int(JsonData data)
		{
			return data.As<int>("an int");
		}

		public static explicit operator long(JsonData data)
		{
			return data.As<long>("a long");
		}

		public static explicit operator double(JsonData data)
		{
			return data.As<double>("a double");
		}

		public static explicit operator bool(JsonData data)
		{
			return data.As<bool>("a boolean");
		}

		public static explicit operator string(JsonData data)
		{
			if (!(data.value_ is string))
			{
				throw new InvalidCastException("Instance of JsonData doesn't hold a string");
			}
			return (string)data.value_;
		}

		private T As<T>(string what)
		{
			if (!(value_ is T))
			{
				throw new InvalidCastException("Instance of JsonData doesn't hold " + what);
			}
			return (T)value_;
		}
	}
}
