/*
 * Exposes UniLuaHelper's GameObject wrapper to Lua as UnityClasses.GameObject. GetComponent,
 * AddComponent and New are registered straight from the helper class, and the other entries are
 * wrapped here. Find is called without a receiver. SetActive, Destroy, GetInstance and name need a
 * table whose _this field holds the wrapper, and raise a Lua error otherwise. Objects returned to
 * Lua go through PushInstance together with a bind name.
 */
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.UnityClasses
{
    public class GameObject : UniLuaBinder.BindInterface
    {
        private const string kLibName = "UnityClasses.GameObject";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            NameFuncPair[] funcs = new NameFuncPair[] {
                new NameFuncPair("SetActive", SetActive),
                new NameFuncPair("Destroy", Destroy),
                new NameFuncPair("GetComponent", UniLuaHelper.UnityClasses.GameObject.GetComponent),
                new NameFuncPair("AddComponent", UniLuaHelper.UnityClasses.GameObject.AddComponent),
                new NameFuncPair("New", UniLuaHelper.UnityClasses.GameObject.New),
                new NameFuncPair("Find", Find),
                new NameFuncPair("GetInstance", GetInstance),
                new NameFuncPair("name", name),
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            lua.SetField(-2, "__index"); // stack: lib

            UniLuaHelper.Utility.SetBindTable(lua, "UniLuaHelper.UnityClasses.GameObject");

            return 1;
        }

        /// <summary>
        /// Reads the flag from argument 2 with Lua truthiness, so g:SetActive() with nothing passes
        /// false. Returns no results.
        /// </summary>
        private static int SetActive(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetActive() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            UniLuaHelper.UnityClasses.GameObject self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.GameObject;
            lua.Pop(1); // stack:1 ...
            bool value = lua.ToBoolean(2);
            lua.SetTop(0);
            self.SetActive(value);
            return 0;
        }

        /// <summary>
        /// Takes no arguments beyond the receiver. SetTop(0) runs before Destroy, so nothing is
        /// left on the stack when it returns 0.
        /// </summary>
        private static int Destroy(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Destroy() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            UniLuaHelper.UnityClasses.GameObject self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.GameObject;
            lua.Pop(1); // stack:1 ...
            lua.SetTop(0);
            self.Destroy();
            return 0;
        }

        /// <summary>
        /// Static entry: the path is argument 1, so it is called as GameObject.Find(path). With a
        /// colon, the module table would sit at index 1 instead.
        /// </summary>
        private static int Find(ILuaState lua)
        {
            // Get arguments
            string path = lua.ToString(1);
            lua.SetTop(0);
            UniLuaHelper.UnityClasses.GameObject result = UniLuaHelper.UnityClasses.GameObject.Find(path);
            // Pushed under the same bind name this module registers in OpenLib.
            UniLuaHelper.Utility.PushInstance(lua, "UniLuaHelper.UnityClasses.GameObject", result);
            return 1;
        }

        /// <summary>
        /// Pushes what the wrapper's GetInstance returns, under the bind name
        /// UnityEngine.GameObject rather than this module's own.
        /// </summary>
        private static int GetInstance(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetInstance() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            UniLuaHelper.UnityClasses.GameObject self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.GameObject;
            lua.Pop(1); // stack:1 ...
            lua.SetTop(0);
            UnityEngine.GameObject result = self.GetInstance();
            UniLuaHelper.Utility.PushInstance(lua, "UnityEngine.GameObject", result);
            return 1;
        }

        /// <summary>
        /// String accessor: g:name() pushes the current name, and g:name(s) assigns s and returns
        /// g.
        /// </summary>
        private static int name(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("name() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            UniLuaHelper.UnityClasses.GameObject self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.GameObject;
            lua.Pop(1); // stack:1 ...
            string result;
            // A second argument of any kind, including nil, selects the set branch.
            if (lua.GetTop() < 2)
            { // Get a value
                result = self.name;
                lua.SetTop(0);
                lua.PushString(result);
                return 1;
            }
            else
            { // Set a value
                string peer_value = lua.ToString(2);
                self.name = peer_value;
                lua.SetTop(1);
                return 1;
            }
        }
    }
}
