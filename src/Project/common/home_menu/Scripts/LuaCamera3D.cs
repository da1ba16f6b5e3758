/*
 * Exposes a camera's transform to Lua as HomeMenu.Camera3D. The position, rotation and scale
 * properties read and write the transform's local values, and the transform is cached once in the
 * constructor.
 */
using UnityEngine;

[UniLuaBinder.Class("HomeMenu.Camera3D")]
public class HomeMenuLuaCamera3D : LuaTransformInterface 
{
	/// <summary>
	/// This field is public so that the Lua character wrappers can aim heads and eyes at the
	/// camera's transform.
	/// </summary>
	public UnityEngine.Camera	camera_3d_;
	private UnityEngine.Transform 	transform_;
	
	public HomeMenuLuaCamera3D( UnityEngine.Camera camera_3d )
	{
		this.camera_3d_					= camera_3d;
		this.transform_					= this.camera_3d_.transform;
	}

	public UnityEngine.Vector3 position
	{
		set	{ transform_.localPosition = value; }
		get { return transform_.localPosition; }
	}
	public UnityEngine.Quaternion rotation
	{
		set { transform_.localRotation = value; }
		get { return transform_.localRotation; }
	}
	public UnityEngine.Vector3 scale
	{
		set	{ transform_.localScale = value; }
		get { return transform_.localScale; }
	}
}
