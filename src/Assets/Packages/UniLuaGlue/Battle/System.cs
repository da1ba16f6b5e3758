/*
 * Binds the battle system object to Lua as one method table. Scripts use it to query parties,
 * create sprites, effects and animation objects, and control camera, time scale, background, sound
 * and damage. Most entries are wrappers that check for the receiver table, fetch the C#
 * BattleSystem from its _this field, read arguments from index 2 upward, clear the stack and
 * invoke. Objects returned to Lua are wrapped by PushInstance under their bind names, and arrays
 * go through PushArray. Two entries are BattleSystem's own static functions, registered without a
 * wrapper.
 */
using System;
using UniLua;
using UniLuaBinder;
using UniLuaHelper;
using Convert = UniLuaHelper.UnityClasses.Convert;

namespace UniLuaGlue.Battle {
	/// <summary>
	/// The name shadows the System namespace inside this namespace, so System-qualified references
	/// here resolve to this class.
	/// </summary>
	public class System : BindInterface
	{
	  private const string kLibName = "Battle.System";
		
		public System()
		{
	  }
	  
		public void LoadTo(ILuaState lua)
		{
		  lua.L_RequireF(kLibName, OpenLib, false);
		  UniLuaHelper.Utility.RegisterLib(lua, kLibName);
	  }
	  
