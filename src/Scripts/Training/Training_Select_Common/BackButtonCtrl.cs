using System;
using UnityEngine;

namespace TrainingSelect_Common
{
	/// <summary>
	/// 修業選択の戻るボタン
	/// </summary>
	public class BackButtonCtrl : MonoBehaviour
	{
		public UIButton GetButtonCtrl
		{
			get { return GetComponent<UIButton>(); }
		}

		/// <summary>
		/// 押したときの処理を登録する(in_disable: 戻るを禁止する)
		/// </summary>
		public void onPush( Action in_env, bool in_disable )
		{
			GetButtonCtrl.isEnabled = !in_disable;
			EventDelegate.Set( GetButtonCtrl.onClick, () =>
			{
				if( in_env != null ) in_env();
			} );
		}
	}
}
