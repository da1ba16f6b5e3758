using UnityEngine;

/// <summary>
/// 常駐するUIのルート(ポップアップ等の親)
/// </summary>
public class SystemUI : MonoBehaviour
{
	[SerializeField]
	private Camera system_camera_;

	/// <summary>
	/// UI用カメラ
	/// </summary>
	public Camera system_camera
	{
		get { return system_camera_; }
	}
}