	  public static int OpenLib(ILuaState lua)
	  {
		  lua.SetTop(0);
		  // LuaMathRandom and SetTimeScale are registered as methods of BattleSystem itself, so
		  // they must already have the Lua function signature and read the raw stack, receiver
		  // included.
		  NameFuncPair[] reg =
		  {
								new NameFuncPair("LuaMathRandom", global::Battle.Lua.BattleSystem.LuaMathRandom),
								new NameFuncPair("GetParties", GetParties),
								new NameFuncPair("CreateSprite", CreateSprite),
								new NameFuncPair("LoadEffect", LoadEffect),
								new NameFuncPair("LoadCameraAnimation", LoadCameraAnimation),
								new NameFuncPair("SpawnEffect", SpawnEffect),
								new NameFuncPair("PlaySE", PlaySE),
								new NameFuncPair("CreateAnimationObject", CreateAnimationObject),
								new NameFuncPair("CreateTitleAnimationObject", CreateTitleAnimationObject),
								new NameFuncPair("CreateResultWinObject", CreateResultWinObject),
								new NameFuncPair("SetCameraPositionOffset", SetCameraPositionOffset),
								new NameFuncPair("PlayCameraAnimation", PlayCameraAnimation),
								new NameFuncPair("CameraAnimationIsPlaying", CameraAnimationIsPlaying),
								new NameFuncPair("SetTimeScale", global::Battle.Lua.BattleSystem.SetTimeScale),
								new NameFuncPair("ResetTimeScale", ResetTimeScale),
								new NameFuncPair("SetCameraTimeScale", SetCameraTimeScale),
								new NameFuncPair("SetBackgroundActive", SetBackgroundActive),
								new NameFuncPair("Damage", Damage),
								new NameFuncPair("Regenerate", Regenerate),
								new NameFuncPair("MiasmaDamage", MiasmaDamage),
								};
		  lua.L_NewLib(reg);
      lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable");
      lua.SetMetaTable(-2);
      lua.PushValue(-1);
      lua.SetField(-2, "__index");
      // The bind table name differs from kLibName; PushInstance calls elsewhere must use the bind
      // name.
      UniLuaHelper.Utility.SetBindTable(lua, "Battle.Lua.BattleSystem");
		  return 1;
	  }
	  
		
		static int GetParties(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("GetParties() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.Party[] ret = _this.GetParties();
			// PushArray takes the array type explicitly; if GetParties returns an empty array,
			// that array is what gets pushed.
			UniLuaHelper.Utility.PushArray(lua, ret, typeof(global::Battle.Lua.Party[]));
			return 1;
		}
		
		static int CreateSprite(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("CreateSprite() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.Sprite ret = _this.CreateSprite(p_1);
			// Wraps the new C# Sprite under the bind name that Sprite.cs registers, so the Lua
			// value gets the Sprite methods.
			UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.Sprite", ret);
			return 1;
		}
		
		static int LoadEffect(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("LoadEffect() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			lua.SetTop(0);
			// invoke
			_this.LoadEffect(p_1);
			return 0;
		}
		
		static int LoadCameraAnimation(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("LoadCameraAnimation() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			lua.SetTop(0);
			// invoke
			_this.LoadCameraAnimation(p_1);
			return 0;
		}
		
		static int SpawnEffect(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("SpawnEffect() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.Effect ret = _this.SpawnEffect(p_1);
			// The bind name matches the one Effect.cs registers, so the returned effect supports
			// position, AttachToCharacter and the rest.
			UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.Effect", ret);
			return 1;
		}
		
		static int PlaySE(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("PlaySE() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			lua.SetTop(0);
			// invoke
			_this.PlaySE(p_1);
			return 0;
		}
		
		static int CreateAnimationObject(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("CreateAnimationObject() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.AnimationObject ret = _this.CreateAnimationObject(p_1);
			// All three creators push their results under the same AnimationObject bind name.
			UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.AnimationObject", ret);
			return 1;
		}
		
		static int CreateTitleAnimationObject(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("CreateTitleAnimationObject() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.AnimationObject ret = _this.CreateTitleAnimationObject();
			UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.AnimationObject", ret);
			return 1;
		}
		
		static int CreateResultWinObject(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("CreateResultWinObject() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			global::Battle.Lua.AnimationObject ret = _this.CreateResultWinObject();
			UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.AnimationObject", ret);
			return 1;
		}
		
		static int SetCameraPositionOffset(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("SetCameraPositionOffset() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			global::Battle.AnimationCamera p_1 = UniLuaHelper.Utility.GetInstance(lua, 2) as global::Battle.AnimationCamera;
			// Reads the offset from index 3, after the camera at index 2.
			var p_2 = Convert.Vector3.Get(lua, 3);
			lua.SetTop(0);
			// invoke
			_this.SetCameraPositionOffset(p_1, p_2);
			return 0;
		}
		
		static int PlayCameraAnimation(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("PlayCameraAnimation() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			String p_1 = lua.ToString(2);
			// The camera is the third Lua argument here, after the animation name.
			global::Battle.AnimationCamera p_2 = UniLuaHelper.Utility.GetInstance(lua, 3) as global::Battle.AnimationCamera;
			lua.SetTop(0);
			// invoke
			_this.PlayCameraAnimation(p_1, p_2);
			return 0;
		}
		
		static int CameraAnimationIsPlaying(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("CameraAnimationIsPlaying() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			bool ret = _this.CameraAnimationIsPlaying();
			// The only stack value after the clear, so it is the result returned.
			lua.PushBoolean(ret);
			return 1;
		}
		
		static int ResetTimeScale(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("ResetTimeScale() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			_this.ResetTimeScale();
			return 0;
		}
		
		static int SetCameraTimeScale(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("SetCameraTimeScale() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			Single p_1 = (Single)lua.ToNumber(2);
			lua.SetTop(0);
			// invoke
			_this.SetCameraTimeScale(p_1);
			return 0;
		}
		
		static int SetBackgroundActive(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("SetBackgroundActive() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			bool p_1 = lua.ToBoolean(2);
			lua.SetTop(0);
			// invoke
			_this.SetBackgroundActive(p_1);
			return 0;
		}
		
		static int Damage(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("Damage() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// pop param out
			Single p_1 = (Single)lua.ToNumber(2);
			lua.SetTop(0);
			// invoke
			_this.Damage(p_1);
			return 0;
		}
		
		static int Regenerate(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("Regenerate() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			// Regenerate takes no Lua arguments; any extras are discarded by the clear.
			lua.SetTop(0);
			// invoke
			_this.Regenerate();
			return 0;
		}
		
		static int MiasmaDamage(ILuaState lua)
		{
			// param check
			if(!lua.IsTable(1))  // not static
			{
				return lua.L_Error("MiasmaDamage() is not static.");
			}
			
			// fetch this
			lua.GetField(1, "_this");
			global::Battle.Lua.BattleSystem _this = lua.ToObject(-1) as global::Battle.Lua.BattleSystem;
			lua.Pop(1);
			lua.SetTop(0);
			// invoke
			_this.MiasmaDamage();
			// Returns no values, so Lua sees nil if it reads a result from MiasmaDamage.
			return 0;
		}
	}
}
