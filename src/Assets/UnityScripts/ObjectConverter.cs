/*
 * Converts between the Lua value on top of the stack and .NET objects by reflection, in both
 * directions. ToObject<T> reads the value at index -1 without popping it. PushObject pushes a new
 * value for null and for every handled type. Both directions check the type in the same order:
 * primitives, string, enum, array, and then anything else, which is treated as an IList, an
 * IDictionary or a plain object mapped through its public fields. Multi-dimensional arrays become
 * tables nested once per rank. Values read with no target type go through the untyped reader
 * instead.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UniLua;

namespace UniLuaHelper 
{
	public static class ObjectConverter 
	{
		public static T ToObject<T>(ILuaState lua)
		{		
			return (T)ToValue(typeof(T), lua);
		}
		
		public static void PushObject(ILuaState lua, object obj)
		{
			PushValue(lua, obj);
		}


		//
		// MARK: Table to object.
		//

		private static object ToValue(System.Type type, ILuaState lua)
		{
			// Typed reader: the requested .NET type, not the Lua type, picks the conversion, and
			// anything that is not primitive, string, enum or array is built by ToObject.
			object ret = null;
			if (type.IsPrimitive) {
				if (type == typeof(bool)) {
					ret = lua.ToBoolean(-1);
				}
				else if (type == typeof(byte)) {
					ret = (byte)lua.ToInteger(-1);
				}
				else if (type == typeof(sbyte)) {
					ret = (sbyte)lua.ToInteger(-1);
				}
				else if (type == typeof(short)) {
					ret = (short)lua.ToInteger(-1);
				}
				else if (type == typeof(ushort)) {
					ret = (ushort)lua.ToInteger(-1);
				}
				else if (type == typeof(int)) {
					ret = (int)lua.ToInteger(-1);
				}
				else if (type == typeof(uint)) {
					ret = (uint)lua.ToInteger(-1);
				}
				else if (type == typeof(long)) {
					// A long is read through the UInt64 slot and its bits reinterpreted, matching
					// PushValue, which stores a long as its ulong bit pattern: -1L goes out as
					// 0xFFFFFFFFFFFFFFFF and comes back as -1.
					ret = (long)lua.ToUInt64(-1);
				}
				else if (type == typeof(ulong)) {
					ret = lua.ToUInt64(-1);
				}
				else if (type == typeof(char)) {
					var text = lua.ToString(-1);
					if (text.Length > 0) {
						ret = text[0];
					}
				}
				else if (type == typeof(double)) {
					ret = lua.ToNumber(-1);
				}
				else if (type == typeof(float)) {
					ret = (float)lua.ToNumber(-1);
				}
			}
			else if (type == typeof(string)) {
				ret = lua.ToString(-1);
			}
			else if (type.IsEnum) {
				ret = System.Enum.ToObject(type, lua.ToInteger(-1));
			}
			else if (type.IsArray) {
				ret = ToArray(type, lua);
			}
			else {
				ret = ToObject(type, lua);
			}
			return ret;
		}
		

		private static object ToValue(ILuaState lua)
		{
			// Untyped reader used when no .NET type is known: the Lua type decides, numbers always
			// become double, tables become Hashtable, and nil or any unlisted type such as a
			// function yields null.
			object ret = null;
			var type = lua.Type(-1);
			if (type == LuaType.LUA_TBOOLEAN) {
				ret = lua.ToBoolean(-1);
			}
			else if (type == LuaType.LUA_TLIGHTUSERDATA) {
				ret = lua.ToObject(-1);
			}
			else if (type == LuaType.LUA_TNUMBER) {
				ret = lua.ToNumber(-1);
			}
			else if (type == LuaType.LUA_TUINT64) {
				ret = lua.ToUInt64(-1);
			}
			else if (type == LuaType.LUA_TSTRING) {
				ret = lua.ToString(-1);
			}
			else if (type == LuaType.LUA_TTABLE) {
				ret = ToHashtable(lua);
			}
			return ret;
		}
		
		private static object ToArray(System.Type type, ILuaState lua) 
		{
			var element_type = type.GetElementType();
			var rank = type.GetArrayRank();
			// One slot per rank; the recursive reader fills each with the longest table seen at
			// that depth, so the array can be sized before CopyArray fills it.
			var lengths = new int[rank];
			var list = ToArray(element_type, 0, lengths, lua);
			// Example for an int[,] read from {{1,2},{3}}: lengths ends as [2,2], so a 2x2 array
			// is created and element [1,1], absent from the table, keeps the default 0.
			var array = System.Array.CreateInstance(element_type, lengths);
			CopyArray(array, list);
			return array;
		}
		
		private static ArrayList ToArray(System.Type element_type, int rank, int[] lengths, ILuaState lua) 
		{
			ArrayList list = new ArrayList();
			
			// Recurses once per rank; at the innermost rank each element goes through the typed
			// reader, otherwise the element must itself be a table and becomes a nested ArrayList.
			var last_rank = (rank + 1 >= lengths.Length);
			var length = lua.L_Len(-1);
			for (int i = 0; i < length; i ++) {
				// GetTable(-2) replaces the pushed 1-based key with t[key], leaving the element on
				// top and the table beneath it; Pop(1) after each element keeps the stack
				// balanced.
				lua.PushInteger(1 + i);
				lua.GetTable(-2);
				if (last_rank) {
					list.Add(ToValue(element_type, lua));
				}
				else {
					list.Add(ToArray(element_type, rank + 1, lengths, lua));
				}
				lua.Pop(1);
			}
			
			if (lengths[rank] < length) {
				lengths[rank] = length;
			}
			
			return list;
		}
		
		private static void CopyArray(System.Array array, ArrayList list) 
		{
			var indices = new int[array.Rank];
			CopyArray(array, list, 0, indices);			
		}
		
		/// <summary>
		/// Walks the nested ArrayLists in step with the array's ranks, keeping the current index
		/// tuple in indices; a shorter inner list leaves the trailing elements of that row unset.
		/// </summary>
		private static void CopyArray(System.Array array, ArrayList list, int rank, int[] indices)
		{
			var length = list.Count;
			var last_rank = (rank + 1 >= array.Rank);
			for (int i = 0; i < length; i ++) {
				indices[rank] = i;
				if (last_rank) {
					// A value whose type does not fit the element type is skipped, leaving that
					// element at its default.
					try {
						array.SetValue(list[i], indices);
					}
					catch (System.InvalidCastException) {					
					}
				}
				else {
					CopyArray(array, (ArrayList)list[i], rank + 1, indices);
				}
			}
		}

		private static object ToObject(System.Type type, ILuaState lua)
		{		
			// Requires a public parameterless constructor; the new instance is filled as an IList,
			// an IDictionary or a plain object, checked in that order.
			var obj = System.Activator.CreateInstance(type);
			if (obj != null) {
				// IList.
				var list = obj as IList;
				if (list != null) {
					System.Type value_type = null;
					// When the list implements IList<T>, elements are converted to T; otherwise
					// the untyped reader picks each element's type.
					var list_type = type.GetInterface("System.Collections.Generic.IList`1");
					if (list_type != null) {
						value_type = list_type.GetGenericArguments()[0];
					}
					var length = lua.L_Len(-1);
					for (int i = 0; i < length; i ++) {						
						lua.PushInteger(1 + i);
						lua.GetTable(-2);
						if (value_type != null) {
							list.Add(ToValue(value_type, lua));
						}
						else {
							list.Add(ToValue(lua));
						}
						lua.Pop(1);
					}	
				}
				else {
					var dict = obj as IDictionary;
					// IDictionary.
					if (dict != null) {
						System.Type value_type = null;
						System.Func<ILuaState, object> key_to_value = null;
						var dict_type = type.GetInterface("System.Collections.Generic.IDictionary`2");
						if (dict_type != null) {
							var types = dict_type.GetGenericArguments();
							value_type = types[1];
							var key_type = types[0];
							// Only int and string key types get a key reader; each reader returns
							// null for a Lua key of the wrong type, so such entries are skipped.
							if (key_type == typeof(int)) {
								key_to_value = (a_lua) => {
									if (a_lua.Type(-2) != LuaType.LUA_TNUMBER)
										return null;
									return (int)a_lua.ToNumber(-2);
								};
							}
							else if (key_type == typeof(string)) {
								key_to_value = (a_lua) => {
									if (a_lua.Type(-2) != LuaType.LUA_TSTRING)
										return null;
									return a_lua.ToString(-2);
								};
							}
						}
						// Standard Next traversal: the nil seed starts iteration, each step leaves
						// the key at -2 and the value at -1, and Pop(1) removes only the value so
						// the key drives the next step.
						lua.PushNil();
						while(lua.Next(-2)) {
							if (value_type != null) {
								var key = key_to_value(lua);
								if (key != null) {
									dict.Add(key, ToValue(value_type, lua));
								}
							}
							else {
								// Without a generic dictionary interface, number keys are read as
								// integers and string keys as strings; entries with other key
								// types are dropped.
								object key = null;
								var key_type = lua.Type(-2);
								if (key_type == LuaType.LUA_TNUMBER) {
									key = lua.ToInteger(-2);
								}
								else if (key_type == LuaType.LUA_TSTRING) {
									key = lua.ToString(-2);
								}
								if (key != null) {
									dict.Add(key, ToValue(lua));
								}
							}
							lua.Pop(1);
						}
					}
					else {
						// Object.
						var fields = type.GetFields();
						foreach(var field in fields) {
							lua.GetField(-1, field.Name);
							field.SetValue(obj, ToValue(field.FieldType, lua));
							lua.Pop(1);
						}
					}
				}
			}

			return obj;
		}
		
		private static object ToHashtable(ILuaState lua)
		{
			// Converts any table to a Hashtable with integer or string keys, recursing through the
			// untyped reader so nested tables become nested Hashtables.
			var hashtable = new Hashtable();
			lua.PushNil();
			while(lua.Next(-2)) {
				object key = null;
				var key_type = lua.Type(-2);
				if (key_type == LuaType.LUA_TNUMBER) {
					key = lua.ToInteger(-2);
				}
				else if (key_type == LuaType.LUA_TSTRING) {
					key = lua.ToString(-2);
				}
				if (key != null) {
					hashtable.Add(key, ToValue(lua));
				}
				lua.Pop(1);
			}
			return hashtable;
		}

		//
		// MARK: Object to table.
		//
			
		private static void PushValue(ILuaState lua, object obj)
		{
			// null becomes nil, so a null field, element or dictionary value adds nothing to the
			// enclosing Lua table.
			if (obj == null) {
				lua.PushNil();
				return;
			}
			
			var type = obj.GetType();
			if (type.IsPrimitive) {
				if(type == typeof(bool)){
					lua.PushBoolean((bool)obj);
				}
				else if(type == typeof(byte)){
					lua.PushInteger((byte)obj);
				}
				else if(type == typeof(sbyte)){
					lua.PushInteger((sbyte)obj);
				}
				else if(type == typeof(short)){
					lua.PushInteger((short)obj);
				}
				else if(type == typeof(ushort)){
					lua.PushInteger((ushort)obj);
				}
				else if(type == typeof(int)){
					lua.PushInteger((int)obj);
				}
				else if(type == typeof(uint)){
					lua.PushInteger((int)(uint)obj);
				}
				else if(type == typeof(long)){
					lua.PushUInt64((ulong)(long)obj);
				}
				else if(type == typeof(ulong)){
					lua.PushUInt64((ulong)obj);
				}
				else if(type == typeof(char)){
					lua.PushString(((char)obj).ToString());
				}
				else if(type == typeof(double)){
					lua.PushNumber((double)obj);
				}
				else if(type == typeof(float)){
					lua.PushNumber((float)obj);
				}
			}
			else if(type == typeof(string)){
				lua.PushString((string)obj);
			}
			else if(type.IsEnum) {
				lua.PushInteger((int)obj);
			}
			else if (type.IsArray) {
				PushArray(lua, obj);
			}
			else {
				PushObjectTable(lua, obj);
			}

		}

		//
		// MARK: Array to table.
		//

		public static void PushArray(ILuaState lua, object obj) 
		{
			var type = obj.GetType();
			var element_type = type.GetElementType();
			var rank = type.GetArrayRank();
			// Builds one nested table per rank, so an int[2,3] becomes a two-entry table of
			// three-entry tables, each keyed from 1.
			var indexes = new int[rank];
			var array = obj as System.Array;
			PushArray(lua, element_type, array, 0, indexes);
		}
		
		public static void PushArray(ILuaState lua, System.Type element_type, System.Array array, int rank, int[] indexes)
		{
			var last_rank = (rank + 1 >= indexes.Length);
			lua.NewTable();
			var size = array.GetLength(rank);
			for (int i = 0; i < size; i ++) {
				lua.PushInteger(1 + i);
				indexes[rank] = i;
				if (last_rank) {
					PushValue(lua, array.GetValue(indexes));
				}
				else {
					PushArray(lua, element_type, array, rank + 1, indexes);
				}
				// With a key and its value pushed, the new table sits at -3; SetTable stores the
				// pair there and pops both.
				lua.SetTable(-3);
			}
		}

		public static void PushObjectTable(ILuaState lua, object obj)
		{
			var type = obj.GetType();
			lua.NewTable();

			// Array or List.
			var list = obj as IList;
			if (list != null) {		
				var count = list.Count;
				for (int i = 0; i < count; i ++) {
					lua.PushInteger(1 + i);
					PushValue(lua, list[i]);
					lua.SetTable(-3);
				}
			}
			else {
				var dict = obj as IDictionary; 
				// Dictionary
				if (dict != null) {
					foreach(DictionaryEntry pair in dict) {
						var key = pair.Key;
						// Only int and string keys are written; entries with any other key type
						// are left out.
						var key_type = key.GetType();
						if (key_type == typeof(int)) {
							lua.PushInteger((int)key);							
							PushValue(lua, pair.Value);
							lua.SetTable(-3);
						}
						else if(key_type == typeof(string)) {
							PushValue(lua, pair.Value);
							lua.SetField(-2, (string)key);																									
						}
					}
				}
				else {
					// Object.
					var fields = type.GetFields();
					foreach(var field in fields) {
						PushValue(lua, field.GetValue(obj));
						lua.SetField(-2, field.Name);
					}
				}
			}			
		}

	}
}
