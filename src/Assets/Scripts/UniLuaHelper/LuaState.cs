/*
 * Wraps a UniLua state or one of its threads. NewState opens the standard libraries and creates
 * two registry tables used for bound classes. Require and RequireUnityClasses load binder classes,
 * and RequireDebugFunction sends print to the Unity log. GetFunction resolves a dotted global name
 * into a LuaFunction. NewThread and Resume run a function as a coroutine and remember the last
 * status, so resuming after a yield starts from a cleared stack.
 */
using System.Text;
using UniLua;

namespace UniLuaHelper
{
	/// <summary>
	/// ゲームのLuaステート（UniLuaのILuaStateとそのスレッド）
	/// </summary>
	public class LuaState
	{
		private const string BIND_TABLE_KEY = "BindTable";
		private const string BIND_CLASS_DEFAULT_META_TABLE_KEY = "BindClassDefaultMetaTable";

		private ILuaState lua_state_;
		private ThreadStatus status_ = ThreadStatus.LUA_OK;

		private LuaState( ILuaState lua_state )
		{
			lua_state_ = lua_state;
		}

		public ILuaState lua_state { get { return lua_state_; } }

		// 標準ライブラリと、バインドクラスの表（Utility.SetBindTable）と既定のメタテーブルを持つステートを作る
		public static LuaState NewState()
		{
			ILuaState lua = LuaAPI.NewState();
			lua.L_OpenLibs();
			lua.NewTable();
			lua.SetField( LuaDef.LUA_REGISTRYINDEX, BIND_TABLE_KEY );
			lua.NewTable();
			lua.SetField( LuaDef.LUA_REGISTRYINDEX, BIND_CLASS_DEFAULT_META_TABLE_KEY );
			return new LuaState( lua );
		}

		// バインドクラスをLuaに登録する
		public void Require<T>() where T : UniLuaBinder.BindInterface, new()
		{
			new T().LoadTo( lua_state_ );
		}

		public void RequireUnityClasses()
		{
			Require<UniLuaGlue.UnityClasses.GameObject>();
			Require<UniLuaGlue.UnityClasses.Transform>();
			Require<UniLuaGlue.UnityClasses.Quaternion>();
			Require<UniLuaGlue.UnityClasses.Input>();
			Require<UniLuaGlue.CSharp.Reflection>();
			UnityClasses.KeyCode.RegisterTable( lua_state_ );
		}

		// printをUnityのログに出す
		public void RequireDebugFunction()
		{
			lua_state_.PushCSharpFunction( Print );
			lua_state_.SetGlobal( "print" );
		}

		private static int Print( ILuaState lua )
		{
			var text = new StringBuilder();
			int top = lua.GetTop();
			// Each argument goes through Lua's tostring and the results are joined with tabs, as
			// the standard print does; print(1, nil) logs "1", a tab, then "nil".
			for( int i = 1; i <= top; ++i )
			{
				lua.GetGlobal( "tostring" );
				lua.PushValue( i );
				lua.Call( 1, 1 );
				text.Append( i > 1 ? "\t" : "" ).Append( lua.ToString( -1 ) );
				lua.Pop( 1 );
			}
			UnityEngine.Debug.Log( text.ToString() );
			return 0;
		}

		// グローバルの関数（"Adventure.ResumeScript"のようにテーブルをたどる）を取得する
		public LuaFunction GetFunction( string name )
		{
			string[] names = name.Split( '.' );
			lua_state_.GetGlobal( names[0] );
			for( int i = 1; i < names.Length; ++i )
			{
				// A missing or non-table step leaves nil, so Pull returns null instead of raising
				// an error. For example, "A.B" with no global A gives null.
				if( !lua_state_.IsTable( -1 ) )
				{
					lua_state_.Pop( 1 );
					lua_state_.PushNil();
					break;
				}
				lua_state_.GetField( -1, names[i] );
				// The parent table is removed so exactly one value stays on the stack.
				lua_state_.Remove( -2 );
			}
			return LuaFunction.Pull( lua_state_ );
		}

		public LuaState NewThread()
		{
			ILuaState thread = lua_state_.NewThread();
			// NewThread pushes the new thread onto this stack; popping it leaves this stack as it
			// was.
			lua_state_.Pop( 1 );
			return new LuaState( thread );
		}

		// スレッドのスタックにある関数を開始、または中断したところから再開する
		public ThreadStatus Resume( object[] arguments )
		{
			if( status_ == ThreadStatus.LUA_YIELD )
			{
				// Clearing the yielded values leaves only the new arguments on the thread stack.
				lua_state_.SetTop( 0 );
			}
			LuaFunction.PushArguments( lua_state_, arguments );
			status_ = lua_state_.Resume( null, arguments.Length );
			if( status_ != ThreadStatus.LUA_OK && status_ != ThreadStatus.LUA_YIELD )
			{
				// Errors are reported and the message popped, and the failing status is still
				// returned.
				Utility.DefaultErrorCallback( lua_state_.ToString( -1 ) );
				lua_state_.Pop( 1 );
			}
			return status_;
		}
	}
}
