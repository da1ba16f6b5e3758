/*
 * Exposes an AdventureLuaSound instance to Lua as the library "Adventure.Sound", letting scripts
 * load and unload ACB files by path and play or stop cues. LoadTo requires the library, and
 * OpenLib fills a table with the wrappers, makes it its own __index and gives it the registry's
 * default bind metatable. Each wrapper is called with method syntax: slot 1 is the receiver table
 * whose _this field holds the C# instance, and string arguments follow from slot 2. No wrapper
 * returns a value to Lua.
 */
namespace UniLuaGlue.Adventure
{
    using global::System.Reflection;
    using global::System.Diagnostics.CodeAnalysis;
    using UniLua;
    using UniLuaBinder;
    using UniLuaHelper;
    
    public class Sound : BindInterface
    {
        /// <summary>
        /// Module key passed to L_RequireF, also the name Lua code requires.
        /// </summary>
        private const string kLibName = "Adventure.Sound";
        
        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            Utility.RegisterLib(lua, kLibName);
        }
        
        public static int OpenLib(ILuaState lua)
        {
            // The stack is emptied so the library table built below sits on top.
            lua.SetTop(0);
            var reg = new NameFuncPair[] {
                new NameFuncPair("LoadACB", LoadACB),
                new NameFuncPair("LoadVoiceACB", LoadVoiceACB),
                new NameFuncPair("UnloadACB", UnloadACB),
                new NameFuncPair("PlayBGM", PlayBGM),
                new NameFuncPair("StopBGM", StopBGM),
                new NameFuncPair("PlaySE", PlaySE),
                new NameFuncPair("PlayVoice", PlayVoice),
            };
            lua.L_NewLib(reg);
            
            // SetMetaTable(-2) pops the registry metatable and attaches it to the library table.
            lua.GetField(LuaIndexes.Registry, "BindClassDefaultMetaTable");
            lua.SetMetaTable(-2);
            // Storing a copy of the table as its own __index lets objects whose metatable is this
            // table reach the wrappers; the copy is popped again.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            
            Utility.SetBindTable(lua, "AdventureLuaSound");
            
            return 1;
        }
        
        static int LoadACB(ILuaState lua)
        {
            // A call that does not pass a receiver table raises a Lua error through L_Error.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadACB() is not static.");
            }
            // After the cast the _this value is popped, so the path argument stays at index 2.
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            // The path is read before SetTop(0) discards the arguments; the load returns nothing
            // to Lua.
            string a_Path = lua.ToString(2);
            lua.SetTop(0);
            _this.LoadACB( a_Path);
            return 0;
        }
        
        static int LoadVoiceACB(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadVoiceACB() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            string a_Path = lua.ToString(2);
            lua.SetTop(0);
            _this.LoadVoiceACB( a_Path);
            return 0;
        }
        
        static int UnloadACB(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("UnloadACB() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            // Takes a single path string at index 2, the same shape as the two load calls.
            string a_Path = lua.ToString(2);
            lua.SetTop(0);
            _this.UnloadACB( a_Path);
            return 0;
        }
        
        static int PlayBGM(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlayBGM() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            // Cue name comes from index 2 and block from index 3; PlaySE and PlayVoice read their
            // arguments in the same order.
            string a_Cue = lua.ToString(2);
            string a_Block = lua.ToString(3);
            lua.SetTop(0);
            _this.PlayBGM( a_Cue, a_Block);
            return 0;
        }
        
        static int StopBGM(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("StopBGM() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            // StopBGM takes no arguments, so the stack can be cleared straight away.
            lua.SetTop(0);
            _this.StopBGM();
            return 0;
        }
        
        static int PlaySE(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlaySE() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            string a_Cue = lua.ToString(2);
            string a_Block = lua.ToString(3);
            lua.SetTop(0);
            _this.PlaySE( a_Cue, a_Block);
            return 0;
        }
        
        static int PlayVoice(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlayVoice() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaSound;
            lua.Pop(1);
            
            string a_Cue = lua.ToString(2);
            string a_Block = lua.ToString(3);
            // All three play wrappers clear the stack and return 0, so Lua receives no result from
            // them.
            lua.SetTop(0);
            _this.PlayVoice( a_Cue, a_Block);
            return 0;
        }
    }
}
