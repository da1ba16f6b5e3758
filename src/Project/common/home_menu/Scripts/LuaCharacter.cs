/*
 * Lua proxy for a HomeMenu.Character, created by that class's constructor and bound as
 * HomeMenu.Character. Every member goes through the wrapped Character on each call, so it uses
 * whatever controller and transform SetCharacter last stored; both are null before then. Transform
 * writes act on the controller's own transform, and position or rotation writes also reset
 * springs. The look methods set a head or eye target and switch looking on.
 */
namespace HomeMenu.Lua
{
  [UniLuaBinder.Class("HomeMenu.Character")]
  public class Character : LuaTransformInterface
  {
    private HomeMenu.Character instance_;

    public Character( HomeMenu.Character instance )
    {
      this.instance_ = instance;
    }

    public UnityEngine.Vector3 position
    {
      // instance_.transform is read on every access rather than cached, so a proxy created before
      // SetCharacter still reaches the character once it has been set.
      set { instance_.transform.localPosition = value; instance_.chara_controller.ResetSpring(); }
      get { return instance_.transform.localPosition; }
    }
    public UnityEngine.Quaternion rotation
    {
      set { instance_.transform.localRotation = value; instance_.chara_controller.ResetSpring(); }
      get { return instance_.transform.localRotation; }
    }
    public UnityEngine.Vector3 scale
    {
      set { instance_.transform.localScale = value; }
      get { return instance_.transform.localScale; }
    }

    public CharaController chara_controller
    {
      get { return this.instance_.chara_controller; }
    }

    public bool visible
    {
      set { this.instance_.chara_controller.gameObject.SetActive( value ); }
      get { return this.instance_.chara_controller.gameObject.activeSelf; }
    }

    /// <summary>
    /// NotBind keeps this accessor out of Lua. C# members such as LookHeadCharacter use it to reach
    /// another proxy's character.
    /// </summary>
    [UniLuaBinder.NotBind]
    public HomeMenu.Character instance
    {
      get { return this.instance_; }
    }

    public void PlayAnimation( string name )
    {
      instance_.chara_controller.PlayAnimation( name );
    }

    public void ChangeFace( string name )
    {
      instance_.chara_controller.ChangeFace( name );
    }

    public void LookHeadCamera( HomeMenuLuaCamera3D camera, bool immediate=false )
    {
      this.instance_.chara_controller.SetHeadTarget( camera.camera_3d_.transform );
      this.instance_.chara_controller.LookHeadTarget( true, immediate );
    }

    public void LookEyeCamera( HomeMenuLuaCamera3D camera, bool immediate=false )
    {
      this.instance_.chara_controller.SetEyeTarget( camera.camera_3d_.transform );
      this.instance_.chara_controller.LookEyeTarget( true, immediate );
    }

    public void LookHeadPosition( UnityEngine.Vector3 position, bool immediate=false )
    {
      this.instance_.chara_controller.SetHeadTarget( position );
      this.instance_.chara_controller.LookHeadTarget( true, immediate );
    }

    public void LookEyePosition( UnityEngine.Vector3 position, bool immediate=false )
    {
      this.instance_.chara_controller.SetEyeTarget( position );
      this.instance_.chara_controller.LookEyeTarget( true, immediate );
    }

    public void LookHeadCharacter( Character target, bool immediate=false )
    {
      // The target must be a proxy whose character has already been set, because its controller's
      // head is read here.
      this.instance_.chara_controller.SetHeadTarget( target.instance.chara_controller.GetHead().transform );
      this.instance_.chara_controller.LookHeadTarget( true, immediate );
    }

    public void LookEyeCharacter( Character target, bool immediate=false )
    {
      this.instance_.chara_controller.SetEyeTarget( target.instance.chara_controller.GetHead().transform );
      this.instance_.chara_controller.LookEyeTarget( true, immediate );
    }

    public void NoLookHead( bool immediate=false )
    {
      // Switches head look-at off without setting a new target.
      this.instance_.chara_controller.LookHeadTarget( false, immediate );
    }

    public void NoLookEye( bool immediate=false )
    {
      this.instance_.chara_controller.LookEyeTarget( false, immediate );
    }
  }
}
