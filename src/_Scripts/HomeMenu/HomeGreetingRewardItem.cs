/*
 * Sets up one reward row for the bonus-point reward. It switches the icon to the bonus-point
 * category and writes a Japanese message with the point count into the label.
 */
using System;
using UnityEngine;
namespace HomeMenu
{
	public class HomeGreetingRewardItem : MonoBehaviour
	{

		[SerializeField]				UILabel				    label_;						//< ラベル
		[SerializeField]				Common.ItemIcon		    kizuna_icon_;			   	//< アイテムアイコン

		//============================================================
		//対象の説明文を設定(絆)
		//============================================================
		public void setKizunaRewardLabel(int in_count){
			kizuna_icon_.chanageIcon(Common.ItemIcon.ItemCategory.BonusPoint, 0);
			// The count goes in as plain text, so 30 gives 『絆』を30pt入手しました！, and zero or negative
			// values are shown the same way.
			label_.text = String.Format("『絆』を{0}pt入手しました！", in_count );
		}

	}
}
