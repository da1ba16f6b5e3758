/*
 * Gives Lua scripts the transform of an AdventureLuaCamera3D through the module
 * "Adventure.Camera3D". OpenLib builds a self-indexing table of three accessors: position,
 * rotation and scale. Each accessor reads its property when called with only the object table.
 * Given a second argument, it assigns the property and returns the object table for chaining.
 */
using System;
using System.Reflection;
using UnityEngine;
using UniLua;
using UniLuaHelper;
using UniLuaBinder;

namespace UniLuaGlue.Adventure
{
/// <summary>
/// Every bound function is static; LoadTo is the only instance member.
/// </summary>
public class Camera3D : BindInterface
{


    const string kLibName = "Adventure.Camera3D";

    public Camera3D() {}

    public void LoadTo(UniLua.ILuaState lua)
    {
        lua.L_RequireF(kLibName,        OpenLib, false);
        UniLuaHelper.Utility.RegisterLib(lua, kLibName);
    }

    public static int OpenLib(UniLua.ILuaState lua)
    {
        lua.SetTop(0);
        NameFuncPair[] array = new NameFuncPair[]{
            new NameFuncPair("position",         position),
            new NameFuncPair("rotation",         rotation),
            new NameFuncPair("scale",        scale),
        };

        lua.L_NewLib(array);
        lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable");
        lua.SetMetaTable(-2);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // The Lua-side class name given here matches the C# type that every accessor casts _this
        // to.
        UniLuaHelper.Utility.SetBindTable(lua, "AdventureLuaCamera3D");

        return 1;
    }

    private static int position(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCamera3D obj=lua.ToObject(-1) as AdventureLuaCamera3D;
            lua.Pop(1);
            Vector3 value;
            // With only the object table left after _this is popped, the top is 1 and the current
            // value is returned. cam:position(v) makes the top 2 and assigns instead.
            if (lua.GetTop() < 2)
            {
                value=obj.position;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, value);
                return 1;
            }
            else
            {
                Vector3 value2=UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
                obj.position=value2;
                // Leaves the object table as the sole result, so cam:position(v) evaluates to cam
                // and can be chained.
                lua.SetTop(1);
                return 1;
            }
        }
        else
        {
            return lua.L_Error("position() is not static.");
        }
    }

    private static int rotation(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCamera3D obj=lua.ToObject(-1) as AdventureLuaCamera3D;
            lua.Pop(1);
            Quaternion value;
            // Quaternion counterpart of position, using the same argument-count switch.
            if (lua.GetTop() < 2)
            {
                value=obj.rotation;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Quaternion.Push(lua, value);
                return 1;
            }
            else
            {
                Quaternion value2=UniLuaHelper.UnityClasses.Convert.Quaternion.Get(lua, 2);
                obj.rotation=value2;
                lua.SetTop(1);
                return 1;
            }
        }
        else
        {
            return lua.L_Error("rotation() is not static.");
        }
    }

    private static int scale(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCamera3D obj=lua.ToObject(-1) as AdventureLuaCamera3D;
            lua.Pop(1);
            Vector3 value;
            // Same switch for scale. Passing an explicit nil still takes the setter branch,
            // because it raises the top to 2.
            if (lua.GetTop() < 2)
            {
                value=obj.scale;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, value);
                return 1;
            }
            else
            {
                Vector3 value2=UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
                obj.scale=value2;
                // Returns the object table, as the other setters do.
                lua.SetTop(1);
                return 1;
            }
        }
        else
        {
            return lua.L_Error("scale() is not static.");
        }
    }

}

}
