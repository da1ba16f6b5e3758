// Stand-in for UniLua's LuaState (the interpreter behind ILuaState): each call hands on to a Lua 5.4 state of the NuGet package KeraLua; C# functions become C closures, C# objects userdata, a Lua table read by ToObject the game's UniLuaHelper.LuaTable.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KLua = KeraLua.Lua;
using KLuaRegistry = KeraLua.LuaRegistry;
using KLuaStatus = KeraLua.LuaStatus;
using KLuaType = KeraLua.LuaType;

namespace UniLua
{
	/// <summary>
	/// KeraLuaState
	/// </summary>
	internal class KeraLuaState : ILuaState
	{
		private const string OBJECT_META_KEY = "UniLua.Object";
		private const string OBJECT_CACHE_KEY = "UniLua.ObjectCache";
		private const string ERROR_MARK_KEY = "UniLua.ErrorMark";
		private const string WRAP_FUNCTION_KEY = "UniLua.WrapFunction";

		// A C# function may not raise a Lua error itself: the long jump would skip its frames, which .NET does not survive.
		// It returns the mark and the message instead, and this Lua closure around it raises the error.
		private const string WRAP_FUNCTION =
			"local mark = ... " +
			"local function check( first, ... ) if first == mark then error( ( ... ), 0 ) end return first, ... end " +
			"return function( f ) return function( ... ) return check( f( ... ) ) end end";

		/// <summary>
		/// what every thread of one state shares: the C# objects and functions held by Lua
		/// </summary>
		private class Shared
		{
			public KLua main_;
			public Dictionary<int, object> objects_ = new Dictionary<int, object>();
			public Dictionary<object, int> ids_ = new Dictionary<object, int>( ReferenceEqualityComparer.Instance );
			public Dictionary<IntPtr, object> tables_ = new Dictionary<IntPtr, object>();
			public ConcurrentQueue<int> released_threads_ = new ConcurrentQueue<int>();
			public int next_id_ = 0;
		}

		/// <summary>
		/// L_Error and a failed Call: unwinds the C# frames up to the function Lua called, whose closure raises the Lua error
		/// </summary>
		private class LuaErrorException : Exception
		{
			public LuaErrorException( string message ) : base( message ) {}
		}

		private static readonly Dictionary<IntPtr, WeakReference<Shared>> states_ = new Dictionary<IntPtr, WeakReference<Shared>>();
		private static readonly KeraLua.LuaFunction call_function_ = CallCSharpFunction;
		private static readonly KeraLua.LuaFunction collect_object_ = CollectObject;

		/// <summary>
		/// keeps a thread made by NewThread in the registry while its C# side lives, as in UniLua, where a thread is a C# object
		/// </summary>
		private class ThreadAnchor
		{
			public Shared shared_;
			public int ref_;

			~ThreadAnchor()
			{
				shared_.released_threads_.Enqueue( ref_ );
			}
		}

		private KLua lua_;
		private Shared shared_;
		private ThreadAnchor anchor_;

		private KeraLuaState( KLua lua, Shared shared )
		{
			lua_ = lua;
			shared_ = shared;
		}


		public static ILuaState NewState()
		{
			var lua = new KLua( false );
			// a state is never closed: UniLua's was collected with its objects; closing on the finalizer thread would call into the game there
			GC.SuppressFinalize( lua );
			lua.Encoding = System.Text.Encoding.UTF8;
			var shared = new Shared();
			shared.main_ = lua;
			lock( states_ )
			{
				states_[lua.Handle] = new WeakReference<Shared>( shared );
			}

			lua.NewMetaTable( OBJECT_META_KEY );
			lua.PushCFunction( collect_object_ );
			lua.SetField( -2, "__gc" );
			lua.Pop( 1 );

			lua.NewTable();
			lua.NewTable();
			lua.PushString( "v" );
			lua.SetField( -2, "__mode" );
			lua.SetMetaTable( -2 );
			lua.SetField( (int)KLuaRegistry.Index, OBJECT_CACHE_KEY );

			lua.NewTable();
			lua.PushCopy( -1 );
			lua.SetField( (int)KLuaRegistry.Index, ERROR_MARK_KEY );
			lua.LoadString( WRAP_FUNCTION, "=UniLua" );
			lua.Insert( -2 );
			lua.Call( 1, 1 );
			lua.SetField( (int)KLuaRegistry.Index, WRAP_FUNCTION_KEY );
			return new KeraLuaState( lua, shared );
		}

