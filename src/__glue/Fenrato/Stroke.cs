/*
 * Exposes an AdventureLuaStroke instance to Lua as the library "Adventure.Stroke", covering start,
 * reset, restart and end calls, event-logo display, an is_end flag and an integer result. LoadTo
 * requires the library; OpenLib registers the wrappers in a table that is its own __index and
 * carries the registry's default bind metatable. Each wrapper takes a receiver table in slot 1 and
 * fetches the C# instance from its _this field. Start also takes a character object that the
 * helper unwraps from slot 2, and is_end and result each push one value back to Lua.
 */
namespace UniLuaGlue.Adventure
{
    using global::System.Reflection;
    using global::System.Diagnostics.CodeAnalysis;
    using UniLua;
    using UniLuaBinder;
    using UniLuaHelper;
    
    public class Stroke : BindInterface
    {
        /// <summary>
        /// Module key used by L_RequireF and by Lua-side require.
        /// </summary>
        private const string kLibName = "Adventure.Stroke";
        
        public void LoadTo(ILuaState lua)
        {
            // With false, the library is loaded as a module only and not also set as a global.
            lua.L_RequireF(kLibName, OpenLib, false);
            Utility.RegisterLib(lua, kLibName);
        }
        
        public static int OpenLib(ILuaState lua)
        {
            // Clearing the stack first puts the new library table at the top for the index
            // arithmetic below.
            lua.SetTop(0);
            var reg = new NameFuncPair[] {
                new NameFuncPair("Start", Start),
                new NameFuncPair("Reset", Reset),
                new NameFuncPair("Restart", Restart),
                new NameFuncPair("End", End),
                new NameFuncPair("ShowEventLogo", ShowEventLogo),
                new NameFuncPair("HideEventLogo", HideEventLogo),
                new NameFuncPair("is_end", is_end),
                new NameFuncPair("result", result),
            };
            lua.L_NewLib(reg);
            
            // SetMetaTable(-2) pops the registry's default metatable and attaches it to the
            // library table.
            lua.GetField(LuaIndexes.Registry, "BindClassDefaultMetaTable");
            lua.SetMetaTable(-2);
            // The copy of the library table is stored as its own __index and popped, leaving the
            // original to return.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            
            Utility.SetBindTable(lua, "AdventureLuaStroke");
            
            return 1;
        }
        
        static int Start(ILuaState lua)
        {
            // Slot 1 must hold the receiver table; a call without one raises a Lua error through
            // L_Error.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Start() is not static.");
            }
            // The _this value is popped after the cast, so the caller's arguments stay at index 2
            // onward.
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            // The object at index 2 is unwrapped by the helper and cast with "as", so an object of
            // another type arrives as null; it must be read before SetTop(0).
            AdventureLuaCharacter a_ZukanData = Utility.GetInstance(lua, 2) as AdventureLuaCharacter;
            lua.SetTop(0);
            _this.Start( a_ZukanData);
            return 0;
        }
        
        static int Reset(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Reset() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.Reset();
            return 0;
        }
        
        static int Restart(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Restart() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            // Restart takes no arguments, so the stack is cleared before the call.
            lua.SetTop(0);
            _this.Restart();
            return 0;
        }
        
        static int End(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("End() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.End();
            return 0;
        }
        
        static int ShowEventLogo(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ShowEventLogo() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            // Argument 2 is read as an integer logo id.
            int a_ID = lua.ToInteger(2);
            lua.SetTop(0);
            _this.ShowEventLogo( a_ID);
            return 0;
        }
        
        static int HideEventLogo(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("HideEventLogo() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.HideEventLogo();
            return 0;
        }
        
        static int is_end(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("is_end() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            // The flag is read first, then pushed onto the cleared stack as the single result.
            bool _var = _this.is_end;
            lua.SetTop(0);
            lua.PushBoolean(_var);
            return 1;
        }
        
        static int result(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("result() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaStroke;
            lua.Pop(1);
            
            // The integer result is read before clearing and pushed back as the only return value,
            // so return 1 matches one pushed value.
            int _var = _this.result;
            lua.SetTop(0);
            lua.PushInteger(_var);
            return 1;
        }
    }
}
