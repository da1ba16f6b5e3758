/*
 * Builds a Lua state with debug and Unity bindings, then loads and runs a list of StreamingAssets
 * Lua files one after another. Start adds the component and stores the loading coroutine, which
 * Update advances one step per frame instead of StartCoroutine; when it ends, the callback runs
 * and the component destroys itself. Wait gives callers a yield instruction that lasts until then.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;

using UniLuaHelper;

/// <summary>
/// Luaの初期化.
/// </summary>
public class LuaStateInitializer : MonoBehaviour
{
  /// <summary>
  /// lua.
  /// </summary>
  public LuaState lua
  {
    get { return this.lua_; }
  }

  public WaitWhile Wait()
  {
    return new WaitWhile(() => this.enumerator_ != null);
  }

  /// <summary>
  /// 開始.
  /// </summary>
  public static LuaStateInitializer Start(GameObject obj, Action<LuaState> pre_action, string[] lua_files, Action callback)
  {
    LuaStateInitializer lsi = obj.AddComponent<LuaStateInitializer>();
    lsi.lua_ = NewLuaState(pre_action);
    lsi.callback_ = callback;
    lsi.enumerator_ = lsi.InitializeCoroutine(lua_files);

    return lsi;
  }

  /// <summary>
  /// Update.
  /// </summary>
  private void Update()
  {
    // Each MoveNext runs the loading until its next yield; false means every file has been
    // handled.
    if (this.enumerator_ != null &&
        !this.enumerator_.MoveNext())
    {
      this.enumerator_ = null;

      if (this.callback_ != null)
      {
        this.callback_();
      }
      GameObject.Destroy(this);
    }
  }

  /// <summary>
  /// OnDestory.
  /// </summary>
  private void OnDestroy()
  {
    this.enumerator_ = null;
    // Releases a request still in flight if the component is destroyed mid-load.
    if (this.www_ != null)
    {
      this.www_.Dispose();
      this.www_ = null;
    }
  }

  /// <summary>
  /// Initializeコルーチン.
  /// </summary>
  /// <param name="lua_files">Lua files.</param>
  private IEnumerator InitializeCoroutine(string[] lua_files)
  {
    if (ReferenceEquals(lua_files, null) == false)
    {
      foreach (string lua_file in lua_files)
      {
        string path = GetStreamingAssetsPath(lua_file);
        this.www_ = new WWW(path);
        while (this.www_.isDone == false)
        {
          yield return null;
        }
        if (ReferenceEquals(this.www_.error, null))
        {
          // Each file runs in its own thread of the shared state, so globals it defines remain
          // visible to later files.
          LuaState thread = this.lua_.NewThread();
          byte[] bytes = this.www_.bytes;
          string url = this.www_.url;
          this.www_.Dispose();
          this.www_ = null;
          const string kIdentifier = "StreamingAssets";
          int index = url.IndexOf(kIdentifier);
          if (index >= 0)
          {
            url = url.Substring(index);
          }
          UniLua.ThreadStatus status = thread.lua_state.L_LoadBytes(bytes, url);
          if (UniLua.ThreadStatus.LUA_OK == status)
          {
            // A script that yields is resumed once per frame until it stops yielding, before the
            // next file starts.
            while ((status = thread.Resume(new object[0])) == UniLua.ThreadStatus.LUA_YIELD)
            {
              yield return null;
            }
          }
          else
          {
            // A load failure leaves its message on the stack top, which is logged and then popped.
            Debug.LogError(thread.lua_state.ToString(-1));
            thread.lua_state.Pop(1);
          }
        }
        else
        {
          string loge = this.www_.error;
          this.www_.Dispose();
          this.www_ = null;
          Debug.LogError(loge);
        }
      }
    }
  }

  /// <summary>
  /// 新しいlua_stateを生成.
  /// </summary>
  /// <returns>The lua state.</returns>
  static private LuaState NewLuaState(Action<LuaState> pre_action)
  {
    LuaState lua = LuaState.NewState();

    lua.RequireDebugFunction();

    lua.RequireUnityClasses();

    // pre_action runs after the standard bindings are registered and before any file loads.
    if (pre_action != null)
    {
      pre_action(lua);
    }

    return lua;
  }


  /// <summary>
  /// StreamingAssetsのパスを取得.
  /// エディタの場合は、プロジェクト下、端末の場合は端末の参照できるパスへのパスを取得できる.
  /// </summary>
  /// <returns>The streaming assets path.</returns>
  /// <param name="path">Path.</param>
  public static string GetStreamingAssetsPath(string path)
  {
    string abs = Application.streamingAssetsPath + "/" + path;
    return abs;
  }

  private Action callback_;
  private LuaState lua_;
  private IEnumerator enumerator_;
  private WWW www_;
}
