using UnityEngine;

namespace TreasureChestOpen
{
	/// <summary>
	/// 宝箱ボタン
	/// </summary>
	public class TreasureChestButton : MonoBehaviour
	{
		/// <summary>
		/// 【Editor用】宝箱画像
		/// </summary>
		[SerializeField]
		private UITexture texture_;
		public UITexture texture { get { return this.texture_; } }

		/// <summary>
		/// 【Editor用】ボタン
		/// </summary>
		[SerializeField]
		private UIButton button_;
		public UIButton button { get { return this.button_; } }

		/// <summary>
		/// ID
		/// </summary>
		public int id { get; set; }

		/// <summary>
		/// クリックイベント
		/// </summary>
		public void SetClickEvent(System.Action<int> click_event)
		{
			EventDelegate.Set(this.button_.onClick, () => { click_event(this.id); });
		}

		/// <summary>
		/// 有効選択した事による設定 
		/// </summary>
		/// <param name="is_select"></param>
		public void Select(bool is_select)
		{
			this.button_.isEnabled = !is_select;
		}
	}
}
