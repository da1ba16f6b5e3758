/*
 * Binds three battle-side C# classes to Lua: AnimationObject, Character and CriSource. Each class
 * gets its own library table, built the same way as in the other generated binders, and each
 * wrapper finds its C# object through the "_this" field of the table passed as argument 1.
 * Character mixes plain methods with accessors that read a value when called with only the
 * instance and assign it when given a second argument. Character.PlayVoice returns a CriSource
 * instance, so a script can then poll that sound through the CriSource binding further down.
 */
using System;
using System.Reflection;
using Battle.Lua;
using UniLua;
using UniLuaBinder;

namespace UniLuaGlue.Battle
{
    /// <summary>
    /// Lua binding for Battle.Lua.AnimationObject, with two actions and one read-only flag.
    /// </summary>
    public class AnimationObject : UniLuaBinder.BindInterface
    {
        const string kLibName = "Battle.AnimationObject";

        public AnimationObject()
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
        new UniLua.NameFuncPair("Stop", Stop ),
        new UniLua.NameFuncPair("Destroy", Destroy ),
        new UniLua.NameFuncPair("is_animation_running", is_animation_running ),
        };

            lua.L_NewLib(array);


            lua.GetField(-1001000, "BindClassDefaultMetaTable");

            lua.SetMetaTable(-2);

            lua.PushValue(-1);
            lua.SetField(-2, "__index");

            // The bind name must match the one used when instances of this class are pushed to
            // Lua, so they pick up this table's callbacks.
            UniLuaHelper.Utility.SetBindTable(lua, "Battle.Lua.AnimationObject");

            return 1;
        }


        static int Stop(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Stop() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.AnimationObject;
            lua.Pop(1);

            lua.SetTop(0);

            self__.Stop();
            return 0;

        }
        static int Destroy(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Destroy() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.AnimationObject;
            lua.Pop(1);

            lua.SetTop(0);

            self__.Destroy();
            return 0;

        }
        /// <summary>
        /// Read-only: with or without extra arguments, it only pushes the current boolean.
        /// </summary>
        static int is_animation_running(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("is_animation_running() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.AnimationObject;
            lua.Pop(1);


            var result = self__.is_animation_running;

            lua.SetTop(0);


            lua.PushBoolean(result);

            return 1;
        }

    }
}
namespace UniLuaGlue.Battle
{
    /// <summary>
    /// Lua binding for Battle.Lua.Character. The position, rotation, scale, visible and alpha
    /// entries are two-way accessors; character_id, party_index and extra_model can only read.
    /// </summary>
    public class Character : UniLuaBinder.BindInterface
    {
        const string kLibName = "Battle.Character";

        public Character()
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
        new UniLua.NameFuncPair("PlayAnimation", PlayAnimation ),
        new UniLua.NameFuncPair("IsLastPlayAnimationPlaying", IsLastPlayAnimationPlaying ),
        new UniLua.NameFuncPair("PlayVoice", PlayVoice ),
        new UniLua.NameFuncPair("position", position ),
        new UniLua.NameFuncPair("rotation", rotation ),
        new UniLua.NameFuncPair("scale", scale ),
        new UniLua.NameFuncPair("visible", visible ),
        new UniLua.NameFuncPair("alpha", alpha ),
        new UniLua.NameFuncPair("character_id", character_id ),
        new UniLua.NameFuncPair("party_index", party_index ),
        new UniLua.NameFuncPair("extra_model", extra_model ),
        };

            lua.L_NewLib(array);


            lua.GetField(-1001000, "BindClassDefaultMetaTable");

            lua.SetMetaTable(-2);

            lua.PushValue(-1);
            lua.SetField(-2, "__index");

            UniLuaHelper.Utility.SetBindTable(lua, "Battle.Lua.Character");

