using UnityEngine;
using Common;

namespace TreasureChest
{
	/// <summary>
	/// 交換所交換ポイントの表示
	/// </summary>
	public class ExchangeInfo : MonoBehaviour
	{
		/// <summary>
		/// 背景
		/// </summary>
		[SerializeField] private UISprite bg_ = null;

		/// <summary>
		/// アビリティアイコン
		/// </summary>
		[SerializeField] private UISprite normal_icon_ = null;

		/// <summary>
		/// レアアイコン
		/// </summary>
		[SerializeField] private UISprite rare_icon_ = null;

		/// <summary>
		/// ボタンスプライト
		/// </summary>
		[SerializeField] private UISprite button_sprite_ = null;

		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField] private UIButton button_ = null;

		/// <summary>
		/// アビリティポイント
		/// </summary>
		[SerializeField] private UILabel normal_num_ = null;

		/// <summary>
		/// レアポイント
		/// </summary>
		[SerializeField] private UILabel rare_num_ = null;

		public UISprite bg {
			get { return this.bg_; }
		}

		public UISprite normal_icon {
			get { return this.normal_icon_; }
		}

		public UISprite rare_icon {
			get { return this.rare_icon_; }
		}

		public UISprite button_sprite {
			get { return this.button_sprite_; }
		}

		public void Setup(int normal_point, int rare_point)
		{
			this.normal_num_.text = normal_point.ToString("#,0");
			this.rare_num_.text = rare_point.ToString("#,0");
		}

		/// <summary>
		/// アトラスから指定した画像を取得する
		/// </summary>
		/// <param name="atlas">アトラス</param>
		/// <param name="sprite_name">スプライト名称</param>
		public void SetSprite(UISprite sprite, UIAtlasListData atlas, string sprite_name)
		{
			sprite.atlas = atlas[sprite_name];
			sprite.spriteName = sprite_name;
		}

		/// <summary>
		/// UIを表示する
		/// </summary>
		public void ShowUI()
		{
			this.GetComponent<MenuUIBase> ().showUI (()=>
				{
					this.button_.isEnabled = true; 
				});
		}

		/// <summary>
		/// UIを非表示にする
		/// </summary>
		public void HideUI()
		{
			this.button_.isEnabled = false;
			this.GetComponent<MenuUIBase> ().hideUI (null);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			this.button_.isEnabled = false;
		}
	}
}
