/*
 * Exposes a model to Lua. Every member tolerates a null model, returning defaults or doing
 * nothing.
 */
using UnityEngine;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.Model")]
    public class Model : LuaTransformInterface
    {
      private Battle.Model instance_;

      public Model(Battle.Model instance)
      {
        instance_ = instance;
      }

      public Vector3 position
      {
        get { return (instance_ != null) ? instance_.transform.localPosition : Vector3.zero; }
        set { if (instance_ != null) instance_.transform.localPosition = value; }
      }

      public Quaternion rotation
      {
        get { return (instance_ != null) ? instance_.transform.localRotation : Quaternion.identity; }
        set { if (instance_ != null) instance_.transform.localRotation = value; }
      }

      public Vector3 scale
      {
        get { return (instance_ != null) ? instance_.transform.localScale : Vector3.one; }
        set { if (instance_ != null) instance_.transform.localScale = value; }
      }

      public bool visible
      {
        get { return instance_ != null && instance_.visible; }
        set { if (instance_ != null) instance_.visible = value; }
      }

      public void PlayAnimation(string name)
      {
        if (instance_ != null)
        {
          instance_.PlayAnimation(name);
        }
      }

      public bool IsLastPlayAnimationPlaying()
      {
        return instance_ != null && instance_.IsLastPlayAnimationPlaying();
      }
    }
  }
}
