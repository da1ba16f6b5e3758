/*
 * A titled group of cheer target items laid out in a grid. addItem parents each item to the grid,
 * resets its scale and records its CheerTargetItem. reposition lays the grid out again.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TeamEdit
{
	public class CheerCharacterInformationWindowItem : MonoBehaviour
	{
		//	----------------------------------------------
		//	public

		//	タイトルセット
		public void setWindowTitle( string in_title )
		{
			title_.text = in_title;
		}

		//	アイテムの追加
		public void addItem( Transform in_item )
		{
			container.AddChild(in_item);
			in_item.localScale = Vector3.one;
			// GetComponent returns null when the item has no CheerTargetItem, and that null is
			// still added to the list.
			cheer_item_list_.Add( in_item.GetComponent<CheerTargetItem>());
		}

		//	ポジションの調整
		public void reposition()
		{
			// The grid is only laid out again when this is called, so it should follow a batch of
			// addItem calls.
			container.Reposition();
		}


		//	----------------------------------------------
		//	private 変数
		
		// 全体のタイトル表示文字用ラベル
		[SerializeField]
		private UILabel title_ = null;

		// CheerTargetItemをグループで持つ
		[SerializeField]
		private UIGrid container = null;

		//	spawnPoolで生成されたリストの本体管理を自分ですると解放必須
		private List<CheerTargetItem> cheer_item_list_ = new List<CheerTargetItem>();

	}
}
