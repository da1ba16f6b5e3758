/*
 * Binds the C# HomeMenu.Lua.Character to a Lua module. Through it, scripts play animations and
 * faces, aim head and eyes, toggle visibility, and read or write transform values. Every entry is
 * an instance method: argument 1 must be a table whose _this field holds the Character, and a call
 * without a table raises a Lua error naming the method. Action methods clear the stack and return
 * nothing. Accessors return either the current value or, when setting, the receiver table itself.
 */
using System;
using System.Reflection;

using UniLua;
using UniLuaHelper;

namespace UniLuaGlue.HomeMenu
{
    public class Character : UniLuaBinder.BindInterface
    {
        private const string kLibName = "HomeMenu.Character";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        /// <summary>
        /// Builds the module table from the fifteen wrappers below and attaches the registry's
        /// default bind metatable. It stores the table as its own __index and registers it for
        /// HomeMenu.Lua.Character, then returns it as the one result.
        /// </summary>
        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            NameFuncPair[] funcs = new NameFuncPair[] {
                new NameFuncPair("PlayAnimation", PlayAnimation),
                new NameFuncPair("ChangeFace", ChangeFace),
                new NameFuncPair("LookHeadCamera", LookHeadCamera),
                new NameFuncPair("LookEyeCamera", LookEyeCamera),
                new NameFuncPair("LookHeadPosition", LookHeadPosition),
                new NameFuncPair("LookEyePosition", LookEyePosition),
                new NameFuncPair("LookHeadCharacter", LookHeadCharacter),
                new NameFuncPair("LookEyeCharacter", LookEyeCharacter),
                new NameFuncPair("NoLookHead", NoLookHead),
                new NameFuncPair("NoLookEye", NoLookEye),
                new NameFuncPair("position", position),
                new NameFuncPair("rotation", rotation),
                new NameFuncPair("scale", scale),
                new NameFuncPair("chara_controller", chara_controller),
                new NameFuncPair("visible", visible),
            };

            lua.L_NewLib(funcs); // stack: lib
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // stack: lib default_metatable
            lua.SetMetaTable(-2); // stack: lib
            lua.PushValue(-1); // stack: lib lib
            // Setting __index to the table itself lets any table that uses this module as its
            // metatable look up method names in it.
            lua.SetField(-2, "__index"); // stack: lib

            // The string given here is the full name of the wrapped C# type.
            UniLuaHelper.Utility.SetBindTable(lua, "HomeMenu.Lua.Character");

            return 1;
        }

