/*
 * Drives the home button: onPush makes a click play the select sound, run the caller's cleanup and
 * then move to the home menu scene, while Initialize removes that click handling.
 */
using System;
using UnityEngine;

namespace TrainingSelect_Common
{
	/// <summary>
	/// 修業選択のホームボタン(押すと後始末をしてホームへ戻る)
	/// </summary>
	public class HomeButtonCtrl : MonoBehaviour
	{
		public UIButton GetButtonCtrl
		{
			get { return GetComponent<UIButton>(); }
		}

		/// <summary>
		/// 押したときの後始末を登録する
		/// </summary>
		public void onPush( Action in_env = null )
		{
			EventDelegate.Set( GetButtonCtrl.onClick, () =>
			{
				GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
				// The cleanup runs before the scene change is requested.
				if( in_env != null ) in_env();
				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
			} );
		}

		/// <summary>
		/// 押したときの処理を外す
		/// </summary>
		public void Initialize()
		{
			GetButtonCtrl.onClick.Clear();
		}

		/// <summary>
		/// 出現するときの移動先・移動元と、今の位置
		/// </summary>
		public void SetLeanTweenMoveLocalTo( Vector3 to )
		{
			// These setters need a LeanTweenMoveLocal component on the same object.
			GetComponent<LeanTweenMoveLocal>().to = to;
		}

		public void SetLeanTweenMoveLocalBaseVec( Vector3 base_vec )
		{
			GetComponent<LeanTweenMoveLocal>().base_vec = base_vec;
		}

		public void SetPosition( Vector3 pos )
		{
			transform.localPosition = pos;
		}
	}
}
