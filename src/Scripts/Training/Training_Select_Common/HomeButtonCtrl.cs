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
				if( in_env != null ) in_env();
				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
			} );
		}
	}
}
