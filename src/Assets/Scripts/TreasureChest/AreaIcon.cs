/*
 * Builds one area icon from a Parameter. It loads sprites from the two atlases, positions the
 * object, and shows either a key counter or a lock, arrow and effect set, depending on area_type.
 * Setup must run first, because it fills area_id and area_type and wires the button to the
 * caller's click callback. After that, SetButtonEnable toggles whether the icon can be clicked and
 * shows the lock icon while it is disabled, and StartOpenEffect hands off to the attached
 * AreaOpenEffect.
 */
using UnityEngine;
using Common;

namespace TreasureChest
{
	/// <summary>
	/// 宝箱地域アイコン.
	/// </summary>
	public class AreaIcon : MonoBehaviour
	{
		[SerializeField]
		private UISprite object_sprite_ = null;
		[SerializeField]
		private UIButton button_ = null;
		[SerializeField]
		private UILabel area_name_ = null;
		[SerializeField]
		private UILabel key_number_ = null;
		[SerializeField]
		private AreaTime open_time_ = null;
		[SerializeField]
		private UISprite key_icon_ = null;
		[SerializeField]
		private UISprite window_ = null;
		[SerializeField]
		private UISprite lock_icon_ = null;
		[SerializeField]
		private UISprite arrow_ = null;
		[SerializeField]
		private UISprite effect0_ = null;
		[SerializeField]
		private UISprite effect1_ = null;
		[SerializeField]
		private AreaOpenEffect area_open_effect_ = null;

		[SerializeField]
		private string key_sprite_name_ = null;
		[SerializeField]
		private string lock_sprite_name_ = null;
		[SerializeField]
		private string window_sprite_name_ = null;
		[SerializeField]
		private string arrow_sprite_name_ = null;
		[SerializeField]
		private string effect0_sprite_name_ = null;
		[SerializeField]
		private string effect1_sprite_name_ = null;

		/// <summary>
		/// key_number_ text uses the normal color while the key count is below the limit and the
		/// full color once it reaches or passes it.
		/// </summary>
		[SerializeField]
		private Color key_number_normal_color_;
		[SerializeField]
		private Color key_number_full_color_;

		/// <summary>
		/// 地域ID
		/// </summary>
		/// <value>地域ID</value>
		public int area_id { get; private set; }

		/// <summary>
		/// 地域タイプ
		/// </summary>
		public int area_type { get; private set; }

		/// <summary>
		/// 開放時間
		/// </summary>
		/// <value>開放時間</value>
		public AreaTime open_time
		{
			// Exposed so other code can drive the timer widget; Setup hides it for every area_type
			// except 1.
			get { return this.open_time_; }
		}

		/// <summary>
		/// 設定を行う.
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="click_event">クリックした時のイベント</param>
		public void Setup(Parameter parameter, System.Action<AreaIcon> click_event)
		{
			// 地域のオブジェクト
			this.SetSprite(this.object_sprite_, parameter.atlas_icon, parameter.object_sprite_name);

			// 位置を設定
			this.gameObject.transform.localPosition = parameter.position;

			// 地域ID
			this.area_id = parameter.area_id;

			// 地域タイプ
			this.area_type = parameter.area_type;

			// 地域の解放条件
			switch (parameter.area_type) {
			// Handles every area_type other than 1, including 0: it shows the key icon and count
			// text and hides the open-time display.
			default:
				this.SetSprite(this.key_icon_, parameter.atlas, this.key_sprite_name_);
				this.key_number_.text = parameter.key_number;
				// With key_now 2 and key_max 3 the count uses the normal color; with 3 of 3, or
				// any key_now above key_max, it uses the full color.
				this.key_number_.color = (parameter.key_now < parameter.key_max) ? this.key_number_normal_color_ : this.key_number_full_color_;
				this.open_time_.gameObject.SetActive(false);
				break;
			// Type 1 loads the lock, arrow and both effect sprites and hides the key widgets;
			// open_time_ keeps whatever active state it already had.
			case 1:
				this.SetSprite(this.lock_icon_, parameter.atlas, this.lock_sprite_name_);
				this.key_icon_.gameObject.SetActive(false);
				this.key_number_.gameObject.SetActive(false);
				this.SetSprite(this.arrow_, parameter.atlas, this.arrow_sprite_name_);
				this.SetSprite(this.effect0_, parameter.atlas, this.effect0_sprite_name_);
				this.SetSprite(this.effect1_, parameter.atlas, this.effect1_sprite_name_);
				break;
			}

			// ロック
			this.lock_icon_.gameObject.SetActive(false);

			// ウインドウ
			this.SetSprite(this.window_, parameter.atlas, this.window_sprite_name_);

			// 地域名
			this.area_name_.text = parameter.area_name;

			// EventDelegate.Set replaces any earlier onClick delegates, so calling Setup again
			// rebinds the button instead of stacking callbacks; the icon passes itself so one
			// handler can serve many icons.
			EventDelegate.Set(this.button_.onClick, () => {
				click_event(this);
			});

		}

		/// <summary>
		/// ボタンを有効化するかを設定する.
		/// </summary>
		/// <param name="enable">有効の状態</param>
		public void SetButtonEnable(bool enable)
		{
			// The lock icon is always the inverse of the button state, so this overrides the lock
			// hiding done in Setup.
			this.button_.isEnabled = enable;
			this.lock_icon_.gameObject.SetActive(!enable);
		}

		/// <summary>
		/// エフェクトの開始
		/// </summary>
		public void StartOpenEffect()
		{
			this.area_open_effect_.StartEffect();
		}

		/// <summary>
		/// アトラスから指定した画像を取得する
		/// </summary>
		/// <param name="atlas">アトラス</param>
		/// <param name="sprite_name">スプライト名称</param>
		private void SetSprite(UISprite sprite, UIAtlasListData atlas, string sprite_name)
		{
			// The atlas is found by indexing UIAtlasListData with the sprite name, so that name
			// must be a key in the list; MakePixelPerfect then resizes the widget to the sprite's
			// native size.
			sprite.atlas = atlas[sprite_name];
			sprite.spriteName = sprite_name;
			sprite.MakePixelPerfect();
		}

		/// <summary>
		/// 地域のアイコンを生成するために必要なパラメータ
		/// </summary>
		public class Parameter
		{
			/// <summary>
			/// アトラス
			/// </summary>
			public UIAtlasListData atlas { get; set; }
			/// <summary>
			/// アイコンアトラス
			/// </summary>
			public UIAtlasListData atlas_icon { get; set; }
			/// <summary>
			/// スプライト名
			/// </summary>
			public string object_sprite_name { get; set; }
			/// <summary>
			/// 位置
			/// </summary>
			public Vector3 position { get; set; }
			/// <summary>
			/// 地域ID
			/// </summary>
			/// <value>地域ID.</value>
			public int area_id { get; set; }
			/// <summary>
			/// 地域タイプ
			/// </summary>
			public int area_type { get; set; }
			/// <summary>
			/// 地域名
			/// </summary>
			public string area_name { get; set; }
			/// <summary>
			/// ガチャキーの所持数
			/// </summary>
			public string key_number { get; set; }
			/// <summary>
			/// 現在のガチャキーの所持数
			/// </summary>
			public int key_now { get; set; }
			/// <summary>
			/// ガチャキーの所持数上限
			/// </summary>
			public int key_max { get; set; }
		}
	}
}
