/// <summary>
/// Read-write position, rotation and scale, the three parts of a transform.
/// </summary>
public interface LuaTransformInterface
{
	UnityEngine.Vector3 position
	{
		get;
		set;
	}
	
	UnityEngine.Quaternion rotation
	{
		get;
		set;
	}
	
	UnityEngine.Vector3 scale
	{
		get;
		set;
	}
}
