/*
 * Exposes fade, flash and camera-shake calls on an AdventureLuaDirection instance to Lua as the
 * library "Adventure.Direction". LoadTo requires the library, which runs OpenLib to build a table
 * of wrapper functions. Each wrapper expects method-call syntax, so argument 1 is a table whose
 * _this field holds the C# instance. It reads the remaining arguments from the Lua stack, clears
 * the stack, forwards the call and pushes back any return value, such as the is_end flag.
 */
namespace UniLuaGlue.Adventure
{
    using global::System;
    using global::System.Reflection;
    using global::System.Diagnostics.CodeAnalysis;
    using UniLua;
    using UniLuaBinder;
    using UniLuaHelper;
    
    public class Direction : BindInterface
    {
        /// <summary>
        /// Module key handed to L_RequireF, so it is also the name Lua code uses to require this
        /// library.
        /// </summary>
        private const string kLibName = "Adventure.Direction";
        
        public void LoadTo(ILuaState lua)
        {
            // The false argument keeps the library from also being stored as a global; OpenLib
            // builds the table.
            lua.L_RequireF(kLibName, OpenLib, false);
            Utility.RegisterLib(lua, kLibName);
        }
        
        public static int OpenLib(ILuaState lua)
        {
            // Clearing the stack first puts the new library table at the top, so the negative
            // indexes below refer to it.
            lua.SetTop(0);
            var reg = new NameFuncPair[] {
                new NameFuncPair("SetFadeColor", SetFadeColor),
                new NameFuncPair("FadeIn", FadeIn),
                new NameFuncPair("FadeOut", FadeOut),
                new NameFuncPair("Flash", Flash),
                new NameFuncPair("FlashEnd", FlashEnd),
                new NameFuncPair("ShakeCamera", ShakeCamera),
                new NameFuncPair("is_end", is_end),
            };
            lua.L_NewLib(reg);
            
            // Pushes the shared metatable kept in the registry; SetMetaTable(-2) pops it and
            // attaches it to the library table.
            lua.GetField(LuaIndexes.Registry, "BindClassDefaultMetaTable");
            lua.SetMetaTable(-2);
            // Duplicates the library table and stores it as its own __index, popping the copy, so
            // tables using this library as their metatable find these functions through it.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            
            Utility.SetBindTable(lua, "AdventureLuaDirection");
            
            // One result: the library table still on top of the stack.
            return 1;
        }
        
        static int SetFadeColor(ILuaState lua)
        {
            // A call without a table in slot 1 (for example a dot call with no receiver) raises a
            // Lua error through L_Error instead of running the method.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetFadeColor() is not static.");
            }
            // The _this field is read and then popped, so the caller's own arguments stay at
            // indexes 2 and up.
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            UnityEngine.Color a_Color = UniLuaHelper.UnityClasses.Convert.Color.Get(lua, 2);
            // The stack is cleared only after every argument is read, because SetTop(0) discards
            // them; returning 0 gives Lua no results.
            lua.SetTop(0);
            _this.SetFadeColor( a_Color);
            return 0;
        }
        
        static int FadeIn(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("FadeIn() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            UnityEngine.Color a_Color = UniLuaHelper.UnityClasses.Convert.Color.Get(lua, 2);
            // As in standard Lua, a non-numeric argument converts to 0, so a missing time gives a
            // time of 0.
            float a_Time = (float)lua.ToNumber(3);
            lua.SetTop(0);
            _this.FadeIn( a_Color, a_Time);
            return 0;
        }
        
        static int FadeOut(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("FadeOut() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            UnityEngine.Color a_Color = UniLuaHelper.UnityClasses.Convert.Color.Get(lua, 2);
            float a_Time = (float)lua.ToNumber(3);
            lua.SetTop(0);
            _this.FadeOut( a_Color, a_Time);
            return 0;
        }
        
        static int Flash(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Flash() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            UnityEngine.Color a_Color = UniLuaHelper.UnityClasses.Convert.Color.Get(lua, 2);
            lua.SetTop(0);
            _this.Flash( a_Color);
            return 0;
        }
        
        static int FlashEnd(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("FlashEnd() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.FlashEnd();
            return 0;
        }
        
        static int ShakeCamera(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ShakeCamera() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            // Argument 2 is read as an integer axis and argument 3 as a Vector3 through the helper
            // converter.
            int a_Axis = lua.ToInteger(2);
            UnityEngine.Vector3 a_Magnitude = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 3);
            lua.SetTop(0);
            _this.ShakeCamera( a_Axis, a_Magnitude);
            return 0;
        }
        
        static int is_end(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("is_end() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaDirection;
            lua.Pop(1);
            
            // The flag is read before clearing, then pushed onto the empty stack so it is the
            // single value returned.
            bool _var = _this.is_end;
            lua.SetTop(0);
            lua.PushBoolean(_var);
            return 1;
        }
    }
}