        /// <summary>
        /// Reads the animation name from argument 2 and forwards it. Calling
        /// obj:PlayAnimation(name) puts obj at index 1 and name at index 2.
        /// </summary>
        private static int PlayAnimation(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                // Reached when the function is called with a dot and no receiver, e.g.
                // Character.PlayAnimation('walk'), because index 1 is then a string.
                return lua.L_Error("PlayAnimation() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            // ToObject reads the C# object stored in _this. Pop then restores the stack, so the
            // arguments at index 2 and up stay where the caller put them.
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            string name = lua.ToString(2);
            // Clears the arguments before the C# call; with a return count of 0, Lua receives no
            // results.
            lua.SetTop(0);
            self.PlayAnimation(name);
            return 0;
        }

        /// <summary>
        /// Same shape as PlayAnimation: the face name from argument 2 is passed on unchanged.
        /// </summary>
        private static int ChangeFace(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ChangeFace() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            string name = lua.ToString(2);
            lua.SetTop(0);
            self.ChangeFace(name);
            return 0;
        }

        /// <summary>
        /// Aims the head at the bound camera instance taken from argument 2. An optional third
        /// argument sets isForce.
        /// </summary>
        private static int LookHeadCamera(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LookHeadCamera() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            HomeMenuLuaCamera3D target = UniLuaHelper.Utility.GetInstance(lua, 2) as HomeMenuLuaCamera3D;
            // Only an absent argument defaults to false. A value that is passed follows Lua
            // truthiness, so nil and false give false while 0 or a table give true.
            bool isForce = lua.IsNone(3) ? false : lua.ToBoolean(3);
            lua.SetTop(0);
            self.LookHeadCamera(target, isForce);
            return 0;
        }

        /// <summary>
        /// Eye counterpart of LookHeadCamera, with the same argument layout and isForce default.
        /// </summary>
        private static int LookEyeCamera(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LookEyeCamera() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            HomeMenuLuaCamera3D target = UniLuaHelper.Utility.GetInstance(lua, 2) as HomeMenuLuaCamera3D;
            bool isForce = lua.IsNone(3) ? false : lua.ToBoolean(3);
            lua.SetTop(0);
            self.LookEyeCamera(target, isForce);
            return 0;
        }

        /// <summary>
        /// Takes the look target as a Vector3 converted from argument 2, with the same optional
        /// isForce at index 3 as the camera variants.
        /// </summary>
        private static int LookHeadPosition(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LookHeadPosition() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            UnityEngine.Vector3 target = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            bool isForce = lua.IsNone(3) ? false : lua.ToBoolean(3);
            // Every argument is read before this clear, which would otherwise discard the Vector3
            // table and the flag.
            lua.SetTop(0);
            self.LookHeadPosition(target, isForce);
            return 0;
        }

        /// <summary>
        /// Eye counterpart of LookHeadPosition.
        /// </summary>
        private static int LookEyePosition(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LookEyePosition() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            UnityEngine.Vector3 target = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            bool isForce = lua.IsNone(3) ? false : lua.ToBoolean(3);
            lua.SetTop(0);
            self.LookEyePosition(target, isForce);
            return 0;
        }

        /// <summary>
        /// Accepts another bound Character at index 2 as the target; the cast yields null for an
        /// instance of any other type.
        /// </summary>
        private static int LookHeadCharacter(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LookHeadCharacter() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            global::HomeMenu.Lua.Character target = UniLuaHelper.Utility.GetInstance(lua, 2) as global::HomeMenu.Lua.Character;
            bool isForce = lua.IsNone(3) ? false : lua.ToBoolean(3);
            lua.SetTop(0);
            self.LookHeadCharacter(target, isForce);
            return 0;
        }

        /// <summary>
        /// Eye counterpart of LookHeadCharacter, with the same target and flag positions.
        /// </summary>
        private static int LookEyeCharacter(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LookEyeCharacter() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            global::HomeMenu.Lua.Character target = UniLuaHelper.Utility.GetInstance(lua, 2) as global::HomeMenu.Lua.Character;
            bool isForce = lua.IsNone(3) ? false : lua.ToBoolean(3);
            lua.SetTop(0);
            self.LookEyeCharacter(target, isForce);
            return 0;
        }

        /// <summary>
        /// Reads no target. The only argument after the receiver is the force flag, so it sits at
        /// index 2 rather than 3, and obj:NoLookHead() passes false.
        /// </summary>
        private static int NoLookHead(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("NoLookHead() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            bool is_forced = lua.IsNone(2) ? false : lua.ToBoolean(2);
            lua.SetTop(0);
            self.NoLookHead(is_forced);
            return 0;
        }

        /// <summary>
        /// Eye counterpart of NoLookHead, with the same optional flag at index 2.
        /// </summary>
        private static int NoLookEye(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("NoLookEye() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            // Get arguments
            bool is_forced = lua.IsNone(2) ? false : lua.ToBoolean(2);
            lua.SetTop(0);
            self.NoLookEye(is_forced);
            return 0;
        }

        /// <summary>
        /// Acts as a getter when called with just the receiver and as a setter otherwise. A set
        /// returns the receiver table, so calls can be chained, e.g. c:position(p):rotation(q).
        /// </summary>
        private static int position(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("position() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            UnityEngine.Vector3 result;
            // Decides by stack height after _this has been popped. A height of 1 means read; 2 or
            // more means write, even when the second value is an explicit nil.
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
                // Truncates the stack to the receiver, so the set branch returns it as its one
                // result.
                lua.SetTop(1);
            }
            return 1;
        }

        /// <summary>
        /// Rotation accessor with the same get/set rules as position, using the Quaternion
        /// converters.
        /// </summary>
        private static int rotation(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("rotation() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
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
        /// Scale accessor; same rules and Vector3 conversion as position.
        /// </summary>
        private static int scale(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("scale() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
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

        /// <summary>
        /// Read-only: there is no set branch, so extra arguments are ignored and the controller is
        /// always pushed.
        /// </summary>
        private static int chara_controller(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("chara_controller() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            CharaController result = self.chara_controller;
            lua.SetTop(0);
            // Pushed under the name CharaController, not under the receiver's own bind name
            // HomeMenu.Lua.Character.
            UniLuaHelper.Utility.PushInstance(lua, "CharaController", result);
            return 1;
        }

        /// <summary>
        /// Boolean accessor. Unlike the vector accessors, each branch returns from inside itself.
        /// </summary>
        private static int visible(ILuaState lua)
        {
            // Methodes need a instance. Use _this as instance
            if (!lua.IsTable(1))
            {
                return lua.L_Error("visible() is not static.");
            }
            lua.GetField(1, "_this"); // stack:1 ... _this
            global::HomeMenu.Lua.Character self = lua.ToObject(-1) as global::HomeMenu.Lua.Character;
            lua.Pop(1); // stack:1 ...
            bool result;
            if (lua.GetTop() < 2)
            { // Get a value
                result = self.visible;
                lua.SetTop(0);
                lua.PushBoolean(result);
                return 1;
            }
            else
            { // Set a value
                // Uses Lua truthiness, so c:visible(0) sets true and c:visible(nil) sets false.
                bool peer_value = lua.ToBoolean(2);
                self.visible = peer_value;
                lua.SetTop(1);
                return 1;
            }
        }
    }
}
