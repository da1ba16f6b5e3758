/*
 * Registers HomeMenu.System as a Lua module with no functions of its own. Its table holds only the
 * __index link to itself and the registry's default bind metatable, and it is registered under the
 * bind name HomeMenuLuaSystem.
 */
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.HomeMenu
{
    public class System : UniLuaBinder.BindInterface
    {
        private const string kLibName = "HomeMenu.System";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            // An empty list still gives L_NewLib a valid table to create.
            NameFuncPair[] funcs = new NameFuncPair[] {
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            lua.SetField(-2, "__index"); // stack: lib

            UniLuaHelper.Utility.SetBindTable(lua, "HomeMenuLuaSystem");

            return 1;
        }
    }
}
