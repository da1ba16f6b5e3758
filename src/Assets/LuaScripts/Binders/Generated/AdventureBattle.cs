/*
 * Binds an AdventureBattleSystem to Lua as the library "AdventureBattle.System". It follows the
 * same open-and-wrap sequence as the other generated binders: each wrapper takes the instance
 * table as argument 1, reads its "_this" field, reads a string or boolean argument, then calls the
 * C# member. One entry, LuaMathRandom, is registered straight from the C# class rather than
 * through a wrapper here.
 */
using System.Reflection;
using AdventureBattle.Lua;
using UniLua;
using UniLuaBinder;

namespace UniLuaGlue.AdventureBattle
{
    /// <summary>
    /// Lua binding for the battle system class; the type is written with global:: because, inside
    /// namespace UniLuaGlue.AdventureBattle, a bare AdventureBattle would resolve to that
    /// namespace.
    /// </summary>
    public class System : UniLuaBinder.BindInterface
    {
        const string kLibName = "AdventureBattle.System";

        public System()
        {

        }


        public void LoadTo(UniLua.ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(UniLua.ILuaState lua)
        {
            lua.SetTop(0);

            var array = new UniLua.NameFuncPair[]{
        new UniLua.NameFuncPair("LuaMathRandom", global::AdventureBattle.Lua.AdventureBattleSystem.LuaMathRandom ),
        new UniLua.NameFuncPair("LoadEffect", LoadEffect ),
        new UniLua.NameFuncPair("LoadCameraAnimation", LoadCameraAnimation ),
        new UniLua.NameFuncPair("SpawnEffect", SpawnEffect ),
        new UniLua.NameFuncPair("PlaySE", PlaySE ),
        new UniLua.NameFuncPair("PlayCameraAnimation", PlayCameraAnimation ),
        new UniLua.NameFuncPair("SetBackgroundActive", SetBackgroundActive ),
        new UniLua.NameFuncPair("skip", skip ),
        };

            lua.L_NewLib(array);


            lua.GetField(-1001000, "BindClassDefaultMetaTable");

            lua.SetMetaTable(-2);

            lua.PushValue(-1);
            lua.SetField(-2, "__index");

            // The bind name here is the full C# type name, not the short "AdventureLua" style used
            // in Adventure.cs.
            UniLuaHelper.Utility.SetBindTable(lua, "AdventureBattle.Lua.AdventureBattleSystem");

            return 1;
        }


        static int LoadEffect(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadEffect() is not static.");
            }

            lua.GetField(1, "_this");
            // As in every wrapper, "_this" must hold an AdventureBattleSystem, otherwise the cast
            // gives null.
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            self__.LoadEffect(p2);
            return 0;

        }
        static int LoadCameraAnimation(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("LoadCameraAnimation() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            self__.LoadCameraAnimation(p2);
            return 0;

        }
        static int SpawnEffect(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SpawnEffect() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            // SpawnEffect gives back an object that is pushed under the "Battle.Lua.Effect" bind
            // name, so scripts can use the effect methods bound elsewhere.
            var result = self__.SpawnEffect(p2);


            UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.Effect", result);

            return 1;
        }
        static int PlaySE(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlaySE() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            self__.PlaySE(p2);
            return 0;

        }
        static int PlayCameraAnimation(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlayCameraAnimation() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            self__.PlayCameraAnimation(p2);
            return 0;

        }
        static int SetBackgroundActive(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetBackgroundActive() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);

            // Lua truth rules apply: only nil and false give false, so obj:SetBackgroundActive(0)
            // passes true and a missing argument passes false.
            var p2 = lua.ToBoolean(2);

            lua.SetTop(0);

            self__.SetBackgroundActive(p2);
            return 0;

        }
        /// <summary>
        /// Read-only accessor for the skip member. Any arguments after the instance are ignored and
        /// never used to set the value.
        /// </summary>
        static int skip(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("skip() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::AdventureBattle.Lua.AdventureBattleSystem;
            lua.Pop(1);


            // Reads the value before clearing the stack; this differs from the method wrappers in
            // order only, and both orders work because the stack holds no arguments that are
            // needed.
            var result = self__.skip;

            lua.SetTop(0);


            lua.PushBoolean(result);

            return 1;
        }

    }
}
