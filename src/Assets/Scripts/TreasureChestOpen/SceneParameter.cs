using UnityEngine;

namespace TreasureChestOpen
{
	public class SceneParameter
	{
		/// <summary>
		/// 要求クエストID
		/// </summary>
		public int event_id_;

		public WebClient.Struct.TreasureBox treasure_box_;

		/// <summary>
		/// 現在選択中の宝箱画像
		/// </summary>
		public int current_treasure_ = 0;
		/// <summary>
		/// 次遷移先クエスト開始情報
		/// </summary>
		public WebClient.API.questNextRespons questNextRespons_;
		/// <summary>
		/// 宝箱プロップ宝箱絵柄名リスト
		/// </summary>
		public int[] treasure_image_no_;
	}
}
