/*
 * Runs a compiled Lua function as a coroutine stepped from C#. New builds a per-script environment
 * with HomeMenu.NewFunctionEnv, then starts HomeMenu.ScriptCoroutine on a new thread with the
 * function, that environment and the arguments. It keeps a ScriptThread only if that first resume
 * yields. Each Update swaps the function's first upvalue to the environment, resumes once with the
 * frame's delta time, then restores the original upvalue. A finish or an error disposes the
 * thread, which calls the environment's dispose_ function if there is one.
 */
using UnityEngine;
using UniLua;
using UniLuaHelper;
using System.Collections.Generic;

namespace HomeMenu {

public class ScriptThread : System.IDisposable {

    /// <summary>
    /// Stack layout kept from New: 1 environment, 2 script function, 3 its original first upvalue,
    /// 4 the coroutine thread.
    /// </summary>
    ILuaState thread_;

    ScriptThread(ILuaState thread)
    {
        thread_ = thread;
    }

    public bool is_running {
        get {
            return thread_ != null;
        }
    }

    public void Update(float delta_time)
    {
        if (thread_ == null) return;

        // If the function has no first upvalue, SetUpvalue returns null and leaves the pushed
        // value, so it is popped by hand.
        thread_.PushValue(1);
        if (thread_.SetUpvalue(2, 1) == null)
            thread_.Pop(1);

        bool kill = false;
        var thread = thread_.ToThread(4);
        int top = thread.GetTop();
        // delta_time becomes the result of the script's pending yield; yielded values are dropped
        // by restoring the saved top.
        thread.PushNumber(delta_time);
        var status = thread.Resume(null, 1);
        if (status != ThreadStatus.LUA_YIELD) {
            kill = true;
            if (status != ThreadStatus.LUA_OK) {
                Debug.LogError(thread.ToString(-1));
                thread.Pop(1);
            }
        }
        else {
            thread.SetTop(top);
        }

        // Restoring the original upvalue after each step lets the same function be stepped by
        // other ScriptThreads with their own environments.
        thread_.PushValue(3);
        if (thread_.SetUpvalue(2, 1) == null)
            thread_.Pop(1);

        if (kill) {
            Dispose();
        }
    }

    public void Dispose()
    {
        if (thread_ == null) return;

        // dispose_ is looked up on the environment table; an error from it is logged, and the
        // thread counts as stopped either way.
        thread_.GetField(1, "dispose_");
        if (thread_.IsFunction(-1)) {

            if (thread_.PCall(0, 0, 0) != 0) {
                Debug.LogError(thread_.ToString(-1));
                thread_.Pop(1);
            }
        } else {
            thread_.Pop(1);
        }
        thread_ = null;
    }

    public static ScriptThread New(LuaFunction lua_function, Dictionary<string, System.Object> additional_env, params System.Object[] arguments)
    {
        ILuaState lua = lua_function.lua;

        // スクリプトを実行するためのスレッドを作成
        var source_env = lua.NewThread();
        lua.Pop(1);

        // スレッド固有の環境
        source_env.GetGlobal("HomeMenu");
        source_env.GetField(-1, "NewFunctionEnv");
        source_env.Remove(-2);
        if (additional_env != null) {
            source_env.NewTable();
            foreach (var pair in additional_env) {
                UniLuaHelper.Utility.PushObject(source_env, pair.Value);
                source_env.SetField(-2, pair.Key);
            }
        } else {
            source_env.PushNil();
        }
        if (source_env.PCall(1, 1, 0) != 0) {
            Debug.LogError(source_env.ToString(-1));
            return null;
        }

        // コンパイルした Lua スクリプトを追加
        lua_function.Push(source_env);
        if (source_env.GetUpvalue(2, 1) == null)
            source_env.PushNil();

        // Lua スクリプトを呼ぶためのスレッドを作成
        var script_thread = source_env.NewThread();
        script_thread.GetGlobal("HomeMenu");
        script_thread.GetField(-1, "ScriptCoroutine");
        script_thread.Remove(-2);

        // 環境を dispose => script の順にスタックに積んでスレッドに転送
        source_env.PushValue(2);
        source_env.PushValue(1);
        source_env.XMove(script_thread, 2);

        // Call メソッドの残りの引数の処理
        LuaFunction.PushArguments(script_thread, arguments);

        // スレッドを実行
        var status = script_thread.Resume(null, 2 + arguments.Length);
        // A script that ends or fails on its first resume yields null, with any error logged, and
        // no ScriptThread is created.
        if (status != ThreadStatus.LUA_YIELD) {
            if (status != ThreadStatus.LUA_OK) {
                Debug.LogError(script_thread.ToString(-1));
            }
            return null;
        }
        // Clears the values the first yield left on the coroutine's stack.
        script_thread.SetTop(0);

        return new ScriptThread(source_env);
    }
}

}
