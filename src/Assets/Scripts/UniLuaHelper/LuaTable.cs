/*
 * Registry-held reference to a Lua table. Pull creates it from the stack top and always binds it
 * to the main thread, so it survives the coroutine that made it. SetBoolean writes a field and
 * leaves the stack unchanged, and Dispose releases the slot once.
 */
using System;
using UniLua;

namespace UniLuaHelper
{
	/// <summary>
	/// Luaのテーブルへの参照（レジストリに保持する）
	/// </summary>
	public class LuaTable : ILuaReference, IDisposable
	{
		private ILuaState lua_;
		private int ref_;

		private LuaTable( ILuaState lua, int reference )
		{
			lua_ = lua;
			ref_ = reference;
		}

		// スタックトップのテーブルを取り出して参照を作る
		public static LuaTable Pull( ILuaState lua )
		{
			if( !lua.IsTable( -1 ) )
			{
				lua.Pop( 1 );
				return null;
			}
			return new LuaTable( MainThread( lua ), lua.L_Ref( LuaDef.LUA_REGISTRYINDEX ) );
		}

		// 参照は、それを作ったスレッドが終わっても残るようメインスレッドで持つ
		internal static ILuaState MainThread( ILuaState lua )
		{
			// The registry's main-thread slot is pushed, read and popped, leaving the caller's
			// stack unchanged. LuaFunction.Pull uses this too.
			lua.RawGetI( LuaDef.LUA_REGISTRYINDEX, LuaDef.LUA_RIDX_MAINTHREAD );
			ILuaState main = lua.ToThread( -1 );
			lua.Pop( 1 );
			return main;
		}

		public void Push( ILuaState lua )
		{
			lua.RawGetI( LuaDef.LUA_REGISTRYINDEX, ref_ );
		}

		public void SetBoolean( string key, bool value )
		{
			Push( lua_ );
			lua_.PushBoolean( value );
			// Index -2 is the table under the pushed value. SetField pops the value and Pop(1)
			// then drops the table.
			lua_.SetField( -2, key );
			lua_.Pop( 1 );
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
