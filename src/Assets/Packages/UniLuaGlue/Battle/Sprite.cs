/*
 * Exposes a Battle.Lua.Sprite to Lua through Destroy and the position, rotation and scale
 * accessors. Lua calls each wrapper with the receiver table first; the wrapper pulls the C# Sprite
 * from its _this field and forwards the call. Sprites reach Lua through BattleSystem.CreateSprite,
 * which pushes them under the same bind name set here.
 */
using System;
using UniLua;
using UniLuaBinder;
using UniLuaHelper;
using Convert = UniLuaHelper.UnityClasses.Convert;

namespace UniLuaGlue.Battle {
	public class Sprite : BindInterface
	{
	  private const string kLibName = "Battle.Sprite";
		
		public Sprite()
		{
	  }
	  
		public void LoadTo(ILuaState lua)
		{
		  // OpenLib does the real setup; RegisterLib follows once the library has been required.
		  lua.L_RequireF(kLibName, OpenLib, false);
		  UniLuaHelper.Utility.RegisterLib(lua, kLibName);
	  }
	  
	  public static int OpenLib(ILuaState lua)
	  {
		  lua.SetTop(0);
		  NameFuncPair[] reg =
		  {
								new NameFuncPair("Destroy", Destroy),
								new NameFuncPair("position", position),
								new NameFuncPair("rotation", rotation),
								new NameFuncPair("scale", scale),
								};
		  lua.L_NewLib(reg);
      lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable");
      lua.SetMetaTable(-2);
      lua.PushValue(-1);
      lua.SetField(-2, "__index");
      // This name must match the one CreateSprite passes to PushInstance in the BattleSystem
      // binding.
      UniLuaHelper.Utility.SetBindTable(lua, "Battle.Lua.Sprite");
		  return 1;
	  }
	  
		
		/// <summary>
		/// Lua form is sprite:Destroy(); it takes nothing else and returns no values.
		/// </summary>
		static int Destroy(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("Destroy() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.Sprite _this = lua.ToObject(-1) as global::Battle.Lua.Sprite;
			lua.Pop(1);
			// Clearing the stack before the call leaves nothing behind when the wrapper returns
			// zero results.
			lua.SetTop(0);
			// invoke
			_this.Destroy();
			return 0;
		}
		
		static int position(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("position() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.Sprite _this = lua.ToObject(-1) as global::Battle.Lua.Sprite;
			lua.Pop(1);
			
			// 1 param
			if(lua.GetTop() < 2)
			{
				UnityEngine.Vector3 ret = _this.position;
				lua.SetTop(0);
				Convert.Vector3.Push(lua, ret);
				return 1;
			}
			
			// 2 is set property
			var p_1 = Convert.Vector3.Get(lua, 2);
			_this.position = p_1;
			// Truncates to the receiver so the one returned value is the sprite table, enabling
			// chained setters.
			lua.SetTop(1);
			return 1;
		}
		
		static int rotation(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("rotation() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.Sprite _this = lua.ToObject(-1) as global::Battle.Lua.Sprite;
			lua.Pop(1);
			
			// 1 param
			if(lua.GetTop() < 2)
			{
				UnityEngine.Quaternion ret = _this.rotation;
				lua.SetTop(0);
				Convert.Quaternion.Push(lua, ret);
				return 1;
			}
			
			// 2 is set property
			var p_1 = Convert.Quaternion.Get(lua, 2);
			_this.rotation = p_1;
			lua.SetTop(1);
			return 1;
		}
		
		static int scale(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("scale() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.Sprite _this = lua.ToObject(-1) as global::Battle.Lua.Sprite;
			lua.Pop(1);
			
			// 1 param
			if(lua.GetTop() < 2)
			{
				UnityEngine.Vector3 ret = _this.scale;
				lua.SetTop(0);
				Convert.Vector3.Push(lua, ret);
				return 1;
			}
			
			// 2 is set property
			var p_1 = Convert.Vector3.Get(lua, 2);
			_this.scale = p_1;
			lua.SetTop(1);
			return 1;
		}
	}
}
