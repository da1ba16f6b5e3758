// Stand-in for UniLua's ILuaState, ILuaAPI and ILuaAuxLib (the Lua 5.2 API of UniLua): only the members the game calls; KeraLuaState does the work with KeraLua (Lua 5.4).
namespace UniLua
{
	/// <summary>
	/// ILuaAPI
	/// </summary>
	public interface ILuaAPI
	{
		ILuaState NewThread();
		ThreadStatus Load( ILoadInfo loadinfo, string name, string mode );
		void Call( int numArgs, int numResults );
		ThreadStatus PCall( int numArgs, int numResults, int errFunc );
		ThreadStatus Resume( ILuaState from, int numArgs );
		int AbsIndex( int index );
		int GetTop();
		void SetTop( int index );
		void Remove( int index );
		void Insert( int index );
		void Replace( int index );
		void XMove( ILuaState to, int n );
		string GetUpvalue( int funcIndex, int n );
		string SetUpvalue( int funcIndex, int n );
		void NewTable();
		bool Next( int index );
		void RawGetI( int index, int n );
		void GetField( int index, string key );
		void SetField( int index, string key );
		void GetTable( int index );
		void SetTable( int index );
		LuaType Type( int index );
		bool IsNil( int index );
		bool IsNone( int index );
		bool IsNoneOrNil( int index );
		bool IsString( int index );
		bool IsTable( int index );
		bool IsFunction( int index );
		void PushNil();
		void PushBoolean( bool b );
		void PushNumber( double n );
		void PushInteger( int n );
		void PushUnsigned( uint n );
		void PushUInt64( ulong n );
		string PushString( string s );
		void PushCSharpFunction( CSharpFunctionDelegate f );
		void PushValue( int index );
		void PushLightUserData( object o );
		void Pop( int n );
		bool SetMetaTable( int index );
		void GetGlobal( string name );
		void SetGlobal( string name );
		string ToString( int index );
		double ToNumber( int index );
		int ToInteger( int index );
		uint ToUnsigned( int index );
		ulong ToUInt64( int index );
		bool ToBoolean( int index );
		object ToObject( int index );
		ILuaState ToThread( int index );
	}

	/// <summary>
	/// ILuaAuxLib
	/// </summary>
	public interface ILuaAuxLib
	{
		int L_Error( string fmt, params object[] args );
		double L_CheckNumber( int narg );
		void L_ArgCheck( bool cond, int narg, string extraMsg );
		bool L_CallMeta( int obj, string name );
		void L_Traceback( ILuaState otherLua, string msg, int level );
		int L_Len( int index );
		void L_RequireF( string moduleName, CSharpFunctionDelegate openFunc, bool global );
		void L_OpenLibs();
		void L_NewLib( NameFuncPair[] define );
		ThreadStatus L_LoadString( string s );
		ThreadStatus L_LoadBytes( byte[] bytes, string name );
		int L_Ref( int t );
		void L_Unref( int t, int reference );
	}

	/// <summary>
	/// ILuaState
	/// </summary>
	public interface ILuaState : ILuaAPI, ILuaAuxLib
	{
	}
}