		private static KeraLuaState FromPointer( IntPtr pointer )
		{
			var lua = KLua.FromIntPtr( pointer );
			// KeraLua's MainThread of a thread made from a thread is that thread: up to the state's own
			var main = lua.MainThread;
			while( main.MainThread.Handle != main.Handle )
			{
				main = main.MainThread;
			}
			Shared shared;
			lock( states_ )
			{
				states_[main.Handle].TryGetTarget( out shared );
			}
			return new KeraLuaState( lua, shared );
		}

		private static int CallCSharpFunction( IntPtr pointer )
		{
			var state = FromPointer( pointer );
			string error;
			try
			{
				var function = state.ToObject( KLua.UpValueIndex( 1 ) ) as CSharpFunctionDelegate;
				return function( state );
			}
			catch( LuaErrorException e )
			{
				error = e.Message;
			}
			catch( Exception e )
			{
				error = e.ToString();
			}
			state.lua_.GetField( (int)KLuaRegistry.Index, ERROR_MARK_KEY );
			state.lua_.PushString( error );
			return 2;
		}

		private static int CollectObject( IntPtr pointer )
		{
			var state = FromPointer( pointer );
			var id = Marshal.ReadInt32( state.lua_.ToUserData( 1 ) );
			object obj;
			int current_id;
			if( state.shared_.objects_.Remove( id, out obj ) && state.shared_.ids_.TryGetValue( obj, out current_id ) && current_id == id )
			{
				state.shared_.ids_.Remove( obj );
			}
			return 0;
		}

		private static ThreadStatus ToThreadStatus( KLuaStatus status )
		{
			switch( status )
			{
				case KLuaStatus.OK: return ThreadStatus.LUA_OK;
				case KLuaStatus.Yield: return ThreadStatus.LUA_YIELD;
				case KLuaStatus.ErrRun: return ThreadStatus.LUA_ERRRUN;
				case KLuaStatus.ErrSyntax: return ThreadStatus.LUA_ERRSYNTAX;
				case KLuaStatus.ErrMem: return ThreadStatus.LUA_ERRMEM;
				default: return ThreadStatus.LUA_ERRERR;
			}
		}

		//////////////////////////////////////////////////////////////////////
		// ILuaAPI
		//////////////////////////////////////////////////////////////////////
		public ILuaState NewThread()
		{
			int released;
			// A thread whose wrapper has been finalized stays in the registry until the next
			// NewThread call frees its reference here. In UniLua, such a thread goes as soon as
			// the garbage collector finds it unreachable.
			while( shared_.released_threads_.TryDequeue( out released ) )
			{
				shared_.main_.Unref( KLuaRegistry.Index, released );
			}
			var thread = new KeraLuaState( lua_.NewThread(), shared_ );
			lua_.PushCopy( -1 );
			thread.anchor_ = new ThreadAnchor { shared_ = shared_, ref_ = lua_.Ref( KLuaRegistry.Index ) };
			return thread;
		}

		public ThreadStatus Load( ILoadInfo loadinfo, string name, string mode )
		{
			var bytes = new List<byte>();
			for( int c = loadinfo.ReadByte(); c >= 0; c = loadinfo.ReadByte() )
			{
				bytes.Add( (byte)c );
			}
			return ToThreadStatus( lua_.LoadBuffer( bytes.ToArray(), name, mode ) );
		}

		public void Call( int numArgs, int numResults )
		{
			if( lua_.PCall( numArgs, numResults, 0 ) != KLuaStatus.OK )
			{
				var message = lua_.ToString( -1, false );
				lua_.Pop( 1 );
				throw new LuaErrorException( message );
			}
		}

		public ThreadStatus PCall( int numArgs, int numResults, int errFunc ) { return ToThreadStatus( lua_.PCall( numArgs, numResults, errFunc ) ); }

		public ThreadStatus Resume( ILuaState from, int numArgs )
		{
			int results;
			return ToThreadStatus( lua_.Resume( from == null ? null : ( (KeraLuaState)from ).lua_, numArgs, out results ) );
		}

		public int AbsIndex( int index ) { return lua_.AbsIndex( index ); }
		public int GetTop() { return lua_.GetTop(); }
		public void SetTop( int index ) { lua_.SetTop( index ); }
		public void Remove( int index ) { lua_.Remove( index ); }
		public void Insert( int index ) { lua_.Insert( index ); }
		public void Replace( int index ) { lua_.Replace( index ); }
		public void XMove( ILuaState to, int n ) { lua_.XMove( ( (KeraLuaState)to ).lua_, n ); }
		public string GetUpvalue( int funcIndex, int n ) { return lua_.GetUpValue( funcIndex, n ); }
		public string SetUpvalue( int funcIndex, int n ) { return lua_.SetUpValue( funcIndex, n ); }
		public void NewTable() { lua_.NewTable(); }
		public bool Next( int index ) { return lua_.Next( index ); }
		public void RawGetI( int index, int n ) { lua_.RawGetInteger( index, n ); }
		public void GetField( int index, string key ) { lua_.GetField( index, key ); }
		public void SetField( int index, string key ) { lua_.SetField( index, key ); }
		public void GetTable( int index ) { lua_.GetTable( index ); }
		public void SetTable( int index ) { lua_.SetTable( index ); }

