/*
 * Registers UnityClasses.Quaternion as a Lua module whose nine functions all come directly from
 * UniLuaHelper.UnityClasses.Quaternion. The module has no wrappers of its own, so each of those
 * helpers reads its arguments and pushes its results on the Lua stack itself. The table gets the
 * same default metatable and self-referencing __index as the other modules.
 */
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.UnityClasses
{
    public class Quaternion : UniLuaBinder.BindInterface
    {
        private const string kLibName = "UnityClasses.Quaternion";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            // The Lua names match the helper method names one for one, so adding an entry needs
            // only a new pair here.
            NameFuncPair[] funcs = new NameFuncPair[] {
                new NameFuncPair("Angle", UniLuaHelper.UnityClasses.Quaternion.Angle),
                new NameFuncPair("AngleAxis", UniLuaHelper.UnityClasses.Quaternion.AngleAxis),
                new NameFuncPair("Dot", UniLuaHelper.UnityClasses.Quaternion.Dot),
                new NameFuncPair("Euler", UniLuaHelper.UnityClasses.Quaternion.Euler),
                new NameFuncPair("LookRotation", UniLuaHelper.UnityClasses.Quaternion.LookRotation),
                new NameFuncPair("Slerp", UniLuaHelper.UnityClasses.Quaternion.Slerp),
                new NameFuncPair("ToEulerAngles", UniLuaHelper.UnityClasses.Quaternion.ToEulerAngles),
                new NameFuncPair("MultiQuaternion", UniLuaHelper.UnityClasses.Quaternion.MultiQuaternion),
                new NameFuncPair("MultiVector3", UniLuaHelper.UnityClasses.Quaternion.MultiVector3),
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            lua.SetField(-2, "__index"); // stack: lib

            // The bind name given here is the helper class's full name.
            UniLuaHelper.Utility.SetBindTable(lua, "UniLuaHelper.UnityClasses.Quaternion");

            return 1;
        }
    }
}
