/*
 * Exposes an AdventureLuaMessageWindow instance to Lua as the library "Adventure.MessageWindow",
 * built the same way as the other adventure bindings. LoadTo requires the library; OpenLib
 * registers the wrapper functions in a table that is its own __index and sets the registry's
 * default bind metatable on it. Every wrapper takes the receiver table as argument 1, pulls the C#
 * instance from its _this field, reads typed arguments from index 2 onward, clears the stack and
 * calls the instance. Optional trailing arguments get fixed defaults when absent, and Open, Close,
 * Play, GetChoice and the two flags push one value back to Lua.
 */
namespace UniLuaGlue.Adventure
{
    using global::System.Reflection;
    using global::System.Diagnostics.CodeAnalysis;
    using UniLua;
    using UniLuaBinder;
    using UniLuaHelper;
    
    public class MessageWindow : BindInterface
    {
        /// <summary>
        /// Module key for L_RequireF and for Lua-side require.
        /// </summary>
        private const string kLibName = "Adventure.MessageWindow";
        
        public void LoadTo(ILuaState lua)
        {
            // The false argument keeps the library from also being stored as a global.
            lua.L_RequireF(kLibName, OpenLib, false);
            Utility.RegisterLib(lua, kLibName);
        }
        
        public static int OpenLib(ILuaState lua)
        {
            // Starting from an empty stack makes -1 and -2 below point at the library table and
            // what is pushed over it.
            lua.SetTop(0);
            var reg = new NameFuncPair[] {
                new NameFuncPair("LoadMessage", LoadMessage),
                new NameFuncPair("Open", Open),
                new NameFuncPair("Close", Close),
                new NameFuncPair("Play", Play),
                new NameFuncPair("Reset", Reset),
                new NameFuncPair("HideMessage", HideMessage),
                new NameFuncPair("PlayAnnouncement", PlayAnnouncement),
                new NameFuncPair("SetAnnouncementParam", SetAnnouncementParam),
                new NameFuncPair("SetAnnouncement", SetAnnouncement),
                new NameFuncPair("SetMessage", SetMessage),
                new NameFuncPair("SetChoice", SetChoice),
                new NameFuncPair("SetFontSize", SetFontSize),
                new NameFuncPair("ResetFontSize", ResetFontSize),
                new NameFuncPair("ShakeWindow", ShakeWindow),
                new NameFuncPair("GetChoice", GetChoice),
                new NameFuncPair("is_message_load", is_message_load),
                new NameFuncPair("is_end", is_end),
            };
            lua.L_NewLib(reg);
            
            // The registry metatable is popped by SetMetaTable(-2) and attached to the library
            // table.
            lua.GetField(LuaIndexes.Registry, "BindClassDefaultMetaTable");
            lua.SetMetaTable(-2);
            // A copy of the library table becomes its own __index field; the copy is popped,
            // leaving the original as the returned value.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            
            Utility.SetBindTable(lua, "AdventureLuaMessageWindow");
            
            return 1;
        }
        
        static int LoadMessage(ILuaState lua)
        {
            // Slot 1 must be the receiver table; otherwise L_Error raises a Lua error and the
            // method is not called.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadMessage() is not static.");
            }
            // Popping the _this value after the cast keeps the caller's arguments at indexes 2 and
            // up.
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Both file names are read before SetTop(0), which would otherwise discard them.
            string a_MessageFile = lua.ToString(2);
            string a_ChoiceFile = lua.ToString(3);
            lua.SetTop(0);
            _this.LoadMessage( a_MessageFile, a_ChoiceFile);
            return 0;
        }
        
        static int Open(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Open() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Open takes no arguments, so the stack is cleared before the call; its boolean is
            // then pushed as the one result.
            lua.SetTop(0);
            bool _var = _this.Open();
            lua.PushBoolean(_var);
            return 1;
        }
        
        static int Close(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Close() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            lua.SetTop(0);
            bool _var = _this.Close();
            lua.PushBoolean(_var);
            return 1;
        }
        
        static int Play(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Play() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            lua.SetTop(0);
            bool _var = _this.Play();
            lua.PushBoolean(_var);
            return 1;
        }
        
        static int Reset(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Reset() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.Reset();
            return 0;
        }
        
