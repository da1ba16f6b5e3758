/*
 * Exposes a battle character to Lua, mapping position, rotation and scale onto its local transform
 * and forwarding visibility, alpha, animation and voice calls.
 */
using UnityEngine;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.Character")]
    public class Character : LuaTransformInterface
    {
      private Battle.Character instance_;

      public Character(Battle.Character instance)
      {
        instance_ = instance;
      }

      public Vector3 position
      {
        get { return instance_.transform.localPosition; }
        set { instance_.transform.localPosition = value; }
      }

      public Quaternion rotation
      {
        get { return instance_.transform.localRotation; }
        set { instance_.transform.localRotation = value; }
      }

      public Vector3 scale
      {
        get { return instance_.transform.localScale; }
        set { instance_.transform.localScale = value; }
      }

      public bool visible
      {
        get { return instance_.visible; }
        set { instance_.visible = value; }
      }

      public float alpha
      {
        get { return instance_.alpha; }
        set { instance_.alpha = value; }
      }

      public Definitions.CharacterID character_id
      {
        get { return instance_.character_id; }
      }

      public int party_index
      {
        get { return instance_.party.index; }
      }

      public Model extra_model
      {
        // A new wrapper is created on every read.
        get { return new Model(instance_.extra_model); }
      }

      /// <summary>
      /// Hidden from Lua; C# callers such as Effect.AttachToCharacter use it to reach the
      /// underlying character's locators.
      /// </summary>
      [NotBind]
      public Battle.Character instance
      {
        get { return instance_; }
      }

      public void PlayAnimation(string name)
      {
        instance_.PlayAnimation(name);
      }

      public bool IsLastPlayAnimationPlaying()
      {
        return instance_.IsLastPlayAnimationPlaying();
      }

      public CriSource PlayVoice(string name)
      {
        return new CriSource(instance_.PlayVoice(name));
      }
    }
  }
}
