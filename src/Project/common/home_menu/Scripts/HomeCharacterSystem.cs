/*
 * Hosts the Lua runtime for the home menu characters. Initialize starts a LuaStateInitializer with
 * two root scripts and RequireHomeMenuClass as the glue registration. When the initializer reports
 * back, OnLuaInitialized keeps the Lua state and creates the script thread manager. It then wraps
 * each character from home_character_manager_ in a Character and loads that character's walk-event
 * script into the wrapper's function list. Update drives the thread manager only after
 * initialization, and OnDestroy releases the wrappers, the threads and the cached functions.
 */
namespace HomeMenu
{
using UnityEngine;
using System;
using System.Collections.Generic;
using UniLua;
using UniLuaHelper;

  public class HomeCharacterSystem : MonoBehaviour
  {

    [ SerializeField ] bool debug_direct_load_script_;

    /// <summary>
    /// スクリプト用に必要なクラス
    /// </summary>
    [SerializeField] HomeCharacterManager home_character_manager_;

    //
    //System Start Parameters
    //

    /// <summary>
    /// 初期化中のフラグ
    /// </summary>
    bool initializing_ = false;

    /// <summary>
    /// 初期化済フラグ
    /// </summary>
    bool initialized_ = false;

    /// <summary>
    /// Luaステートの初期化クラス
    /// </summary>
    LuaStateInitializer lua_state_initializer_;

    /// <summary>
    /// Luaステート
    /// </summary>
    LuaState lua_;

    //
    // Script Parameters
    //

    /// <summary>
    /// スクリプト スレッドマネージャー
    /// </summary>
    ScriptThreadManager script_thread_manager_;

    Dictionary< string, LuaFunction > function_dictionary_ = new Dictionary< string, LuaFunction >();
    List< Character > characters_ = new List<Character>();

    /// <summary>
    /// 初期化済みかどうか
    /// </summary>
    public bool initialized
    {
      get { return this.initialized_; }
    }

    public List<Character> characters
    {
      get{ return this.characters_; }
    }

    /// <summary>
    /// Luaの初期化
    /// </summary>
    public void Initialize()
    {
      // initializing_ is only ever set to true, so calls after the first do nothing and Lua is
      // started at most once per component.
      if(! this.initializing_)
      {
        this.initializing_ = true;

        string[] root_lua = new string[]{
          "LuaRoot/Root.lua"
          ,"LuaRoot/HomeMenu/Root.lua"
        };

        this.lua_state_initializer_ = LuaStateInitializer.Start(
          this.gameObject,
          this.RequireHomeMenuClass,
          root_lua,
          this.OnLuaInitialized
        );
      }
    }

    /// <summary>
    /// スクリプトの開始
    /// </summary>
    public ScriptThread StartScript( LuaFunction function, Dictionary< string, object > additional_env )
    {
      // The thread manager exists only after OnLuaInitialized, so this must not be called before
      // initialized is true.
      return this.script_thread_manager_.Start( function, additional_env );
    }

    /// <summary>
    /// スクリプトのすべて停止
    /// </summary>
    public void StopAllScript()
    {
      this.script_thread_manager_.StopAll();
    }

    /// <summary>
    /// Unityの更新
    /// </summary>
    void Update()
    {
      this.Update( Time.deltaTime );
    }

    void Update( float delta_time)
    {
      // Until Lua is ready there is no thread manager to update.
      if( ! this.initialized_ )
        return;

      this.script_thread_manager_.Update( delta_time );
    }

    /// <summary>
    /// Luaの初期化が完了した時の処理
    /// </summary>
    void OnLuaInitialized()
    {
      //初期化済みフラグのセットを立てる
      this.initialized_ = true;

      //LuaStateを持っておく
      this.lua_ = this.lua_state_initializer_.lua;

      //LuaのInitializeコンポーネントを削除しておく
      this.lua_state_initializer_ = null;
      //スレッドマネージャの生成
      this.script_thread_manager_ = new ScriptThreadManager();

      // The script name comes from the character's GameObject name. A character named "A" loads
      // "home_speaker_walk_event_A.lua".
      foreach( HomeCharacter character in this.home_character_manager_.character_list )
      {
        List< string > script_file_names = new List< string >()
          {"home_speaker_walk_event_" + character.name + ".lua"};
        // The wrapper is registered before its script loads. Each iteration's lambda captures its
        // own chara, so every loaded function lands in the list of the character it belongs to.
        var chara = new Character(lua_.lua_state);
        chara.SetCharacter(character);
        this.characters_.Add(chara);

        foreach( var script_file_name in script_file_names)
        {
          this.LoadCharacterScript(script_file_name, 
              (LuaFunction f) => chara.lua_function.Add(f)
          );
        }
      }

      Debug.Log( "OnLuaInitialized" );
    }

