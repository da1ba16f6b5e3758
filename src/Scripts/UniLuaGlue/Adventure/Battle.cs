/*
 * Exposes an AdventureLuaBattle object to Lua scripts as the module "Adventure.Battle". LoadTo
 * loads the module through OpenLib. OpenLib builds one table of C functions that is also its own
 * __index, so a Lua object whose metatable is this table finds the methods by name. Every function
 * except Start expects the calling object table as argument 1 and takes the C# instance from its
 * _this field. It then reads any further arguments, clears the stack and calls into the instance.
 * Commands return nothing to Lua, and the three status queries each push one boolean.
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
/// Has no state of its own. Every bound function is static and finds its instance through the Lua
/// arguments, so LoadTo is the only instance member.
/// </summary>
public class Battle : BindInterface
{


    /// <summary>
    /// Key used both for the require and for RegisterLib; the two calls in LoadTo must use the same
    /// name.
    /// </summary>
    const string kLibName = "Adventure.Battle";

    public Battle() {}

    public void LoadTo(UniLua.ILuaState lua)
    {
        // With the last argument false, L_RequireF runs OpenLib and stores its result as the
        // loaded module without also setting a global of that name.
        lua.L_RequireF(kLibName,        OpenLib, false);
        // Runs after L_RequireF, which leaves a copy of the module table on top of the stack.
        UniLuaHelper.Utility.RegisterLib(lua, kLibName);
    }

    public static int OpenLib(UniLua.ILuaState lua)
    {
        // Drops the module name that L_RequireF passes in, so only the values pushed below are on
        // the stack.
        lua.SetTop(0);
        // The strings are the Lua-side keys. Start maps straight to the static
        // AdventureLuaBattle.Start, so unlike the other entries it gets no _this lookup from this
        // class.
        NameFuncPair[] array = new NameFuncPair[]{
            new NameFuncPair("Initialize",         Initialize),
            new NameFuncPair("Destroy",         Destroy),
            new NameFuncPair("Start",         AdventureLuaBattle.Start),
            new NameFuncPair("Stop",         Stop),
            new NameFuncPair("SetPause",         SetPause),
            new NameFuncPair("PlayCameraAnimation",         PlayCameraAnimation),
            new NameFuncPair("SetCameraSetting",     SetCameraSetting),
            new NameFuncPair("SetDontPlaySE",         SetDontPlaySE),
            new NameFuncPair("SetDontPlayVoice",         SetDontPlayVoice),
            new NameFuncPair("initialized",         initialized),
            new NameFuncPair("loading",         loading),
            new NameFuncPair("running",        running),
        };

        lua.L_NewLib(array);
        // Pushes the shared default bind metatable from the registry; SetMetaTable pops it and
        // attaches it to the module table at -2.
        lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable");
        lua.SetMetaTable(-2);
        // Duplicates the module table and stores the copy as its own __index; SetField pops the
        // copy. A table whose metatable is this module then resolves names such as Stop from it.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // Runs with the module table on top, under the Lua-side class name AdventureLuaBattle.
        UniLuaHelper.Utility.SetBindTable(lua, "AdventureLuaBattle");

        // Returns the module table to L_RequireF as the loaded module.
        return 1;
    }

    /// <summary>
    /// Every wrapper follows this shape. Argument 1 must be the object table, as in the colon call
    /// battle:Initialize(), and its _this field holds the C# object. A call with no table first,
    /// such as Battle.Initialize(), raises the "is not static" Lua error.
    /// </summary>
    private static int Initialize(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            // Popping _this puts the stack back to the original arguments, so later reads start
            // again at index 2.
            lua.Pop(1);
            // All needed arguments are read before this point. Emptying the stack and returning 0
            // gives Lua no results.
            lua.SetTop(0);
            obj.Initialize();
            return 0;
        }
        else
        {
            // L_Error raises a Lua error and does not come back normally; the return only
            // satisfies the int signature.
            return lua.L_Error("Initialize() is not static.");
        }
    }

    private static int Destroy(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            lua.SetTop(0);
            obj.Destroy();
            return 0;
        }
        else
        {
            return lua.L_Error("Destroy() is not static.");
        }
    }

    private static int Stop(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            lua.SetTop(0);
            obj.Stop();
            return 0;
        }
        else
        {
            return lua.L_Error("Stop() is not static.");
        }
    }

    private static int SetPause(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            // ToBoolean follows Lua truth rules. A missing argument, nil or false gives false, and
            // any other value, 0 included, gives true. So battle:SetPause() passes false.
            bool pause=lua.ToBoolean(2);
            lua.SetTop(0);
            obj.SetPause(pause);
            return 0;
        }
        else
        {
            return lua.L_Error("SetPause() is not static.");
        }
    }

    private static int PlayCameraAnimation(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            // Argument 2 is resolved to its C# object by GetInstance and narrowed with an as cast
            // to the animation clip type.
            AdventureLuaAnimationClip animationClip=UniLuaHelper.Utility.GetInstance(lua, 2) as AdventureLuaAnimationClip;
            lua.SetTop(0);
            obj.PlayCameraAnimation(animationClip);
            return 0;
        }
        else
        {
            return lua.L_Error("PlayCameraAnimation() is not static.");
        }
    }

    private static int SetCameraSetting(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            // Five positional arguments: the camera position and target position at 2 and 3, then
            // rotX, rotY and zoom at 4 to 6.
            Vector3 cameraPos=UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            Vector3 targetPos=UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 3);
            // ToNumber returns a double that is narrowed to float. By Lua conversion rules, a
            // missing or non-numeric argument reads as 0.
            float rotX=(float)lua.ToNumber(4);
            float rotY=(float)lua.ToNumber(5);
            float zoom=(float)lua.ToNumber(6);
            lua.SetTop(0);
            obj.SetCameraSetting(cameraPos, targetPos, rotX, rotY, zoom);
            return 0;
        }
        else
        {
            return lua.L_Error("SetCameraSetting() is not static.");
        }
    }

    private static int SetDontPlaySE(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            bool disable=lua.ToBoolean(2);
            lua.SetTop(0);
            obj.SetDontPlaySE(disable);
            return 0;
        }
        else
        {
            return lua.L_Error("SetDontPlaySE() is not static.");
        }
    }

    private static int SetDontPlayVoice(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            bool disable=lua.ToBoolean(2);
            lua.SetTop(0);
            obj.SetDontPlayVoice(disable);
            return 0;
        }
        else
        {
            return lua.L_Error("SetDontPlayVoice() is not static.");
        }
    }

    private static int initialized(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            // The property is read before the stack is cleared, then pushed as the single result.
            // For example, battle:running() returns true or false.
            bool rt=obj.initialized;
            lua.SetTop(0);
            lua.PushBoolean(rt);
            return 1;
        }
        else
        {
            return lua.L_Error("initialized() is not static.");
        }
    }

    private static int loading(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            bool rt=obj.loading;
            lua.SetTop(0);
            lua.PushBoolean(rt);
            return 1;
        }
        else
        {
            return lua.L_Error("loading() is not static.");
        }
    }

    private static int running(UniLua.ILuaState lua)
    {
        if (lua.IsTable(1))
        {
            lua.GetField(1, "_this");
            AdventureLuaBattle obj=lua.ToObject(-1) as AdventureLuaBattle;
            lua.Pop(1);
            bool rt=obj.running;
            lua.SetTop(0);
            lua.PushBoolean(rt);
            return 1;
        }
        else
        {
            return lua.L_Error("running() is not static.");
        }
    }

}

}
