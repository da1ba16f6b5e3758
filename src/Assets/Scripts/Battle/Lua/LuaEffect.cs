/*
 * Exposes a spawned effect to Lua. Its transform properties fall back to identity values when
 * there is no effect, it can be despawned once, and it can be attached to a character or weapon
 * locator.
 */
using UnityEngine;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.Effect")]
    public class Effect : LuaTransformInterface
    {
      private EffectObject effect_;
      private Transform transform_;

      /// <summary>
      /// The transform is cached at construction, so the transform properties work while the effect
      /// exists and fall back to defaults after Destroy.
      /// </summary>
      public Effect(EffectObject effect)
      {
        effect_ = effect;
        if (effect != null)
        {
          transform_ = effect_.transform;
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

      public void Destroy()
      {
        if (effect_ != null)
        {
          effect_.Despawn();
          effect_ = null;
          transform_ = null;
        }
      }

      public void AttachToCharacter(Character lua_character, int locator_id, string path)
      {
        // locator_id is cast directly to the ModelLocator enum.
        AttachTo(lua_character.instance.GetLocatorTransform((ModelLocator)locator_id), path);
      }

      public void AttachToCharacterWeapon(Character lua_character, int locator_id, string path)
      {
        AttachTo(lua_character.instance.GetWeaponLocatorTransform((ModelLocator)locator_id), path);
      }

      private void AttachTo(Transform trans, string path)
      {
        if (trans != null)
        {
          // path is optional. When the child it names cannot be found, the effect attaches to the
          // locator itself.
          if(!string.IsNullOrEmpty(path))
          {
            var find_trans = trans.Find(path);
            if(find_trans != null)
            {
              trans = find_trans;
            }
          }

          if (transform_ != null)
          {
            // Parents without keeping world position and resets the local transform, so the effect
            // sits exactly on the attach point.
            transform_.SetParent(trans, false);
            transform_.localPosition = Vector3.zero;
            transform_.localRotation = Quaternion.identity;
            transform_.localScale = Vector3.one;
          }
        }
      }
    }
  }
}
