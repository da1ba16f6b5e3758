/*
 * Exposes a UI sprite to Lua with local transform access and destruction. Its transform properties
 * return identity values once the sprite is gone.
 */
using UnityEngine;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.Sprite")]
    public class Sprite : LuaTransformInterface
    {
      private UISprite sprite_;
      private Transform transform_;

      public Sprite(UISprite sprite)
      {
        sprite_ = sprite;
        if (sprite_ != null)
        {
          transform_ = sprite.transform;
        }
      }

      public Vector3 position
      {
        get { return (transform_ != null) ? transform_.localPosition : Vector3.zero; }
        set { if (transform_ != null) transform_.localPosition = value; }
      }

      public Quaternion rotation
      {
        get { return (transform_ != null) ? transform_.localRotation : Quaternion.identity; }
        set { if (transform_ != null) transform_.localRotation = value; }
      }

      public Vector3 scale
      {
        get { return (transform_ != null) ? transform_.localScale : Vector3.one; }
        set { if (transform_ != null) transform_.localScale = value; }
      }

      /// <summary>
      /// Destroys the sprite's game object and clears both references, so later calls do nothing.
      /// </summary>
      public void Destroy()
      {
        if (sprite_ != null)
        {
          UnityEngine.Object.Destroy(sprite_.gameObject);
          sprite_ = null;
          transform_ = null;
        }
      }
    }
  }
}
