/*
 * Moves C# values on and off the Lua stack for the UniLua bindings. RegisterLib installs the value
 * on top of the stack under a dotted global name and creates any missing intermediate tables.
 * SetBindTable and GetBindTable keep per-class tables in a registry table. PushInstance uses those
 * tables as the metatable of a wrapper table whose _this field holds the C# object as light
 * userdata, and GetInstance reads the object back from either form. PushObject and ToParameter
 * convert by C# type in each direction, trying ConvertTable entries and then instance wrappers
 * when no primitive case matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UniLua;

namespace UniLuaHelper
{
	public static class Utility
	{
		//////////////////////////////////////////////////////////////////////
		// Error Callback
		//////////////////////////////////////////////////////////////////////
		public delegate void	ErrorCallbackDelegate( string message );

		/// <summary>
		/// Matches ErrorCallbackDelegate and sends the message to the Unity error log.
		/// </summary>
		public static void DefaultErrorCallback( string error_message )
		{
			UnityEngine.Debug.LogError( error_message );
		}



		//////////////////////////////////////////////////////////////////////
		// Lua Utility
		//////////////////////////////////////////////////////////////////////
		private const string BIND_TABLE_KEY = "BindTable";
		/// <summary>
		/// Field of a wrapper table that holds the C# object as light userdata; ToObject and
		/// GetInstance read it back.
		/// </summary>
		private const string _THIS_KEY = "_this";

		/// <summary>
		/// Leaves on the stack a new table mapping each member name to its integer value.
		/// Enum.GetNames and Enum.GetValues list members in the same order, so index i pairs a name
		/// with its own value.
		/// </summary>
		public static void CreateEnumLuaTable( ILuaState lua, Type enum_type )
		{
			lua.NewTable();
			string[] table = System.Enum.GetNames( enum_type );
			Array values = System.Enum.GetValues( enum_type );
			for( int i = 0; i < table.Length; ++i )
			{
				lua.PushInteger( (int)values.GetValue( i ) );
				lua.SetField( -2, table[i] );
			}
		}

		public static ToType[] ConvertClassArray< FromType, ToType >( FromType[] array, Func< FromType, ToType > func )
		{
			ToType[] result_array = new ToType[array.Length];
			for( int i = 0; i < array.Length; ++i )
			{
				result_array[i] = func( array[i] );
			}
			return result_array;
		}

		/// <summary>
		/// Pushes a 1-based Lua sequence, or nil for a null array, and returns 1 as the count of
		/// pushed values. push_class_table must push exactly one value, because SetTable(-3) takes
		/// the key and that value from above the new table.
		/// </summary>
		public static int PushLuaClassArray< T >( ILuaState lua, T[] array, Action<ILuaState,T> push_class_table ) where T : class
		{
			if( array != null )
			{
				lua.NewTable();
	
				for( int i = 0; i < array.Length; i++ )
				{
					lua.PushInteger( 1 + i );
					push_class_table( lua, array[i] );
					lua.SetTable( -3 );
				}
			}
			else
			{
				lua.PushNil();
			}
			return 1;
		}


		// register static
		public static void RegisterLib( ILuaState lua, string lib_name )
		{
			// Expects the value to register on top of the stack. A name without dots is set
			// directly as a global, which pops the value. For "a.b.c" the code walks or creates
			// the tables a and a.b and stores the value as a.b.c.
			string[] table_names = lib_name.Split( '.' );
			if( table_names.Length <= 1 )
			{
				lua.SetGlobal( table_names[0] );
			}
			else
			{
				// setup table
				lua.GetGlobal( table_names[0] );
				int not_table_index = -1;
				// The global is missing, so the whole chain is built from new tables. The value
				// still sits below them, and the final Pop(1) drops it once the root table is
				// stored as the global.
				if( lua.IsNil( -1 ) )
				{
					// no exist
					lua.Pop( 1 );
					lua.NewTable();
					RegisterLibToNewTable( lua, table_names, 1 );
					lua.SetGlobal( table_names[0] );
					lua.Pop( 1 );
				}
				else if( lua.IsTable( -1 ) )
				{
					// exist table
					not_table_index = RegisterLibToTable( lua, table_names, 1 );
					// Pops the existing root table and the registered value.
					lua.Pop( 2 );
				}
				else
				{
					// The root global exists but is not a table, so the error names only
					// table_names[0].
					not_table_index = 0;
				}

				// not_table_index is the name part found to hold a non-table. For "a.b.c" where
				// a.b holds a number it is 1, and the message names "a.b".
				if( 0 <= not_table_index )
				{
					string error_name = table_names[0];
					for( int i = 1; i <= not_table_index; ++i )
					{
						error_name += "." + table_names[i];
					}
					UnityEngine.Debug.LogError( string.Format( "RegisterLib(\"{0}\") \"{1}\" is not table.", lib_name, error_name ) );
				}
			}
		}
		
		/// <summary>
		/// Fills the table on top of the stack with one new nested table per remaining name part
		/// and sets the last part to the registered value. At depth index the stack holds the value
		/// followed by index tables, so -(1 + index) reaches the value; for "a.b.c" the last call
		/// runs at index 2 with the value at -3.
		/// </summary>
		private static void RegisterLibToNewTable( ILuaState lua, string[] table_names, int index )
		{
			if( index + 1 < table_names.Length )
			{
				// to next table
				lua.NewTable();
				RegisterLibToNewTable( lua, table_names, index + 1 );
			}
			else
			{
				lua.PushValue( -(1 + index) );
			}
			lua.SetField( -2, table_names[index] );
		}

		// return not table table_name index
		private static int RegisterLibToTable( ILuaState lua, string[] table_names, int index )
		{
			// Walks existing tables from the one on top of the stack and hands off to
			// RegisterLibToNewTable at the first missing part. Returns -1 on success, or the index
			// of the first part that holds a non-table value.
			if( index + 1 < table_names.Length )
			{
				lua.GetField( -1, table_names[index] );
				if( lua.IsNil( -1 ) )
				{
					// no exist table
					lua.Pop( 1 );
					lua.NewTable();
					RegisterLibToNewTable( lua, table_names, index + 1 );
					lua.SetField( -2, table_names[index] );
				}
				else if( lua.IsTable( -1 ) )
				{
					// exist table
					int not_table_index = RegisterLibToTable( lua, table_names, index + 1 );
					if( 0 <= not_table_index )
					{
						return not_table_index;
					}
					// Pops the nested table so the caller's table is back on top.
					lua.Pop( 1 );
				}
				else
				{
					// no table
					return index;
				}
			}
			else
			{
				// Same depth rule as RegisterLibToNewTable: index tables sit above the value.
				lua.PushValue( -(1 + index) );
				lua.SetField( -2, table_names[index] );
			}
			return -1;
		}

		/// <summary>
		/// Pushes registry[BindTable][name], which is nil when no bind table is registered, then
		/// removes the registry table so one value is left.
		/// </summary>
		public static void GetBindTable( ILuaState lua, string name )
		{
			lua.GetField( LuaDef.LUA_REGISTRYINDEX, BIND_TABLE_KEY );
			lua.GetField( -1, name );
			lua.Remove( -2 );
		}
		
		/// <summary>
		/// Stores the table on top of the stack as the bind table for name and leaves it there. If
		/// Type.GetType resolves name, the bind table of the nearest base class marked with
		/// ClassAttribute becomes this table's metatable.
		/// </summary>
		public static void SetBindTable( ILuaState lua, string name )
		{
			lua.GetField( LuaDef.LUA_REGISTRYINDEX, BIND_TABLE_KEY );
			lua.PushValue( -2 );
			lua.SetField( -2, name );
			Type type = Type.GetType( name );
			if( type != null )
			{
				SetBaseMetatable( lua, type.BaseType );
			}
			lua.Pop( 1 );
		}
		
		/// <summary>
		/// Stack on entry: bind table, then the registry's bind-table map. Climbs the base chain;
		/// at the first class that has ClassAttribute and a registered entry, SetMetaTable(-3)
		/// attaches that entry and pops it. Classes without the attribute or without an entry are
		/// skipped.
		/// </summary>
		private static void SetBaseMetatable( ILuaState lua, Type type )
		{
			if( type == null )
			{
				return;
			}
			object[] attribute_array = type.GetCustomAttributes( typeof(global::UniLuaBinder.ClassAttribute), false );
			if( 0 < attribute_array.Length )
			{
				lua.GetField( -1, type.FullName );
				if( !lua.IsNil( -1 ) )
				{
					lua.SetMetaTable( -3 );
					return;
				}
				else
				{
					 lua.Pop( 1 );
				}
			}
			SetBaseMetatable( lua, type.BaseType );
		}
		
		/// <summary>
		/// Pushes a fresh wrapper table whose _this is the instance and whose metatable is the
		/// value at index. A negative index is shifted by one because the new table now sits above
		/// it, so -1 before the push becomes -2.
		/// </summary>
		public static void PushInstanceMetaTableFromStack( ILuaState lua, int index, object instance )
		{
			lua.NewTable();
			lua.PushLightUserData( instance );
			lua.SetField( -2, _THIS_KEY );
			lua.PushValue( (index < 0 ? index - 1 : index) );
			lua.SetMetaTable( -2 );
		}
		
		public static void PushInstance( ILuaState lua, Type type, object instance )
		{
			PushInstance( lua, type.FullName, instance );
		}
		
		/// <summary>
		/// Leaves exactly one value: nil for a null instance, bare light userdata when no bind
		/// table exists for name, or otherwise a wrapper table, after which the class table is
		/// removed.
		/// </summary>
		public static void PushInstance( ILuaState lua, string name, object instance )
		{
			if( instance != null )
			{
				GetBindTable( lua, name );
				if( lua.IsNil( -1 ) )
				{
					lua.Pop( 1 );
					lua.PushLightUserData( instance );
				}
				else
				{
					PushInstanceMetaTableFromStack( lua, -1, instance );
					lua.Remove( -2 );
				}
			}
			else
			{
				lua.PushNil();
			}
		}

		/// <summary>
		/// Reads back what PushInstance pushed, either the _this field of a table or the raw value
		/// at index. The stack is left as it was.
		/// </summary>
		public static object GetInstance( ILuaState lua, int index )
		{
			object instance = null;
			if( lua.IsTable( index ) )
			{
				lua.GetField( index, _THIS_KEY );
				instance = lua.ToObject( -1 );
				lua.Pop( 1 );
			}
			else
			{
				instance = lua.ToObject( index );
			}
			return instance;
		}
		
		
		//////////////////////////////////////////////////////////////////////
		// Object
		//////////////////////////////////////////////////////////////////////
		public static void PushObject( ILuaState lua, object obj )
		{
			if( obj != null )
			{
				PushObject( lua, obj, obj.GetType() );
			}
			else
			{
				lua.PushNil();
			}
		}
		
		/// <summary>
		/// An obj typed as object is dispatched on its runtime type. Int64 is pushed through its
		/// bit pattern as UInt64 and ToParameter casts it back, so -1 round-trips. Anything else
		/// tries ILuaReference, then a ConvertTable entry, then a bind-table wrapper.
		/// </summary>
		public static void PushObject( ILuaState lua, object obj, Type type )
		{
			if( type == typeof(object) && obj != null )
			{
				type = obj.GetType();
			}
			if( type.IsArray )
			{
				PushArray( lua, obj, type );
			}
			else if( type == typeof(int) )
			{
				lua.PushInteger( (int)obj );
			}
			else if( type == typeof(uint) )
			{
				lua.PushUnsigned( (uint)obj );
			}
			else if( type == typeof(Int64) )
			{
				lua.PushUInt64( (ulong)(System.Int64)obj );
			}
			else if( type == typeof(UInt64) )
			{
				lua.PushUInt64( (ulong)obj );
			}
			else if( type == typeof(float) )
			{
				lua.PushNumber( (float)obj );
			}
			else if( type == typeof(double) )
			{
				lua.PushNumber( (double)obj );
			}
			else if( type == typeof(bool) )
			{
				lua.PushBoolean( (bool)obj );
			}
			else if( type == typeof(string) )
			{
				lua.PushString( (string)obj );
			}
			else if( type.IsEnum )
			{
				lua.PushInteger( (int)obj );
			}
			else
			{
				ILuaReference lua_ref = (obj as ILuaReference);
				if( lua_ref != null )
				{
					lua_ref.Push( lua );
				}
				else
				{
					global::UniLuaBinder.ConvertTable.Data data = global::UniLuaBinder.ConvertTable.Find( type );
					if( data != null )
					{
						// The entry's push method is invoked with a null target and the arguments
						// (lua, obj).
						data.push.Invoke( (ILuaState)null, new object[] {lua, obj} );
					}
					else
					{
						PushInstance( lua, type.FullName, obj );
					}
				}
			}
		}
		
		/// <summary>
		/// Each element goes through PushObject, so nested arrays become nested 1-based tables.
		/// </summary>
		public static void PushArray( ILuaState lua, object obj, Type type )
		{
			lua.NewTable();
			System.Array array = obj as System.Array;
			for( int i = 0; i < array.Length; ++i )
			{
				object element = array.GetValue( i );
				lua.PushInteger( 1 + i );
				PushObject( lua, element );
				lua.SetTable( -3 );
			}
		}
		
		/// <summary>
		/// Converts by the Lua type, with no target type. Numbers come back as ToNumber's result
		/// rather than int. A table with _this yields the wrapped object, other tables become
		/// object[] through ToArray, and any other type yields null.
		/// </summary>
		public static object ToObject( ILuaState lua, int index )
		{
			object obj = null;
			LuaType	type = lua.Type( index );
			if( type == LuaType.LUA_TBOOLEAN )
			{
				obj = lua.ToBoolean( index );
			}
			else if( type == LuaType.LUA_TLIGHTUSERDATA )
			{
				obj = lua.ToObject( index );
			}
			else if( type == LuaType.LUA_TNUMBER )
			{
				obj = lua.ToNumber( index );
			}
			else if( type == LuaType.LUA_TUINT64 )
			{
				obj = lua.ToUInt64( index );
			}
			else if( type == LuaType.LUA_TSTRING )
			{
				obj = lua.ToString( index );
			}
			else if( type == LuaType.LUA_TTABLE )
			{
				lua.GetField( index, _THIS_KEY );
				if( !lua.IsNil( -1 ) )
				{
					obj = lua.ToObject( -1 );
					lua.Pop( 1 );
				}
				else
				{
					lua.Pop( 1 );
					obj = ToArray( lua, index );
				}
			}
			return obj;
		}

		/// <summary>
		/// The index is made absolute because pushing each key shifts relative indices; index -1
		/// would point at the key, with the table at -2.
		/// </summary>
		public static object ToArray( ILuaState lua, int index )
		{
			int length = lua.L_Len( index );
			object[] array = new object[length];
			int absindex = lua.AbsIndex( index );
			for( int i = 0; i < length; ++i )
			{
				lua.PushInteger( 1 + i );
				lua.GetTable( absindex );
				array[i] = ToObject( lua, -1 );
				lua.Pop( 1 );
			}
			return array;
		}
		
		/// <summary>
		/// Enums come back as a boxed int, not the enum type. Types without a primitive case use a
		/// ConvertTable get method if one exists, and GetInstance otherwise.
		/// </summary>
		public static object ToParameter( ILuaState lua, int index, Type type )
		{
			object obj = null;
			if( type == typeof(object) )
			{
				obj = ToObject( lua, index );
			}
			else if( type.IsArray )
			{
				obj = ToParameterArray( lua, index, type );
			}
			else if( type == typeof(int) )
			{
				obj = lua.ToInteger( index );
			}
			else if( type == typeof(uint) )
			{
				obj = lua.ToUnsigned( index );
			}
			else if( type == typeof(Int64) )
			{
				obj = (Int64)lua.ToUInt64( index );
			}
			else if( type == typeof(UInt64) )
			{
				obj = lua.ToUInt64( index );
			}
			else if( type == typeof(float) )
			{
				obj = (float)lua.ToNumber( index );
			}
			else if( type == typeof(double) )
			{
				obj = lua.ToNumber( index );
			}
			else if( type == typeof(bool) )
			{
				obj = lua.ToBoolean( index );
			}
			else if( type == typeof(string) )
			{
				obj = lua.ToString( index );
			}
			else if( type.IsEnum )
			{
				obj = (int)lua.ToInteger( index );
			}
			else
			{
				global::UniLuaBinder.ConvertTable.Data data = global::UniLuaBinder.ConvertTable.Find( type );
				if( data != null )
				{
					obj = data.get.Invoke( (ILuaState)null, new object[] {lua, index} );
				}
				else
				{
					obj = GetInstance( lua, index );
				}
			}
			return obj;
		}

		/// <summary>
		/// Non-table input gives null rather than an empty array. Each element is converted with
		/// ToParameter for the element type.
		/// </summary>
		public static object ToParameterArray( ILuaState lua, int index, Type type )
		{
			if( !lua.IsTable( index ) )
			{
				return null;
			}
			Type element_type = type.GetElementType();
			int length = lua.L_Len( index );
			Array array = System.Array.CreateInstance( element_type, length );
			int abs_index = lua.AbsIndex( index );
			for( int i = 0; i < length; ++i )
			{
				lua.PushInteger( 1 + i );
				lua.GetTable( abs_index );
				array.SetValue( ToParameter( lua, -1, element_type ), i );
				lua.Pop( 1 );
			}
			return array;
		}
		
		/// <summary>
		/// Fills a params array. A single table as the last argument is taken as the whole array;
		/// otherwise each stack value from index to the top becomes one element. With index 2 and
		/// top 4 the array has 3 elements, and with top 1 it is empty.
		/// </summary>
		public static object ToParamArray( ILuaState lua, int index, Type type )
		{
			object obj = null;
			int top = lua.GetTop();
			if( top == index && lua.IsTable( index ) )
			{
				obj = ToParameterArray( lua, index, type );
			}
			else
			{
				var element_type = type.GetElementType();
				int param_count = (top - index + 1);
				var array = Array.CreateInstance( element_type, param_count );
				for( int i = 0; i < param_count; ++i )
				{
					array.SetValue( ToParameter( lua, index + i, element_type ), i );
				}
				obj = array;
			}
			return obj;
		}
		
		
		
		//////////////////////////////////////////////////////////////////////
		// Utilty for C# Metaclass
		//////////////////////////////////////////////////////////////////////
		public static T GetCustomAttribute< T >( System.Reflection.ICustomAttributeProvider provider ) where T : System.Attribute
		{
			// Returns the first T declared directly on provider, ignoring inherited attributes, or
			// null.
			object[] attribute_array = provider.GetCustomAttributes( typeof(T), false );
			if( 0 < attribute_array.Length )
			{
				return attribute_array[0] as T;
			}
			return null;
		}


		//////////////////////////////////////////////////////////////////////
		// Debug
		//////////////////////////////////////////////////////////////////////
		public static void OutputStack( ILuaState lua )
		{
			// Logs each stack slot from 1 to top through ToObject, one per line, under a header
			// with the top count.
			int top = lua.GetTop();
			StringBuilder stack = new StringBuilder();
			stack.AppendFormat( "Lua stack top={0}", top );
			for( int i = 0; i < top; ++i )
			{
				stack.Append( '\n' );
				stack.Append( lua.ToObject( 1 + i ) );
			}
			UnityEngine.Debug.Log( stack.ToString() );
		}
	}
}
