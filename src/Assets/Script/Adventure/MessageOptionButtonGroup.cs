/*
 * Holds a list of option-screen buttons assigned in the Inspector and switches all of them between
 * pressable and not pressable at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// オプション画面のボタンのまとまり
	/// </summary>
	public class MessageOptionButtonGroup : MonoBehaviour
	{
		[SerializeField]
		private List<ButtonBase> button_list_ = new List<ButtonBase>();

		/// <summary>
		/// ボタンをまとめて押せる・押せないにする
		/// </summary>
		public void SetButtonEnable( bool is_enable )
		{
			// An empty list does nothing.
			foreach( ButtonBase button in button_list_ )
			{
				button.SetEnable( is_enable );
			}
		}
	}
}
