/*
 * Binds Battle.Lua.Party to Lua with a single method, GetMembers. It follows the same OpenLib
 * pattern as the other battle bindings: a self-indexed table with the default bind metatable.
 */
using UniLua;
using UniLuaBinder;
using UniLuaHelper;

namespace UniLuaGlue.Battle {
	public class Party : BindInterface
	{
	  private const string kLibName = "Battle.Party";
		
		public Party()
		{
	  }
	  
		public void LoadTo(ILuaState lua)
		{
		  lua.L_RequireF(kLibName, OpenLib, false);
		  UniLuaHelper.Utility.RegisterLib(lua, kLibName);
	  }
	  
	  public static int OpenLib(ILuaState lua)
	  {
		  lua.SetTop(0);
		  NameFuncPair[] reg =
		  {
								new NameFuncPair("GetMembers", GetMembers),
								};
		  lua.L_NewLib(reg);
      lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable");
      lua.SetMetaTable(-2);
      lua.PushValue(-1);
      lua.SetField(-2, "__index");
      UniLuaHelper.Utility.SetBindTable(lua, "Battle.Lua.Party");
		  return 1;
	  }
	  
		
		static int GetMembers(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("GetMembers() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.Party _this = lua.ToObject(-1) as global::Battle.Lua.Party;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.Character[] ret = _this.GetMembers();
			// Converts the C# Character array into a Lua value via PushArray; the array type is
			// passed explicitly.
			UniLuaHelper.Utility.PushArray(lua, ret, typeof(global::Battle.Lua.Character[]));
			return 1;
		}
	}
}
