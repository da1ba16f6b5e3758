// Stand-in for UniLua's LuaAPI, LuaDef, LuaType, ThreadStatus, NameFuncPair and BytesLoadInfo, with the other names the game gives UniLua's values (LuaIndexes, LuaStatus); the states are Lua 5.4 states of KeraLua.
namespace UniLua
{
	/// <summary>
	/// LuaAPI
	/// </summary>
	public static class LuaAPI
	{
		public static ILuaState NewState()
		{
			return KeraLuaState.NewState();
		}
	}

	/// <summary>
	/// LuaDef
	/// </summary>
	public static class LuaDef
	{
		public const int LUA_REGISTRYINDEX = -1001000;
		public const int LUA_RIDX_MAINTHREAD = 1;
	}

	/// <summary>
	/// LuaIndexes
	/// </summary>
	public static class LuaIndexes
	{
		public const int Registry = LuaDef.LUA_REGISTRYINDEX;
	}

	/// <summary>
	/// LuaStatus
	/// </summary>
	public static class LuaStatus
	{
		public const ThreadStatus OK = ThreadStatus.LUA_OK;
	}

	/// <summary>
	/// LuaType
	/// </summary>
	public enum LuaType
	{
		LUA_TNONE = -1,
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		LUA_TLIGHTUSERDATA = 2,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
		LUA_TUINT64 = 9,
	}

	/// <summary>
	/// ThreadStatus
	/// </summary>
	public enum ThreadStatus
	{
		LUA_OK = 0,
		LUA_YIELD = 1,
		LUA_ERRRUN = 2,
		LUA_ERRSYNTAX = 3,
		LUA_ERRMEM = 4,
		LUA_ERRGCMM = 5,
		LUA_ERRERR = 6,
	}

	/// <summary>
	/// NameFuncPair
	/// </summary>
	public struct NameFuncPair
	{
		public string Name;
		public CSharpFunctionDelegate Func;

		public NameFuncPair( string name, CSharpFunctionDelegate func )
		{
			Name = name;
			Func = func;
		}
	}

	/// <summary>
	/// BytesLoadInfo
	/// </summary>
	public class BytesLoadInfo : ILoadInfo
	{
		private byte[] bytes_;
		private int pos_;

		public BytesLoadInfo( byte[] bytes )
		{
			bytes_ = bytes;
			pos_ = 0;
		}

		public int ReadByte()
		{
			return pos_ < bytes_.Length ? bytes_[pos_++] : -1;
		}

		public int PeekByte()
		{
			return pos_ < bytes_.Length ? bytes_[pos_] : -1;
		}
	}
}
