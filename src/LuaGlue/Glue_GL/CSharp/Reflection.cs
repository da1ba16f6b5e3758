/*
 * Builds the Lua module CSharp.Reflection. Get, Set and Bind are handed straight to
 * UniLuaHelper.CSharp.Reflection, and BindComponent is wrapped here. LoadTo requires the module
 * through OpenLib without creating a global, then passes its name to RegisterLib. OpenLib returns
 * the function table after giving it the registry's default bind metatable and an __index that
 * points back at the table itself.
 */
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.CSharp
{
    public class Reflection : UniLuaBinder.BindInterface
    {
        private const string kLibName = "CSharp.Reflection";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            NameFuncPair[] funcs = new NameFuncPair[] {
                new NameFuncPair("Get", UniLuaHelper.CSharp.Reflection.Get),
                new NameFuncPair("Set", UniLuaHelper.CSharp.Reflection.Set),
                new NameFuncPair("Bind", UniLuaHelper.CSharp.Reflection.Bind),
                new NameFuncPair("BindComponent", BindComponent),
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            lua.SetField(-2, "__index"); // stack: lib

            UniLuaHelper.Utility.SetBindTable(lua, "UniLuaHelper.CSharp.Reflection");

            return 1;
        }

        private static int BindComponent(ILuaState lua)
        {
            // Called without a receiver. Argument 1 is the GameObject wrapper and argument 2 is
            // the source path. The result is pushed under the same name that OpenLib gives to
            // SetBindTable.
            UniLuaHelper.UnityClasses.GameObject bind_gameObject = UniLuaHelper.Utility.GetInstance(lua, 1) as UniLuaHelper.UnityClasses.GameObject;
            // Get arguments
            string src_path = lua.ToString(2);
            lua.SetTop(0);
            UniLuaHelper.CSharp.Reflection result = UniLuaHelper.CSharp.Reflection.BindComponent(bind_gameObject, src_path);
            UniLuaHelper.Utility.PushInstance(lua, "UniLuaHelper.CSharp.Reflection", result);
            return 1;
        }
    }
}
