/*
 * Lua registry reference constants and call status bit flags.
 */
namespace UniLua
{
	/// <summary>
	/// LuaConstants
	/// </summary>
	public static class LuaConstants
	{
		public const int LUA_NOREF  = -2 ;
		public const int LUA_REFNIL = -1 ;
	}

	/// <summary>
	/// CallStatus
	/// </summary>
	public enum CallStatus
	{
		CIST_NONE      = 0,
		/// <summary>
		/// Each status is its own bit from 1 to 64, so several combine with | and test with &amp;;
		/// CIST_NONE is 0.
		/// </summary>
		CIST_LUA       = 1 << 0 ,
		CIST_HOOKED    = 1 << 1 ,
		CIST_REENTRY   = 1 << 2 ,
		CIST_YIELDED   = 1 << 3 ,
		CIST_YPCALL    = 1 << 4 ,
		CIST_STAT      = 1 << 5 ,
		CIST_TAIL      = 1 << 6
	}
}
