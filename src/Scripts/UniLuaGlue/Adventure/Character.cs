/*
 * Binds AdventureLuaCharacter to Lua as the module "Adventure.Character". OpenLib builds a table
 * of static C functions that serves as its own __index. Each function takes the C# character from
 * the _this field of the table passed as argument 1. Commands for animation, face and head or eye
 * look-at targets read their arguments, clear the stack and return nothing, and each look command
 * accepts a trailing force flag that defaults to false. position, rotation, scale and visible are
 * combined getter/setters, and chara_controller is read-only.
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
/// Stateless; the instance each call works on always comes from the Lua arguments, never from this
/// object.
/// </summary>
public class Character : BindInterface
{


    const string kLibName = "Adventure.Character";

    public Character() {}

    public void LoadTo(UniLua.ILuaState lua)
    {
        // With false, L_RequireF stores the module as loaded without also creating a global of
        // that name.
        lua.L_RequireF(kLibName,        OpenLib, false);
        UniLuaHelper.Utility.RegisterLib(lua, kLibName);
    }

    public static int OpenLib(UniLua.ILuaState lua)
    {
        // Discards the module name argument so only the values pushed here stay on the stack.
        lua.SetTop(0);
        // Lua-side names are kept exactly as spelled here, including the lower-case accessors and
        // chara_controller.
        NameFuncPair[] array = new NameFuncPair[]{
            new NameFuncPair("PlayAnimation",         PlayAnimation),
            new NameFuncPair("ChangeFace",         ChangeFace),
            new NameFuncPair("LookHeadCamera",         LookHeadCamera),
            new NameFuncPair("LookEyeCamera",         LookEyeCamera),
            new NameFuncPair("LookHeadPosition",         LookHeadPosition),
            new NameFuncPair("LookEyePosition",         LookEyePosition),
            new NameFuncPair("LookHeadCharacter",         LookHeadCharacter),
            new NameFuncPair("LookEyeCharacter",         LookEyeCharacter),
            new NameFuncPair("NoLookHead",         NoLookHead),
            new NameFuncPair("NoLookEye",         NoLookEye),
            new NameFuncPair("position",         position),
            new NameFuncPair("rotation",         rotation),
            new NameFuncPair("scale",         scale),
            new NameFuncPair("chara_controller",         chara_controller),
            new NameFuncPair("visible",        visible),
        };

        lua.L_NewLib(array);
        lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable");
        lua.SetMetaTable(-2);
        // Duplicates the module table and sets it as its own __index, so methods resolve on any
        // table using this module as its metatable.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // Called with the finished module table on top, under the Lua-side class name
        // AdventureLuaCharacter.
        UniLuaHelper.Utility.SetBindTable(lua, "AdventureLuaCharacter");

        return 1;
    }

    /// <summary>
    /// Every command here follows the same steps. It checks that argument 1 is a table, fetches and
    /// casts _this, and pops it so later arguments are read from index 2. Then it reads the rest,
    /// clears the stack, calls the character and returns 0.
    /// </summary>
    private static int PlayAnimation(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // ToString gives the text of a string argument, converts a number to its string form,
            // and gives null for other types such as nil.
            string animationName=lua.ToString(2);
            lua.SetTop(0);
            obj.PlayAnimation(animationName);
            return 0;
        }
        else
        {
            return lua.L_Error("PlayAnimation() is not static.");
        }
    }

    private static int ChangeFace(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // The face type is passed through as a raw string, with no check here of which values
            // are accepted.
            string type=lua.ToString(2);
            lua.SetTop(0);
            obj.ChangeFace(type);
            return 0;
        }
        else
        {
            return lua.L_Error("ChangeFace() is not static.");
        }
    }

    private static int LookHeadCamera(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // Argument 2 is a bound camera object, resolved to its C# instance by GetInstance and
            // narrowed with an as cast.
            AdventureLuaCamera3D camera=UniLuaHelper.Utility.GetInstance(lua, 2) as AdventureLuaCamera3D;
            // IsNone is true only when no third argument was passed. An explicit nil is not none,
            // but ToBoolean(nil) is also false, so both give isForce false. c:LookHeadCamera(cam,
            // 1) gives true.
            bool isForce=((lua.IsNone(3)) ? (false) : (lua.ToBoolean(3)));
            lua.SetTop(0);
            obj.LookHeadCamera(camera, isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("LookHeadCamera() is not static.");
        }
    }

    private static int LookEyeCamera(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // Same argument layout as LookHeadCamera: camera at 2 and optional force flag at 3.
            AdventureLuaCamera3D camera=UniLuaHelper.Utility.GetInstance(lua, 2) as AdventureLuaCamera3D;
            bool isForce=((lua.IsNone(3)) ? (false) : (lua.ToBoolean(3)));
            lua.SetTop(0);
            obj.LookEyeCamera(camera, isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("LookEyeCamera() is not static.");
        }
    }

    private static int LookHeadPosition(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // The target position comes from argument 2 through the Vector3 converter; the force
            // flag stays optional at index 3.
            Vector3 position=UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            bool isForce=((lua.IsNone(3)) ? (false) : (lua.ToBoolean(3)));
            lua.SetTop(0);
            obj.LookHeadPosition(position, isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("LookHeadPosition() is not static.");
        }
    }

    private static int LookEyePosition(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            Vector3 position=UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            bool isForce=((lua.IsNone(3)) ? (false) : (lua.ToBoolean(3)));
            lua.SetTop(0);
            obj.LookEyePosition(position, isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("LookEyePosition() is not static.");
        }
    }

    private static int LookHeadCharacter(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // The target is another bound character, as in a:LookHeadCharacter(b), resolved
            // through GetInstance and cast to the character type.
            AdventureLuaCharacter target=UniLuaHelper.Utility.GetInstance(lua, 2) as AdventureLuaCharacter;
            bool isForce=((lua.IsNone(3)) ? (false) : (lua.ToBoolean(3)));
            lua.SetTop(0);
            obj.LookHeadCharacter(target, isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("LookHeadCharacter() is not static.");
        }
    }

    private static int LookEyeCharacter(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // Same layout as LookHeadCharacter, forwarded to the eye variant.
            AdventureLuaCharacter target=UniLuaHelper.Utility.GetInstance(lua, 2) as AdventureLuaCharacter;
            bool isForce=((lua.IsNone(3)) ? (false) : (lua.ToBoolean(3)));
            lua.SetTop(0);
            obj.LookEyeCharacter(target, isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("LookEyeCharacter() is not static.");
        }
    }

    private static int NoLookHead(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // The NoLook functions take no target, so the optional force flag moves to index 2.
            // c:NoLookHead() passes false, and c:NoLookHead(true) passes true.
            bool isForce=((lua.IsNone(2)) ? (false) : (lua.ToBoolean(2)));
            lua.SetTop(0);
            obj.NoLookHead(isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("NoLookHead() is not static.");
        }
    }

    private static int NoLookEye(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            // Same index-2 force flag as NoLookHead.
            bool isForce=((lua.IsNone(2)) ? (false) : (lua.ToBoolean(2)));
            lua.SetTop(0);
            obj.NoLookEye(isForce);
            return 0;
        }
        else
        {
            return lua.L_Error("NoLookEye() is not static.");
        }
    }

    private static int position(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            Vector3 value;
            // The argument count picks the mode. The top is 1 for c:position() and returns the
            // value, and 2 for c:position(v) and assigns it.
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
                // Returns only the object table, so setters chain: c:position(v):visible(true).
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
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            Quaternion value;
            // Same getter/setter switch as position, using the Quaternion converter.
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
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            Vector3 value;
            // scale mirrors position with the Vector3 converter.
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
                lua.SetTop(1);
                return 1;
            }
        }
        else
        {
            return lua.L_Error("scale() is not static.");
        }
    }

    /// <summary>
    /// Read-only: any extra arguments are ignored, and the current controller is always returned.
    /// </summary>
    private static int chara_controller(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            CharaController value=obj.chara_controller;
            lua.SetTop(0);
            // Pushed through PushInstance with CharaController given as its bind class name.
            UniLuaHelper.Utility.PushInstance(lua, "CharaController", value);
            return 1;
        }
        else
        {
            return lua.L_Error("chara_controller() is not static.");
        }
    }

    private static int visible(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaCharacter obj=lua.ToObject(-1) as AdventureLuaCharacter;
            lua.Pop(1);
            bool value;
            // A bare c:visible() returns the current flag as a Lua boolean.
            if (lua.GetTop() < 2)
            {
                value=obj.visible;
                lua.SetTop(0);
                lua.PushBoolean(value);
                return 1;
            }
            else
            {
                // Lua truth rules apply: c:visible(nil) or c:visible(false) assigns false, and any
                // other value, 0 included, assigns true.
                bool value2=lua.ToBoolean(2);
                obj.visible=value2;
                lua.SetTop(1);
                return 1;
            }
        }
        else
        {
            // Reached when the first argument is not a table, as with Character.visible(); L_Error
            // raises a Lua error and does not return normally.
            return lua.L_Error("visible() is not static.");
        }
    }

}

}
