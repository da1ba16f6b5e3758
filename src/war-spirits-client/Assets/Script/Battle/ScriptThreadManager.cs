/*
 * Keeps the ScriptThreads it started in a linked list, steps them on each Update and drops those
 * that have finished; StopAll and Dispose end every remaining thread.
 */
using System.Collections.Generic;
using UniLuaHelper;

namespace Battle
{
    /// <summary>
    /// 複数のScriptThreadを管理するクラス
    /// </summary>
    public class ScriptThreadManager : System.IDisposable
    {
        private LinkedList<ScriptThread> threads_ = new LinkedList<ScriptThread>();

        public ScriptThreadManager()
        {
        }

        public ScriptThread Start(LuaFunction function, Dictionary<string, object> additional_env, params object[] arguments)
        {
            var thread = ScriptThread.New(function, additional_env, arguments);
            // A thread that failed or finished before its first yield is not tracked, and null is
            // returned to the caller.
            if (thread != null)
            {
                threads_.AddLast(thread);
            }

            return thread;
        }

        public void StopAll()
        {
            for (var node = threads_.First; node != null; node = threads_.First)
            {
                node.Value.Dispose();
                threads_.RemoveFirst();
            }
        }

        public void Update(float delta_time)
        {
            for (var node = threads_.First; node != null; )
            {
                // Next is read before the update because a removed node's Next no longer points
                // into the list.
                var next_node = node.Next;
                var thread = node.Value;
                thread.Update(delta_time);
                if (thread.is_running == false)
                {
                    threads_.Remove(node);
                }
                node = next_node;
            }
        }

        public void Dispose()
        {
            if (threads_ != null)
            {
                // threads_ becomes null afterwards, which makes a second Dispose a no-op.
                StopAll();

                threads_ = null;
            }
        }
    }
}