        static int HideMessage(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("HideMessage() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.HideMessage();
            return 0;
        }
        
        static int PlayAnnouncement(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlayAnnouncement() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Arguments 2 and 3 are required in position; arguments 4 and 5 fall back to empty
            // strings only when absent, IsNone being true past the top of the stack.
            float a_Spacing = (float)lua.ToNumber(2);
            string a_Text = lua.ToString(3);
            // An explicit nil is not "none", so it is passed to ToString instead of getting the
            // empty-string default.
            string a_Suffix = lua.IsNone(4) ? string.Empty : lua.ToString(4);
            string a_Speaker = lua.IsNone(5) ? string.Empty : lua.ToString(5);
            lua.SetTop(0);
            _this.PlayAnnouncement( a_Spacing, a_Text, a_Suffix, a_Speaker);
            return 0;
        }
        
        static int SetAnnouncementParam(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetAnnouncementParam() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Five positional values: four numbers narrowed from double to float, then an integer
            // step at index 6; as in standard Lua, a missing or non-numeric one becomes 0.
            float a_Time = (float)lua.ToNumber(2);
            float a_Wait = (float)lua.ToNumber(3);
            float a_OffsetY = (float)lua.ToNumber(4);
            float a_FadeTime = (float)lua.ToNumber(5);
            int a_Step = lua.ToInteger(6);
            lua.SetTop(0);
            _this.SetAnnouncementParam( a_Time, a_Wait, a_OffsetY, a_FadeTime, a_Step);
            return 0;
        }
        
        static int SetAnnouncement(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetAnnouncement() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.SetAnnouncement();
            return 0;
        }
        
        static int SetMessage(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetMessage() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Page, message and voice ids are required integers at indexes 2 to 4.
            int a_Page = lua.ToInteger(2);
            int a_MessageID = lua.ToInteger(3);
            int a_VoiceID = lua.ToInteger(4);
            // When argument 5 is absent the voice plays (true); an explicit nil instead converts
            // to false through ToBoolean.
            bool a_VoicePlay = lua.IsNone(5) ? true : lua.ToBoolean(5);
            bool a_CharaLogoSet = lua.IsNone(6) ? false : lua.ToBoolean(6);
            // Window alpha defaults to 0.5 when absent; for example SetMessage(1, 10, 20) on the
            // receiver passes true, false and 0.5 for the last three parameters.
            float a_MessageWindowAlpha = lua.IsNone(7) ? 0.5f : (float)lua.ToNumber(7);
            lua.SetTop(0);
            _this.SetMessage( a_Page, a_MessageID, a_VoiceID, a_VoicePlay, a_CharaLogoSet, a_MessageWindowAlpha);
            return 0;
        }
        
        static int SetChoice(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetChoice() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            int a_ChoiceIndex = lua.ToInteger(2);
            int a_VoiceID = lua.ToInteger(3);
            // Help type and help index default to 0 when arguments 4 and 5 are absent.
            int a_HelpType = lua.IsNone(4) ? 0 : lua.ToInteger(4);
            int a_HelpIndex = lua.IsNone(5) ? 0 : lua.ToInteger(5);
            lua.SetTop(0);
            _this.SetChoice( a_ChoiceIndex, a_VoiceID, a_HelpType, a_HelpIndex);
            return 0;
        }
        
        static int SetFontSize(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetFontSize() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Argument 2 is read as an integer font size.
            int a_Size = lua.ToInteger(2);
            lua.SetTop(0);
            _this.SetFontSize( a_Size);
            return 0;
        }
        
        static int ResetFontSize(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetFontSize() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            lua.SetTop(0);
            _this.ResetFontSize();
            return 0;
        }
        
        static int ShakeWindow(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ShakeWindow() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Argument 2 is read as an integer shake type.
            int a_Type = lua.ToInteger(2);
            lua.SetTop(0);
            _this.ShakeWindow( a_Type);
            return 0;
        }
        
        static int GetChoice(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetChoice() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // No arguments are needed, so the stack is cleared before the call and the returned
            // int is pushed as the single result.
            lua.SetTop(0);
            int _var = _this.GetChoice();
            lua.PushInteger(_var);
            return 1;
        }
        
        static int is_message_load(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("is_message_load() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // The property is read before clearing the stack, then pushed as the one boolean
            // result.
            bool _var = _this.is_message_load;
            lua.SetTop(0);
            lua.PushBoolean(_var);
            return 1;
        }
        
        static int is_end(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("is_end() is not static.");
            }
            lua.GetField(1, "_this");
            var _this = lua.ToObject(-1) as AdventureLuaMessageWindow;
            lua.Pop(1);
            
            // Reads the end flag and returns it to Lua as a single boolean.
            bool _var = _this.is_end;
            lua.SetTop(0);
            lua.PushBoolean(_var);
            return 1;
        }
    }
}
