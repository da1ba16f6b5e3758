/*
 * Lets Lua poll input through UnityClasses.Input. The key queries are registered straight from
 * UniLuaHelper's Input class, while the axis, button and mouse queries are wrapped here. Every
 * wrapper is static: it reads its single argument from index 1, clears the stack, calls the helper
 * and pushes one number or boolean as its only result. They are called with a dot, e.g.
 * Input.GetAxis(name).
 */
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.UnityClasses
{
    public class Input : UniLuaBinder.BindInterface
    {
        private const string kLibName = "UnityClasses.Input";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            // The three key entries take the helper's functions directly, so those functions read
            // their own arguments from the Lua stack.
            NameFuncPair[] funcs = new NameFuncPair[] {
                new NameFuncPair("GetAxis", GetAxis),
                new NameFuncPair("GetAxisRaw", GetAxisRaw),
                new NameFuncPair("GetButton", GetButton),
                new NameFuncPair("GetButtonDown", GetButtonDown),
                new NameFuncPair("GetButtonUp", GetButtonUp),
                new NameFuncPair("GetKey", UniLuaHelper.UnityClasses.Input.GetKey),
                new NameFuncPair("GetKeyDown", UniLuaHelper.UnityClasses.Input.GetKeyDown),
                new NameFuncPair("GetKeyUp", UniLuaHelper.UnityClasses.Input.GetKeyUp),
                new NameFuncPair("GetMouseButton", GetMouseButton),
                new NameFuncPair("GetMouseButtonDown", GetMouseButtonDown),
                new NameFuncPair("GetMouseButtonUp", GetMouseButtonUp),
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            lua.SetField(-2, "__index"); // stack: lib

            UniLuaHelper.Utility.SetBindTable(lua, "UniLuaHelper.UnityClasses.Input");

            return 1;
        }

        /// <summary>
        /// Pushes the helper's float axis value as a Lua number, for the axis named by argument 1.
        /// </summary>
        private static int GetAxis(ILuaState lua)
        {
            // Get arguments
            string axisName = lua.ToString(1);
            // The name is copied out before SetTop(0) clears it from the stack.
            lua.SetTop(0);
            float result = UniLuaHelper.UnityClasses.Input.GetAxis(axisName);
            lua.PushNumber((float)result);
            return 1;
        }

        /// <summary>
        /// Raw counterpart of GetAxis, with the same argument and result.
        /// </summary>
        private static int GetAxisRaw(ILuaState lua)
        {
            // Get arguments
            string axisName = lua.ToString(1);
            lua.SetTop(0);
            float result = UniLuaHelper.UnityClasses.Input.GetAxisRaw(axisName);
            lua.PushNumber((float)result);
            return 1;
        }

        /// <summary>
        /// Returns one boolean for the button named by argument 1. GetButtonDown and GetButtonUp
        /// below follow the same layout.
        /// </summary>
        private static int GetButton(ILuaState lua)
        {
            // Get arguments
            string buttonName = lua.ToString(1);
            lua.SetTop(0);
            bool result = UniLuaHelper.UnityClasses.Input.GetButton(buttonName);
            // PushBoolean after the clear leaves the answer as the only value, matching the return
            // count of 1.
            lua.PushBoolean(result);
            return 1;
        }

        private static int GetButtonDown(ILuaState lua)
        {
            // Get arguments
            string buttonName = lua.ToString(1);
            lua.SetTop(0);
            bool result = UniLuaHelper.UnityClasses.Input.GetButtonDown(buttonName);
            lua.PushBoolean(result);
            return 1;
        }

        private static int GetButtonUp(ILuaState lua)
        {
            // Get arguments
            string buttonName = lua.ToString(1);
            lua.SetTop(0);
            bool result = UniLuaHelper.UnityClasses.Input.GetButtonUp(buttonName);
            lua.PushBoolean(result);
            return 1;
        }

        /// <summary>
        /// The button index comes from ToInteger and is cast to int, so Input.GetMouseButton(0)
        /// queries button 0.
        /// </summary>
        private static int GetMouseButton(ILuaState lua)
        {
            // Get arguments
            int button = (int)lua.ToInteger(1);
            lua.SetTop(0);
            bool result = UniLuaHelper.UnityClasses.Input.GetMouseButton(button);
            lua.PushBoolean(result);
            return 1;
        }

        /// <summary>
        /// Same conversion of argument 1 as GetMouseButton.
        /// </summary>
        private static int GetMouseButtonDown(ILuaState lua)
        {
            // Get arguments
            int button = (int)lua.ToInteger(1);
            lua.SetTop(0);
            bool result = UniLuaHelper.UnityClasses.Input.GetMouseButtonDown(button);
            lua.PushBoolean(result);
            return 1;
        }

        /// <summary>
        /// Same layout again, calling the helper's GetMouseButtonUp.
        /// </summary>
        private static int GetMouseButtonUp(ILuaState lua)
        {
            // Get arguments
            int button = (int)lua.ToInteger(1);
            lua.SetTop(0);
            bool result = UniLuaHelper.UnityClasses.Input.GetMouseButtonUp(button);
            lua.PushBoolean(result);
            return 1;
        }
    }
}
