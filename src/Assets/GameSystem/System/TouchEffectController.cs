using UnityEngine;

/// <summary>
/// タッチした位置に出すエフェクトの管理
/// </summary>
public class TouchEffectController : MonoBehaviour
{
	private Camera camera_;

	/// <summary>
	/// エフェクトを出すUIカメラの設定
	/// </summary>
	public void Init( Camera camera )
	{
		camera_ = camera;
	}
}