		public LuaType Type( int index )
		{
			var type = lua_.Type( index );
			// A full userdata with the object metatable is reported as light userdata.
			// PushLightUserData here pushes a full userdata, where UniLua pushes a light userdata
			// holding the object.
			if( type == KLuaType.UserData && lua_.TestUserData( index, OBJECT_META_KEY ) != IntPtr.Zero )
			{
				return LuaType.LUA_TLIGHTUSERDATA;
			}
			return (LuaType)(int)type;
		}

		public bool IsNil( int index ) { return lua_.IsNil( index ); }
		public bool IsNone( int index ) { return lua_.IsNone( index ); }
		public bool IsNoneOrNil( int index ) { return lua_.IsNoneOrNil( index ); }
		public bool IsString( int index ) { return lua_.IsString( index ); }
		public bool IsTable( int index ) { return lua_.IsTable( index ); }
		public bool IsFunction( int index ) { return lua_.IsFunction( index ); }
		public void PushNil() { lua_.PushNil(); }
		public void PushBoolean( bool b ) { lua_.PushBoolean( b ); }
		public void PushNumber( double n ) { lua_.PushNumber( n ); }
		/// <summary>
		/// Lua 5.4 keeps these three as integers, where UniLua, like Lua 5.2, stores every number
		/// as a double.
		/// </summary>
		public void PushInteger( int n ) { lua_.PushInteger( n ); }
		public void PushUnsigned( uint n ) { lua_.PushInteger( n ); }
		public void PushUInt64( ulong n ) { lua_.PushInteger( (long)n ); }

		public string PushString( string s )
		{
			lua_.PushString( s );
			return s;
		}

		public void PushCSharpFunction( CSharpFunctionDelegate f )
		{
			lua_.GetField( (int)KLuaRegistry.Index, WRAP_FUNCTION_KEY );
			PushLightUserData( f );
			lua_.PushCClosure( call_function_, 1 );
			// What is left on the stack is a Lua closure around the C closure. Debug information
			// and tracebacks therefore show a Lua function, unlike UniLua, whose pushed value is
			// the C# function itself.
			lua_.Call( 1, 1 );
		}

		public void PushValue( int index ) { lua_.PushCopy( index ); }

		public void PushLightUserData( object o )
		{
			if( o == null )
			{
				lua_.PushNil();
				return;
			}
			// one userdata an object while Lua holds it, so that == compares the objects
			lua_.GetField( (int)KLuaRegistry.Index, OBJECT_CACHE_KEY );
			int id;
			if( shared_.ids_.TryGetValue( o, out id ) )
			{
				if( lua_.RawGetInteger( -1, id ) != KLuaType.Nil )
				{
					lua_.Remove( -2 );
					return;
				}
				lua_.Pop( 1 );
			}
			id = ++shared_.next_id_;
			shared_.objects_[id] = o;
			shared_.ids_[o] = id;
			Marshal.WriteInt32( lua_.NewUserData( sizeof( int ) ), id );
			lua_.SetMetaTable( OBJECT_META_KEY );
			lua_.PushCopy( -1 );
			lua_.RawSetInteger( -3, id );
			lua_.Remove( -2 );
		}

		public void Pop( int n ) { lua_.Pop( n ); }

		public bool SetMetaTable( int index )
		{
			lua_.SetMetaTable( index );
			return true;
		}

		public void GetGlobal( string name ) { lua_.GetGlobal( name ); }
		public void SetGlobal( string name ) { lua_.SetGlobal( name ); }
		public string ToString( int index ) { return lua_.ToString( index, false ); }
		public double ToNumber( int index ) { return lua_.ToNumber( index ); }

		public int ToInteger( int index )
		{
			// Lua 5.2 truncated a number with a fraction; Lua 5.4 gives 0
			return lua_.IsInteger( index ) ? (int)lua_.ToInteger( index ) : (int)lua_.ToNumber( index );
		}

		public uint ToUnsigned( int index ) { return (uint)ToUInt64( index ); }
		public ulong ToUInt64( int index ) { return lua_.IsInteger( index ) ? (ulong)lua_.ToInteger( index ) : (ulong)(long)lua_.ToNumber( index ); }
		public bool ToBoolean( int index ) { return lua_.ToBoolean( index ); }

