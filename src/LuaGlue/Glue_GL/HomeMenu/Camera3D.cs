/*
 * Gives Lua scripts read and write access to the position, rotation and scale of a
 * HomeMenuLuaCamera3D. Each accessor needs a method-style receiver: argument 1 must be a table
 * whose _this field holds the C# camera. A second argument switches the call from reading to
 * writing. Vectors and quaternions cross the boundary through the Convert helpers.
 */
using System;
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.HomeMenu
{
    public class Camera3D : UniLuaBinder.BindInterface
    {
        private const string kLibName = "HomeMenu.Camera3D";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            NameFuncPair[] funcs = new NameFuncPair[] {
                new NameFuncPair("position", position),
                new NameFuncPair("rotation", rotation),
                new NameFuncPair("scale", scale),
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            lua.SetField(-2, "__index"); // stack: lib

            UniLuaHelper.Utility.SetBindTable(lua, "HomeMenuLuaCamera3D");

            return 1;
        }

        /// <summary>
        /// Works as both getter and setter. With only the receiver on the stack, it pushes the
        /// current position as one result. Given a second argument, it converts that argument to a
        /// Vector3, assigns it and returns the receiver table, so obj:position(v) returns obj.
        /// </summary>
        private static int position(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("position() is not static.");
            }
            // The wrapped object lives in the receiver's _this field. The as-cast leaves self null
            // if that field holds anything other than a HomeMenuLuaCamera3D.
            lua.GetField(1, "_this"); // stack:1 ... _this
            HomeMenuLuaCamera3D self = lua.ToObject(-1) as HomeMenuLuaCamera3D;
            lua.Pop(1); // stack:1 ...
            UnityEngine.Vector3 result;
            // This counts arguments, not values: obj:position(nil) still has a top of 2 and takes
            // the set branch.
            if (lua.GetTop() < 2)
            { // Get a value
                result = self.position;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, result);
            }
            else
            { // Set a value
                UnityEngine.Vector3 peer_value = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
                self.position = peer_value;
                // Drops the value argument and keeps only the receiver at index 1, which becomes
                // the single return value.
                lua.SetTop(1);
            }
            return 1;
        }

        /// <summary>
        /// Same get/set pattern as position, but the value goes through the Quaternion converters.
        /// </summary>
        private static int rotation(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("rotation() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            HomeMenuLuaCamera3D self = lua.ToObject(-1) as HomeMenuLuaCamera3D;
            lua.Pop(1); // stack:1 ...
            UnityEngine.Quaternion result;
            if (lua.GetTop() < 2)
            { // Get a value
                result = self.rotation;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Quaternion.Push(lua, result);
            }
            else
            { // Set a value
                UnityEngine.Quaternion peer_value = UniLuaHelper.UnityClasses.Convert.Quaternion.Get(lua, 2);
                self.rotation = peer_value;
                lua.SetTop(1);
            }
            return 1;
        }

        /// <summary>
        /// Same get/set pattern as position, for the Vector3 scale.
        /// </summary>
        private static int scale(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("scale() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            HomeMenuLuaCamera3D self = lua.ToObject(-1) as HomeMenuLuaCamera3D;
            lua.Pop(1); // stack:1 ...
            UnityEngine.Vector3 result;
            if (lua.GetTop() < 2)
            { // Get a value
                result = self.scale;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, result);
            }
            else
            { // Set a value
                UnityEngine.Vector3 peer_value = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
                self.scale = peer_value;
                lua.SetTop(1);
            }
            return 1;
        }
    }
}
