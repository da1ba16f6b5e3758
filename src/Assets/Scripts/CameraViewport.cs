/*
 * Letterboxes or pillarboxes the attached camera to keep a 16:9 view, computing the viewport rect
 * once in Awake from the screen size.
 */
using UnityEngine;

/// <summary>
/// 3Dカメラのレンダリング画面アスペクト比を調節します
/// カメラごとに調節をかけたい場合に使います
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraViewport : MonoBehaviour
{
	/// <summary>
	/// ユーザーが設定した基準の解像度(パースの調節によく使われます。2016年6月想定では720を基準にしてます。)
	/// </summary>
	const float SCREEN_WIDTH  = 1280;
	const float SCREEN_HEIGHT = 720;


	private Camera camera_;

	private float aspect_ = 16.0f / 9.0f;


	private void Awake()
	{
		this.camera_ = GetComponent<Camera>();
		UpdateAspectRatio();
	}

	/// <summary>
	/// アスペクト比を設定します
	/// </summary>
	private void UpdateAspectRatio()
	{
		float screen_aspect = (float)Screen.width / Screen.height;

		// Example: a 4:3 screen gives 1.333 / 1.778 = 0.75, so the rect is full width and 0.75
		// high, starting at y 0.125. A wider screen uses the inverse ratio for a centred,
		// narrower, full-height rect.
		float scale_height = screen_aspect / this.aspect_;

		if(scale_height < 1.0f)
		{
			this.camera_.rect = new Rect(0.0f, (1.0f - scale_height) / 2.0f, 1.0f, scale_height);
		}
		else
		{
			scale_height = 1.0f / scale_height;
			this.camera_.rect = new Rect((1.0f - scale_height) / 2.0f, 0.0f, scale_height, 1.0f);
		}
	}
}
