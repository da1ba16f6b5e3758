/*
 * Runs a Lua function as a coroutine stepped once per Update. New builds a Lua thread whose stack
 * keeps fixed slots: slot 1 holds the environment table, slot 2 the function, slot 3 its original
 * first upvalue, and slot 4 the coroutine started via Battle.ScriptCoroutine. Each resume swaps
 * the function's first upvalue to the environment and back. The object ends when the coroutine
 * returns, fails or is disposed.
 */
using UniLua;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// UniLuaを使ったスクリプトのコルーチンを扱うクラス
    /// </summary>
    public class ScriptThread : Updater.YieldInstruction, System.IDisposable
    {
        private ILuaState thread_;

        private ScriptThread(ILuaState thread)
        {
            thread_ = thread;
        }

        public bool is_running
        {
            get
            {
                return thread_ != null;
            }
        }

        public void Update(float delta_time)
        {
            if (thread_ != null)
            {
                // SetUpvalue pops the value only if the function has a first upvalue; otherwise
                // the value is popped here to keep the stack layout.
                thread_.PushValue(1);
                if (thread_.SetUpvalue(2, 1) == null)
                {
                    thread_.Pop(1);
                }

                var end = false;
                var co_thread = thread_.ToThread(4);
                var top = co_thread.GetTop();
                co_thread.PushNumber(delta_time);

                {
                    var status = co_thread.Resume(null, 1);
                    if (status != ThreadStatus.LUA_YIELD)
                    {
                        end = true;
                        if (status != 0)
                        {
                            Debug.LogError(co_thread.ToString(-1));
                            co_thread.Pop(1);
                        }
                    }
                    else
                    {
                        // Drops the yielded values so the coroutine stack does not grow each
                        // frame.
                        co_thread.SetTop(top);
                    }
                }

                // Puts the original upvalue from slot 3 back, so the function outside this resume
                // sees its usual value.
                thread_.PushValue(3);
                if (thread_.SetUpvalue(2, 1) == null)
                {
                    thread_.Pop(1);
                }

                if (end == true)
                {
                    Dispose();
                }
            }
        }

        public override bool MoveNext()
        {
            return thread_ != null;
        }

        public void Dispose()
        {
            if (thread_ != null)
            {
                // An optional dispose_ function in the environment table is called as cleanup; its
                // errors are logged and do not stop disposal.
                thread_.GetField(1, "dispose_");
                if (thread_.IsFunction(-1))
                {
                    if (thread_.PCall(0, 0, 0) != 0)
                    {
                        Debug.LogError(thread_.ToString(-1));
                        thread_.Pop(1);
                    }
                }
                else
                {
                    thread_.Pop(1);
                }

                // Clearing thread_ turns is_running and MoveNext false and makes later calls
                // no-ops.
                thread_ = null;
            }
        }

        public static ScriptThread New(UniLuaHelper.LuaFunction lua_function, System.Collections.Generic.Dictionary<string, object> additional_env, params object[] arguments)
        {
            var lua = lua_function.lua;

            var thread = lua.NewThread();
            lua.Pop(1);

            thread.GetGlobal("Battle");
            thread.GetField(-1, "NewFunctionEnv");
            thread.Remove(-2);

            // 引数渡し
            if (additional_env != null)
            {
                thread.NewTable();
                foreach (var iter in additional_env)
                {
                    UniLuaHelper.Utility.PushObject(thread, iter.Value);
                    thread.SetField(-2, iter.Key);
                }
            }
            else
            {
                thread.PushNil();
            }

            // Calls Battle.NewFunctionEnv with the table or nil; its single result stays at stack
            // slot 1 as the environment.
            if (thread.PCall(1, 1, 0) != 0)
            {
                Debug.LogError(thread.ToString(-1));
                return null;
            }

            lua_function.Push(thread);
            // Pushes the function's first upvalue as slot 3, or nil if it has none, so the slot
            // numbers stay fixed.
            if (thread.GetUpvalue(2, 1) == null)
            {
                thread.PushNil();
            }

            var co_thread = thread.NewThread();
            co_thread.GetGlobal("Battle");
            co_thread.GetField(-1, "ScriptCoroutine");
            co_thread.Remove(-2);
            thread.PushValue(2);
            thread.PushValue(1);
            thread.XMove(co_thread, 2);
            UniLuaHelper.LuaFunction.PushArguments(co_thread, arguments);

            // ScriptCoroutine is called with the function, the environment and the extra
            // arguments; a script that finishes or fails before its first yield returns null
            // instead of a ScriptThread.
            var status = co_thread.Resume(null, 2 + arguments.Length);
            if (status != ThreadStatus.LUA_YIELD)
            {
                if (status != 0)
                {
                    Debug.LogError(co_thread.ToString(-1));
                }
                return null;
            }

            co_thread.SetTop(0);

            return new ScriptThread(thread);
        }
    }
}