            return 1;
        }


        static int PlayAnimation(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlayAnimation() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            // Wrapper returns 0, so a call to obj:PlayAnimation(name) gives no value in Lua;
            // obj:IsLastPlayAnimationPlaying() can be polled afterwards.
            self__.PlayAnimation(p2);
            return 0;

        }
        static int IsLastPlayAnimationPlaying(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("IsLastPlayAnimationPlaying() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.IsLastPlayAnimationPlaying();


            lua.PushBoolean(result);

            return 1;
        }
        static int PlayVoice(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("PlayVoice() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            var p2 = lua.ToString(2);

            lua.SetTop(0);

            // The voice result is pushed under "Battle.Lua.CriSource", which is the bind name the
            // CriSource class below registers, so IsPlaying can be called on it.
            var result = self__.PlayVoice(p2);


            UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.CriSource", result);

            return 1;
        }
        /// <summary>
        /// Getter and setter in one: c:position() returns a Vector3, and c:position(v) assigns v
        /// and returns c.
        /// </summary>
        static int position(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("position() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            // The count is taken after "_this" has been popped, so it counts only the instance and
            // the caller's arguments. With only the instance, top is 1 and the getter runs;
            // passing any value, even nil, makes top 2 and takes the setter path.
            if (lua.GetTop() < 2)
            {

                var result = self__.position;

                lua.SetTop(0);

                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, result);
                return 1;

            }
            // Vector3 conversion from argument 2; rotation and scale use the same pattern with a
            // Quaternion and a Vector3.
            var p2 = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);

            self__.position = p2;

            // Cuts the stack back to the instance table and returns it, so setters can be chained,
            // as in c:position(v):alpha(0.5).
            lua.SetTop(1);
            return 1;

        }
        static int rotation(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("rotation() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            if (lua.GetTop() < 2)
            {

                var result = self__.rotation;

                lua.SetTop(0);

                UniLuaHelper.UnityClasses.Convert.Quaternion.Push(lua, result);
                return 1;

            }
            var p2 = UniLuaHelper.UnityClasses.Convert.Quaternion.Get(lua, 2);

            self__.rotation = p2;

            lua.SetTop(1);
            return 1;

        }
        static int scale(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("scale() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            if (lua.GetTop() < 2)
            {

                var result = self__.scale;

                lua.SetTop(0);

                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, result);
                return 1;

            }
            var p2 = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);

            self__.scale = p2;

            lua.SetTop(1);
            return 1;

        }
        static int visible(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("visible() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            if (lua.GetTop() < 2)
            {

                var result = self__.visible;

                lua.SetTop(0);


                lua.PushBoolean(result);

                return 1;

            }
            // Same truth rule as elsewhere: passing 0 sets visible to true, and only nil or false
            // hide the character.
            var p2 = lua.ToBoolean(2);

            self__.visible = p2;

            lua.SetTop(1);
            return 1;

        }
        /// <summary>
        /// Getter and setter for a float; values cross as Lua numbers.
        /// </summary>
        static int alpha(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("alpha() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);

            if (lua.GetTop() < 2)
            {

                var result = self__.alpha;

                lua.SetTop(0);

                // The value is cast to float before it is pushed, so Lua receives the
                // single-precision value.
                lua.PushNumber((float)result);
                return 1;

            }
            // Incoming numbers are narrowed to float. For example, 0.1 passed from Lua is stored
            // as the nearest float, about 0.100000001, not the exact double.
            var p2 = (float)lua.ToNumber(2);

            self__.alpha = p2;

            lua.SetTop(1);
            return 1;

        }
        /// <summary>
        /// Read-only: extra arguments are ignored, so c:character_id(5) still just returns the
        /// current id.
        /// </summary>
        static int character_id(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("character_id() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);


            var result = self__.character_id;

            lua.SetTop(0);


            // Explicit int conversion before pushing, whereas party_index is pushed without a
            // cast.
            lua.PushInteger((int)result);

            return 1;
        }
        static int party_index(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("party_index() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);


            var result = self__.party_index;

            lua.SetTop(0);


            lua.PushInteger(result);

            return 1;
        }
        /// <summary>
        /// Read-only accessor that pushes the extra model under the "Battle.Lua.Model" bind name.
        /// </summary>
        static int extra_model(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("extra_model() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.Character;
            lua.Pop(1);


            var result = self__.extra_model;

            lua.SetTop(0);


            UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.Model", result);

            return 1;
        }

    }
}
namespace UniLuaGlue.Battle
{
    /// <summary>
    /// Lua binding for Battle.Lua.CriSource, which exposes only IsPlaying. Scripts normally reach
    /// these objects through the value returned by Character:PlayVoice.
    /// </summary>
    public class CriSource : UniLuaBinder.BindInterface
    {
        const string kLibName = "Battle.CriSource";

        public CriSource()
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
        new UniLua.NameFuncPair("IsPlaying", IsPlaying ),
        };

            lua.L_NewLib(array);


            lua.GetField(-1001000, "BindClassDefaultMetaTable");

            lua.SetMetaTable(-2);

            lua.PushValue(-1);
            lua.SetField(-2, "__index");

            UniLuaHelper.Utility.SetBindTable(lua, "Battle.Lua.CriSource");

            return 1;
        }


        /// <summary>
        /// Boolean query with no arguments beyond the instance, for example polled with
        /// v:IsPlaying() until it returns false.
        /// </summary>
        static int IsPlaying(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("IsPlaying() is not static.");
            }

            lua.GetField(1, "_this");
            var self__ = lua.ToObject(-1) as global::Battle.Lua.CriSource;
            lua.Pop(1);

            lua.SetTop(0);

            var result = self__.IsPlaying();


            lua.PushBoolean(result);

            return 1;
        }

    }
}
