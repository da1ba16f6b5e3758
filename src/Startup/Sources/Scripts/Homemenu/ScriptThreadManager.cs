/*
 * Holds the running ScriptThreads, steps each once per Update in start order and drops those that
 * have finished. Start keeps only threads that survived their first resume and passes no extra
 * arguments. Dispose stops all threads and nulls the list, so the manager must not be used
 * afterwards.
 */
using UniLua;
using UnityEngine;
using UniLuaHelper;
using System;
using System.Collections.Generic;
using WebClient.API;

namespace HomeMenu { 
public class ScriptThreadManager : System.IDisposable {

    LinkedList<ScriptThread> threads_ = new LinkedList<ScriptThread>();

    public ScriptThreadManager()
    {
    }

    public ScriptThread Start(LuaFunction function, Dictionary<string, System.Object> additional_env)
    {
        ScriptThread thread = ScriptThread.New(function, additional_env);
        if (thread != null) {
            threads_.AddLast(thread);
        }
        return thread;
    }

    public void StopAll()
    {
        LinkedListNode<ScriptThread> node;
        while ((node = threads_.First) != null) {
            node.Value.Dispose();
            threads_.RemoveFirst();
        }
    }

    public void Update(float delta_time)
    {
        LinkedListNode<ScriptThread> node = threads_.First;
        while (node != null) {
            // The next node is taken before stepping, so removing the current node does not break
            // the walk.
            var next_node = node;
            node = node.Next;

            var thread = next_node.Value;
            thread.Update(delta_time);
            if (!thread.is_running) {
                threads_.Remove(next_node);
            }
        }
    }

    public void Dispose()
    {
        if (threads_ != null) {
            StopAll();
            threads_ = null;
        }
    }
}

}