		public object ToObject( int index )
		{
			switch( lua_.Type( index ) )
			{
				case KLuaType.Boolean: return lua_.ToBoolean( index );
				case KLuaType.Number: return lua_.ToNumber( index );
				case KLuaType.String: return lua_.ToString( index, false );
				case KLuaType.UserData:
					var block = lua_.TestUserData( index, OBJECT_META_KEY );
					if( block != IntPtr.Zero )
					{
						object obj;
						shared_.objects_.TryGetValue( Marshal.ReadInt32( block ), out obj );
						return obj;
					}
					return null;
				case KLuaType.Table:
					// the game's UniLuaHelper.LuaTable, one a table, so that == compares the tables
					object table;
					var pointer = lua_.ToPointer( index );
					if( !shared_.tables_.TryGetValue( pointer, out table ) )
					{
						lua_.PushCopy( index );
						table = UniLuaHelper.LuaTable.Pull( this );
						shared_.tables_[pointer] = table;
					}
					return table;
				default: return null;
			}
		}

		public ILuaState ToThread( int index )
		{
			var thread = lua_.ToThread( index );
			// Each call makes a new wrapper with no registry anchor, so two results for one thread
			// are different C# objects. In UniLua, the thread value is the state object itself.
			return thread == null ? null : new KeraLuaState( thread, shared_ );
		}

		//////////////////////////////////////////////////////////////////////
		// ILuaAuxLib
		//////////////////////////////////////////////////////////////////////
		public int L_Error( string fmt, params object[] args )
		{
			// level 2: the caller of the closure around the C# function
			lua_.Where( 2 );
			var where = lua_.ToString( -1, false );
			lua_.Pop( 1 );
			// Unlike UniLua, where L_Error raises the error at once, this throws an exception. It
			// becomes a Lua error only when CallCSharpFunction catches it. Called outside a C#
			// function that Lua called, it reaches the C# caller instead.
			throw new LuaErrorException( where + ( args.Length > 0 ? string.Format( fmt, args ) : fmt ) );
		}

		public double L_CheckNumber( int narg )
		{
			if( !lua_.IsNumber( narg ) )
			{
				L_ArgCheck( false, narg, "number expected, got " + lua_.TypeName( narg ) );
			}
			return lua_.ToNumber( narg );
		}

		public void L_ArgCheck( bool cond, int narg, string extraMsg )
		{
			if( !cond )
			{
				L_Error( "bad argument #{0} ({1})", narg, extraMsg );
			}
		}

		public bool L_CallMeta( int obj, string name ) { return lua_.CallMetaMethod( obj, name ); }
		public void L_Traceback( ILuaState otherLua, string msg, int level ) { lua_.Traceback( ( (KeraLuaState)otherLua ).lua_, msg, level ); }
		public int L_Len( int index ) { return (int)lua_.Length( index ); }

		public void L_RequireF( string moduleName, CSharpFunctionDelegate openFunc, bool global )
		{
			lua_.GetSubTable( (int)KLuaRegistry.Index, "_LOADED" );
			lua_.GetField( -1, moduleName );
			// A module already in _LOADED is not opened again, and its stored value is used.
			// UniLua follows Lua 5.2, whose luaL_requiref calls openFunc every time.
			if( !lua_.ToBoolean( -1 ) )
			{
				lua_.Pop( 1 );
				PushCSharpFunction( openFunc );
				lua_.PushString( moduleName );
				Call( 1, 1 );
				lua_.PushCopy( -1 );
				lua_.SetField( -3, moduleName );
			}
			lua_.Remove( -2 );
			if( global )
			{
				lua_.PushCopy( -1 );
				lua_.SetGlobal( moduleName );
			}
		}

		public void L_OpenLibs() { lua_.OpenLibs(); }

		public void L_NewLib( NameFuncPair[] define )
		{
			lua_.CreateTable( 0, define.Length );
			foreach( var pair in define )
			{
				PushCSharpFunction( pair.Func );
				lua_.SetField( -2, pair.Name );
			}
		}

		public ThreadStatus L_LoadString( string s ) { return ToThreadStatus( lua_.LoadString( s ) ); }
		public ThreadStatus L_LoadBytes( byte[] bytes, string name ) { return ToThreadStatus( lua_.LoadBuffer( bytes, name ) ); }
		public int L_Ref( int t ) { return lua_.Ref( (KLuaRegistry)t ); }
		public void L_Unref( int t, int reference ) { lua_.Unref( (KLuaRegistry)t, reference ); }
	}
}
