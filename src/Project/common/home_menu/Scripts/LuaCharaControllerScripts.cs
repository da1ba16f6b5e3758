/// <summary>
/// Lua binding for a CharaController under the name HomeMenu.Character. Its transform members act
/// on the controller's parent, not on the controller itself. Writing position or rotation also
/// calls ResetSpring, while writing scale does not. The look methods set a head or eye target,
/// taken from a camera, a world point or another character's head, and then switch looking on. The
/// NoLook methods switch it off.
/// </summary>
[UniLuaBinder.Class("HomeMenu.Character")]
public class HomeMenuLuaCharacter : LuaTransformInterface 
{
	private CharaController	chara_controller_		= null;
	private UnityEngine.Transform 	transform_				= null;

	public HomeMenuLuaCharacter( CharaController chara_controller )
	{
		this.chara_controller_	= chara_controller;
		// The parent transform is cached, so position, rotation and scale move the holder the
		// model sits in.
		this.transform_			= this.chara_controller_.transform.parent;
	}

	public UnityEngine.Vector3 position
	{
		set	{ transform_.localPosition = value; chara_controller_.ResetSpring(); }
		get { return transform_.localPosition; }
	}
	public UnityEngine.Quaternion rotation
	{
		set { transform_.localRotation = value; chara_controller_.ResetSpring(); }
		get { return transform_.localRotation; }
	}
	public UnityEngine.Vector3 scale
	{
		set	{ transform_.localScale = value; }
		get { return transform_.localScale; }
	}

	public CharaController chara_controller
	{
		get { return this.chara_controller_; }
	}

	public bool visible
	{
		set { this.chara_controller_.gameObject.SetActive( value ); }
		get { return this.chara_controller_.gameObject.activeSelf; }
	}
	public void PlayAnimation( string name )
	{
		chara_controller_.PlayAnimation( name );
	}

	public void ChangeFace( string name )
	{
		chara_controller_.ChangeFace( name );
	}


	public void LookHeadCamera( HomeMenuLuaCamera3D camera, bool immediate=false )
	{
		this.chara_controller_.SetHeadTarget( camera.camera_3d_.transform );
		this.chara_controller_.LookHeadTarget( true, immediate );
	}

	public void LookEyeCamera( HomeMenuLuaCamera3D camera, bool immediate=false )
	{
		this.chara_controller_.SetEyeTarget( camera.camera_3d_.transform );
		this.chara_controller_.LookEyeTarget( true, immediate );
	}
	
	public void LookHeadPosition( UnityEngine.Vector3 position, bool immediate=false )
	{
		this.chara_controller_.SetHeadTarget( position );
		this.chara_controller_.LookHeadTarget( true, immediate );
	}
	
	public void LookEyePosition( UnityEngine.Vector3 position, bool immediate=false )
	{
		this.chara_controller_.SetEyeTarget( position );
		this.chara_controller_.LookEyeTarget( true, immediate );
	}

	public void LookHeadCharacter( HomeMenuLuaCharacter target, bool immediate=false )
	{
		// The other wrapper's private controller is reachable here because both are the same
		// class.
		this.chara_controller_.SetHeadTarget( target.chara_controller_.GetHead().transform );
		this.chara_controller_.LookHeadTarget( true, immediate );
	}
	
	public void LookEyeCharacter( HomeMenuLuaCharacter target, bool immediate=false )
	{
		this.chara_controller_.SetEyeTarget( target.chara_controller_.GetHead().transform );
		this.chara_controller_.LookEyeTarget( true, immediate );
	}

	public void NoLookHead( bool immediate=false )
	{
		// immediate is passed through unchanged, and CharaController decides what it does.
		this.chara_controller_.LookHeadTarget( false, immediate );
	}
	
	public void NoLookEye( bool immediate=false )
	{
		this.chara_controller_.LookEyeTarget( false, immediate );
	}
}
