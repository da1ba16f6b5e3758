/*
 * Pairs one home-screen character with its Lua-side proxy. The constructor pushes a
 * HomeMenu.Lua.Character that wraps this object and keeps the resulting table. SetCharacter then
 * caches the character's controller and transform, which the proxy reads. Destroy drops the
 * collected Lua functions and releases the table.
 */
using System.Collections.Generic;
using UniLua;
using UniLuaHelper;
using UnityEngine;

namespace HomeMenu
{
  public class Character
  {
    private LuaTable lua_table_ = null;
    private ScriptThread thread_ = null;
    private HomeCharacter home_chara_ = null;
    private CharaController chara_controller_ = null;
    private List<LuaFunction> lua_function_ = new List<LuaFunction>();
    private Transform transform_ = null;

    /* ************************
     * Public 関数群
     * *************************/
    public Character( ILuaState lua )
    {
      //Push するとスタックトップには対応するLuaTableが持たれる
      UniLuaHelper.Utility.PushInstance( lua, "HomeMenu.Lua.Character", new HomeMenu.Lua.Character( this ) );
      // Pull reads the table that PushInstance left at the stack top, so nothing may be pushed
      // between these two calls.
      this.lua_table_ = LuaTable.Pull( lua );
    }

    public LuaTable lua_table
    {
      get { return this.lua_table_; }
    }

    public List<LuaFunction> lua_function
    {
      get{ return this.lua_function_; }
    }

    public HomeCharacter home_chara
    {
      get { return home_chara_; }
    }

    public CharaController chara_controller
    {
      get { return this.chara_controller_; }
    }

    public Transform transform
    {
      get { return this.transform_; }
    }

    public void SetCharacter( HomeCharacter in_home_chara)
    {
      this.home_chara_ = in_home_chara;
      // The Lua proxy reads chara_controller and transform through this object, and both stay null
      // until SetCharacter runs.
      this.chara_controller_ = this.home_chara_.controller;
      this.transform_ = this.chara_controller_.transform;
    }

    public void SetThread( ScriptThread thread )
    {
      this.thread_ = thread;
    }

    public void StopThread()
    {
      if ( this.thread_ != null )
      {
        this.thread_.Dispose();
      }
    }

    public void Destroy()
    {
      //メモリ開放
      this.lua_function_.Clear();

      if( this.lua_table_ != null )
      {
        this.lua_table_.Dispose();
        this.lua_table_ = null;
      }
    }
  }
}
