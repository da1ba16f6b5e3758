/*
 * Exposes one scripting object to Lua as a library table named "Adventure.System". Lua code calls
 * each entry with colon syntax, obj:LoadBg("name"), so argument 1 is a table whose "_this" field
 * holds the C# AdventureLuaSystem. Every wrapper follows the same steps: check for that table,
 * read "_this", read any further arguments, clear the stack, call the C# member, then push
 * nothing, a boolean, or an instance built under a bind name such as "AdventureLuaCamera3D". Those
 * bind names tie results to other bound classes, so a Lua script can move from the system object
 * to its window, camera, characters and backgrounds.
 */
using System;
using System.Reflection;
using UniLua;
using UniLuaBinder;

namespace UniLuaGlue.Adventure
{
    /// <summary>
    /// Binding for the Lua library "Adventure.System". The constructor holds no state; everything
    /// happens in the static callbacks that OpenLib registers.
    /// </summary>
    public class System : UniLuaBinder.BindInterface
    {
        /// <summary>
        /// Key under which L_RequireF caches the opened library and which RegisterLib receives, so
        /// both calls in LoadTo must use this same string.
        /// </summary>
        const string kLibName = "Adventure.System";

        public System()
        {

        }


        /// <summary>
        /// Opens the library through L_RequireF with the global flag false, so no global variable
        /// is created, then passes the same name to RegisterLib. The require step must come first
        /// so the library table exists before it is registered.
        /// </summary>
        public void LoadTo(UniLua.ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        /// <summary>
        /// Builds the library table and returns it as the single result, as a Lua open function
        /// must. Binders for the other classes repeat this sequence with their own name lists.
        /// </summary>
        public static int OpenLib(UniLua.ILuaState lua)
        {
            // Empties the stack so the table created next is the only value on it and the negative
            // indices below point where expected.
            lua.SetTop(0);

            var array = new UniLua.NameFuncPair[]{
        new UniLua.NameFuncPair("GetMessageWindow", GetMessageWindow ),
        new UniLua.NameFuncPair("GetCamera3D", GetCamera3D ),
        new UniLua.NameFuncPair("GetDirection", GetDirection ),
        new UniLua.NameFuncPair("GetSound", GetSound ),
        new UniLua.NameFuncPair("GetStroke", GetStroke ),
        new UniLua.NameFuncPair("LoadCharacter", LoadCharacter ),
        new UniLua.NameFuncPair("LoadCharacter2", LoadCharacter2 ),
        new UniLua.NameFuncPair("CharacterIsLoaded", CharacterIsLoaded ),
        new UniLua.NameFuncPair("GetLastLoadCharacter", GetLastLoadCharacter ),
        new UniLua.NameFuncPair("GetRegistCharacter", GetRegistCharacter ),
        new UniLua.NameFuncPair("LoadBg", LoadBg ),
        new UniLua.NameFuncPair("BgIsLoaded", BgIsLoaded ),
        new UniLua.NameFuncPair("GetLastLoadBg", GetLastLoadBg ),
        new UniLua.NameFuncPair("CreateBattle", CreateBattle ),
        new UniLua.NameFuncPair("CreateAnimationClip", CreateAnimationClip ),
        };

            // Creates a fresh table that holds every name-to-callback pair above. An entry left
            // out of the array cannot be reached from Lua.
            lua.L_NewLib(array);


            // Fetches the shared BindClassDefaultMetaTable and attaches it to the library table;
            // SetMetaTable pops it, which leaves the library table back on top.
            lua.GetField(-1001000, "BindClassDefaultMetaTable");

            lua.SetMetaTable(-2);

            // Copies the table and stores the copy in its own "__index" field. The table can then
            // serve as a metatable for instances, so a lookup such as obj:GetSound finds the
            // callback here.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");

            UniLuaHelper.Utility.SetBindTable(lua, "AdventureLuaSystem");

            // One return value: the library table still on top after the steps above.
            return 1;
        }


        /// <summary>
        /// Returns the message window as a Lua instance. Like every wrapper here, it assumes
        /// argument 1 is the instance table made for an AdventureLuaSystem.
        /// </summary>
        static int GetMessageWindow(UniLua.ILuaState lua)
        {
            // A dot-syntax call such as System.GetMessageWindow() has no table at index 1, so it
            // raises a Lua error instead of running without an object.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetMessageWindow() is not static.");
            }

            // The "_this" field must hold an AdventureLuaSystem; the as-cast gives null for any
            // other value.
            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            // Pops the fetched field so the stack again holds only the caller's arguments.
            lua.Pop(1);

            // Clears the stack before the C# call, so the only thing left on it is the value
            // pushed afterwards.
            lua.SetTop(0);

            var result = self__.GetMessageWindow();


            // Pushes the result under the bind name of the message window class, and the 1
            // returned hands that one value back to Lua.
            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaMessageWindow", result);

            return 1;
        }
        static int GetCamera3D(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetCamera3D() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.GetCamera3D();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaCamera3D", result);

            return 1;
        }
        static int GetDirection(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetDirection() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.GetDirection();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaDirection", result);

            return 1;
        }
        static int GetSound(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetSound() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.GetSound();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaSound", result);

            return 1;
        }
        static int GetStroke(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetStroke() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.GetStroke();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaStroke", result);

            return 1;
        }
        /// <summary>
        /// Expects obj:LoadCharacter(name, position, rotation, third Vector3). Arguments 2 to 5 are
        /// read before SetTop(0), because clearing the stack first would discard them.
        /// </summary>
        static int LoadCharacter(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadCharacter() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            var p3 = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 3);

