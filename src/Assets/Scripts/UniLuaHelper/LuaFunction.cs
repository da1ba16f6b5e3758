/*
 * Holds a Lua function in the registry under an integer reference so C# can call it later. Pull
 * pops a function off the stack into the registry. Call pushes it with converted arguments, runs
 * it through CallFromStack under a traceback handler, then reads the results and restores the
 * stack. Dispose frees the reference only once.
 */
using System;
using UniLua;

namespace UniLuaHelper
{
	/// <summary>
	/// Luaの関数への参照（レジストリに保持する）
	/// </summary>
	public class LuaFunction : ILuaReference, IDisposable
	{
		/// <summary>
		/// One delegate instance is reused as the message handler for every call.
		/// </summary>
		private static readonly CSharpFunctionDelegate traceback_ = Traceback;

		private ILuaState lua_;
		private int ref_;

		private LuaFunction( ILuaState lua, int reference )
		{
			lua_ = lua;
			ref_ = reference;
		}

		// 参照を持つLuaステート（メインスレッド）
		public ILuaState lua { get { return lua_; } }

		// スタックトップの関数を取り出して参照を作る
		public static LuaFunction Pull( ILuaState lua )
		{
			if( !lua.IsFunction( -1 ) )
			{
				lua.Pop( 1 );
				return null;
			}
			// L_Ref pops the function into the registry. The handle keeps the main thread so the
			// reference outlives the thread that pulled it.
			return new LuaFunction( LuaTable.MainThread( lua ), lua.L_Ref( LuaDef.LUA_REGISTRYINDEX ) );
		}

		public void Push( ILuaState lua )
		{
			lua.RawGetI( LuaDef.LUA_REGISTRYINDEX, ref_ );
		}

		// 関数を呼ぶ：エラーがなければnull、あればエラーメッセージを返す
		public string Call( out object[] results, int result_count, params object[] arguments )
		{
			int top = lua_.GetTop();
			Push( lua_ );
			PushArguments( lua_, arguments );
			string error = CallFromStack( lua_, arguments.Length, result_count );
			if( error != null )
			{
				results = null;
				return error;
			}
			results = new object[result_count];
			for( int i = 0; i < result_count; ++i )
			{
				// Results sit just above the saved top. For example, with top 2 and result_count
				// 2, indices 3 and 4 are read and SetTop(2) then drops them.
				results[i] = Utility.ToObject( lua_, top + 1 + i );
			}
			lua_.SetTop( top );
			return null;
		}

		public static void PushArguments( ILuaState lua, object[] arguments )
		{
			foreach( var argument in arguments )
			{
				Utility.PushObject( lua, argument );
			}
		}

		// スタックに積んだ関数と引数で呼ぶ：エラーがなければnull、あればトレースバック付きのメッセージを返す
		public static string CallFromStack( ILuaState lua, int argument_count, int result_count )
		{
			// For example, if the function is at 4 with arguments at 5 and 6, top 6 minus 2 gives
			// 4. The traceback handler is inserted at 4, shifting the function to 5, and PCall
			// uses index 4 as its handler; it is removed afterwards.
			int function_index = lua.GetTop() - argument_count;
			lua.PushCSharpFunction( traceback_ );
			lua.Insert( function_index );
			ThreadStatus status = lua.PCall( argument_count, result_count, function_index );
			lua.Remove( function_index );
			if( status != ThreadStatus.LUA_OK )
			{
				string error = lua.ToString( -1 );
				lua.Pop( 1 );
				// The status name is used when the error value cannot be read as a string.
				return error ?? status.ToString();
			}
			return null;
		}

		private static int Traceback( ILuaState lua )
		{
			lua.L_Traceback( lua, lua.ToString( 1 ), 1 );
			return 1;
		}

		public void Dispose()
		{
			if( ref_ != LuaConstants.LUA_NOREF )
			{
				lua_.L_Unref( LuaDef.LUA_REGISTRYINDEX, ref_ );
				ref_ = LuaConstants.LUA_NOREF;
			}
		}
	}
}
