/*
 * Exposes the battle system to Lua as Battle.System. Most methods forward to the wrapped instance
 * or wrap its results in the other Lua classes. The Damage, Regenerate and MiasmaDamage calls
 * reach the current log action, so the script's timing decides when armor changes. Two raw stack
 * functions read Lua arguments directly, and both expect method-call syntax with the Lua-side
 * object as the first argument.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.System")]
    public class BattleSystem
    {
      private Battle.BattleSystem instance_;

      public BattleSystem(Battle.BattleSystem instance)
      {
        instance_ = instance;
      }

      /// <summary>
      /// Follows the conventions of Lua's math.random but draws from the battle system's own random
      /// source. No arguments give a number in [0, 1), one argument m gives an integer from 1 to m,
      /// and two arguments give an integer from l to u.
      /// </summary>
      public static int LuaMathRandom(UniLua.ILuaState lua)
      {
        if (!lua.IsTable(1))
        {
          return lua.L_Error("LuaMathRandom() is not static.");
        }

        lua.GetField(1, "_this");
        var self = lua.ToObject(-1) as BattleSystem;
        lua.Pop(1);
        // Removing self shifts the arguments down, so GetTop counts only the caller's arguments.
        lua.Remove(1);

        var r = self.instance_.random.random.NextDouble();
        switch (lua.GetTop()) {
          case 0:
            lua.PushNumber(r);
            break;
          case 1:
            double m = lua.L_CheckNumber(1);
            lua.L_ArgCheck(1D <= m, 1, "interval is empty");
            // With r = 0.42 and m = 6: floor(2.52) + 1 = 3.
            lua.PushNumber(System.Math.Floor(r * m) + 1D);
            break;
          case 2:
            double l = lua.L_CheckNumber(1);
            double u = lua.L_CheckNumber(2);
            lua.L_ArgCheck((l <= u), 2, "interval is empty");
            // With r = 0.42, l = 3, u = 5: floor(0.42 * 3) + 3 = 4.
            lua.PushNumber(System.Math.Floor(r * (u - l + 1D)) + l);
            break;
          default:
            return lua.L_Error("wrong number of arguments");
        }

        // Exactly one value is pushed, as the return count says.
        return 1;
      }

      public Party[] GetParties()
      {
        return UniLuaHelper.Utility.ConvertClassArray(instance_.parties, (a) => new Party(a));
      }

      public Sprite CreateSprite(string name)
      {
        var sprite = instance_.CreateSprite(name);
        return new Sprite(sprite);
      }

      public void LoadEffect(string name)
      {
        instance_.LoadEffect(name);
      }

      public void LoadCameraAnimation(string name)
      {
        instance_.resources.LoadCameraAnimationClip(name);
      }

      public Effect SpawnEffect(string name)
      {
        var effect = instance_.SpawnEffect(name);
        return new Effect(effect);
      }

      /// <summary>
      /// Every sound is played from the fixed cue sheet "battle_se".
      /// </summary>
      public void PlaySE(string name)
      {
        GameSystem.instance.cri_manager.PlaySE("battle_se", name);
      }

      public AnimationObject CreateAnimationObject(string name)
      {
        var anim_object = instance_.CreateAnimationObject(name);
        return new AnimationObject(anim_object);
      }

      public AnimationObject CreateTitleAnimationObject()
      {
        var anim_object = instance_.CreateTitleAnimationObject();
        return new AnimationObject(anim_object);
      }

      public AnimationObject CreateResultWinObject()
      {
        var anim_object = instance_.CreateResultWinObject();
        return new AnimationObject(anim_object);
      }

      /// <summary>
      /// A null camera means the default camera, here and in PlayCameraAnimation.
      /// </summary>
      public void SetCameraPositionOffset(AnimationCamera camera, Vector3 position)
      {
        if (camera == null)
        {
          camera = instance_.default_camera;
        }
        camera.transform.localPosition = position;
      }

      public void PlayCameraAnimation(string name, AnimationCamera camera)
      {
        var clip = instance_.resources.GetCameraAnimationClip(name);
        // Does nothing if the clip was not loaded first, for example through LoadCameraAnimation.
        if (clip != null)
        {
          if (camera == null)
          {
            camera = instance_.default_camera;
          }
          camera.SetAnimationClip(clip);
        }
      }

      public bool CameraAnimationIsPlaying()
      {
        return instance_.CameraAnimationIsPlaying();
      }

      /// <summary>
      /// Arguments sit at stack positions 2 to 4 (time scale, interval, callback), because self is
      /// not removed. The stack is cleared before returning and no values are returned.
      /// </summary>
      public static int SetTimeScale(UniLua.ILuaState lua)
      {
        if (!lua.IsTable(1))
        {
          return lua.L_Error("SetTimeScale() is not static.");
        }

        lua.GetField(1, "_this");
        var self = lua.ToObject(-1) as BattleSystem;
        lua.Pop(1);

        var time_scale = (float)lua.ToNumber(2);
        var interval = (float)lua.ToNumber(3);
        lua.PushValue(4);
        var callback = UniLuaHelper.LuaFunction.Pull(lua);
        lua.SetTop(0);

        self.instance_.SetTimeScaleFromScript(time_scale, interval, callback);

        return 0;
      }

      public void ResetTimeScale()
      {
        instance_.ResetTimeScaleFromScirpt();
      }

      public void SetCameraTimeScale(float time_scale)
      {
        instance_.camera_time_scale = time_scale;
      }

      public void SetBackgroundActive(bool active)
      {
        instance_.SetBackgroundActive(active);
      }

      /// <summary>
      /// Forwards only while the current log action is an attack; otherwise the call does nothing.
      /// The two methods below follow the same pattern.
      /// </summary>
      public void Damage(float rate)
      {
        var attack_action = instance_.log_action as LogAction.Attack;
        if (attack_action != null)
        {
          attack_action.Damage(rate);
        }
      }

      public void Regenerate()
      {
        var attack_action = instance_.log_action as LogAction.Attack;
        if (attack_action != null)
        {
          attack_action.Regenerate();
        }
      }

      public void MiasmaDamage()
      {
        var miasma_damage_action = instance_.log_action as LogAction.MiasmaDamage;
        if (miasma_damage_action != null)
        {
          miasma_damage_action.Damage();
        }
      }
    }
  }
}