            var p4 = UniLuaHelper.UnityClasses.Convert.Quaternion.Get(lua, 4);

            var p5 = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 5);

            // Everything the C# call needs is already held in locals, so the stack can be emptied;
            // the wrapper then returns 0 values.
            lua.SetTop(0);

            self__.LoadCharacter(p2, p3, p4, p5);
            return 0;

        }
        static int LoadCharacter2(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadCharacter2() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            var p3 = lua.ToString(3);

            lua.SetTop(0);

            self__.LoadCharacter2(p2, p3);
            return 0;

        }
        static int CharacterIsLoaded(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("CharacterIsLoaded() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.CharacterIsLoaded();


            lua.PushBoolean(result);

            return 1;
        }
        static int GetLastLoadCharacter(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetLastLoadCharacter() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.GetLastLoadCharacter();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaCharacter", result);

            return 1;
        }
        static int GetRegistCharacter(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetRegistCharacter() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            // A non-numeric or missing argument 2 converts to 0 under Lua's integer conversion, so
            // obj:GetRegistCharacter() looks up index 0.
            var p2 = lua.ToInteger(2);

            lua.SetTop(0);

            var result = self__.GetRegistCharacter(p2);


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaCharacter", result);

            return 1;
        }
        static int LoadBg(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadBg() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            // Clears the stack once the name has been read; LoadBg gives no result, so this
            // wrapper returns nothing to Lua.
            lua.SetTop(0);

            self__.LoadBg(p2);
            return 0;

        }
        static int BgIsLoaded(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("BgIsLoaded() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.BgIsLoaded();


            lua.PushBoolean(result);

            return 1;
        }
        static int GetLastLoadBg(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetLastLoadBg() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.GetLastLoadBg();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaBg", result);

            return 1;
        }
        static int CreateBattle(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("CreateBattle() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.CreateBattle();


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaBattle", result);

            return 1;
        }
        /// <summary>
        /// Takes one string argument and returns the created clip under the
        /// "AdventureLuaAnimationClip" bind name, in the same shape as the getters above.
        /// </summary>
        static int CreateAnimationClip(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("CreateAnimationClip() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as AdventureLuaSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            var result = self__.CreateAnimationClip(p2);


            UniLuaHelper.Utility.PushInstance(lua, "AdventureLuaAnimationClip", result);

            return 1;
        }

    }
}