    /// <summary>
    /// Luaグルーコードの登録
    /// </summary>
    void RequireHomeMenuClass( LuaState lua )
    {
      //HomeMenuClass
      lua.Require<UniLuaGlue.HomeMenu.System>();
      lua.Require<UniLuaGlue.HomeMenu.Character>();

      var l = lua.lua_state;
      // Pushes the global HomeMenu table and then the System proxy above it. SetField(-2) stores
      // the proxy as HomeMenu.System and pops it, and Pop(1) removes the table, leaving the stack
      // as it was.
      l.GetGlobal("HomeMenu");
      Utility.PushInstance(lua.lua_state, "HomeMenu.Lua.HomeMenuSystem", new HomeMenu.Lua.HomeMenuSystem(this));
      l.SetField(-2, "System");
      l.Pop(1);
    }

    //
    // スクリプトリソース読み込み
    //

    /// <summary>
    /// スクリプトファイルをLoadしLuaStateに登録
    /// </summary>
    void LoadCharacterScript(string script_name , System.Action<LuaFunction> callback)
    {
      string path = script_name;
      LuaFunction function = null;
      // Functions are cached by script name. A script shared by several characters is compiled
      // once, and the same LuaFunction is handed to each of them.
      if (function_dictionary_.TryGetValue(path, out function))
      {
        //既に読み込まれているスクリプトであれば関数をコールバックに返す
        if( callback != null )
        {
          callback( function );
        }
        return;
      }
      System.Action<LuaFunction> load_callback = (LuaFunction function2) =>
      {
        //スクリプトの読み込みに成功したら辞書に登録し、
        //関数をコールバックに返す
        if( function2 != null )
        {
          // Add would throw on a duplicate name. The TryGetValue check above rules that out,
          // because loading finishes before LoadCharacterScript returns.
          this.function_dictionary_.Add( path, function2 );
          if( callback != null )
          {
            callback( function2 );
          }
        }
      };
      this.LoadCharacterScirptCoroutine(path, load_callback);
    }

    /// <summary>
    /// スクリプトファイルをLoadしLuaStateに登録
    /// Coroutine
    /// </summary>
    void LoadCharacterScirptCoroutine(string path, System.Action<LuaFunction> callback)
    {

      // When the download manager returns null, nothing is loaded and the callback never runs.
      byte[] bytes = LoadCommonData( path );
      if(bytes != null)
      {
        LoadLuaScript( bytes, path, callback );
      }
    }

    byte[] LoadCommonData( string path )
    {
      ResourceData data = new ResourceData();
      data.name = path;
      data.type = ResourceType.Common;
      return GameSystem.instance.download_manager.LoadImmediate( data );
    }

    void LoadLuaScript( byte[] bytes, string name, System.Action<LuaFunction> callback )
    {
      var l = this.lua_.lua_state;

      // L_LoadBytes compiles the chunk without running it. On success the compiled function is
      // left at the stack top for LuaFunction.Pull. On failure the error message is left there
      // instead, and it is logged and popped so the stack stays balanced.
      ThreadStatus res = l.L_LoadBytes(bytes, name);
      if( res == ThreadStatus.LUA_OK )
      {
        var function = LuaFunction.Pull( l );
        if( function != null && callback != null )
        {
          callback(function);
        }
      }
      else
      {
        Debug.LogError( l.ToString(-1) );
        l.Pop(1);
      }
    }

    void OnDestroy()
    {
      // Teardown order: the characters release their Lua tables, then the thread manager is
      // disposed, then every cached function.
      foreach( var character in this.characters_ )
      {
        //キャラクターの削除
        character.Destroy();
      }
      if( this.script_thread_manager_ != null)
      {
        this.script_thread_manager_.Dispose();
        this.script_thread_manager_ = null;
      }
      foreach( var value in this.function_dictionary_ )
      {
        value.Value.Dispose();
      }
    }

  }
}
