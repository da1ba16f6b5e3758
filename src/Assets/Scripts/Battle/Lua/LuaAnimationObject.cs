/*
 * Lets Lua scripts query, stop and destroy a UI animation object; every call does nothing once the
 * object has been destroyed or when none was given.
 */
using Battle.UI;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.AnimationObject")]
    public class AnimationObject
    {
      private UI.AnimationObject.Base instance_;

      public AnimationObject(UI.AnimationObject.Base instance)
      {
        instance_ = instance;
      }

      public bool is_animation_running
      {
        get
        {
          return instance_ != null && instance_.is_animation_running;
        }
      }

      public void Stop()
      {
        if (instance_ != null)
        {
          instance_.StopAnimation();
        }
      }

      /// <summary>
      /// Stops the animation before destroying the game object, then drops the reference so
      /// repeated calls do nothing.
      /// </summary>
      public void Destroy()
      {
        if (instance_ != null)
        {
          instance_.StopAnimation();
          UnityEngine.Object.Destroy(instance_.gameObject);
          instance_ = null;
        }
      }
    }
  }
}
