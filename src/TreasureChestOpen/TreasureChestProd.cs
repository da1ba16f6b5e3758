/*
 * Runs a treasure-chest selection screen. ShowSelect turns on the UI and effect roots and starts
 * SetupCoroutine, which loads a background texture from an asset bundle, builds three chest
 * buttons in the treasure_root_ slots and then loads each chest's texture one at a time. When all
 * of that is done it hides the loading indicator, fades in, plays the background music and reveals
 * the chests. Chest ids are 1-based and follow the order of treasure_list_, and clicks report
 * those ids through ClickEvent. ReleaseProd destroys the chests and empties the list, so the next
 * ShowSelect builds new ones. The remaining members expose inspector-wired buttons, messages and
 * windows to outside code.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TreasureChestOpen
{
	/// <summary>
	/// 宝箱演出
	/// </summary>
	public class TreasureChestProd : MonoBehaviour
	{
		/// <summary>
		/// 【Eeditor用】ルート
		/// </summary>
		[SerializeField]
		private GameObject effect_root_;

		/// <summary>
		/// 【Editor用】UIルート
		/// </summary>
		[SerializeField]
		private GameObject ui_root_;

		/// <summary>
		/// 【Eeditor用】宝画像位置
		/// </summary>
		[SerializeField]
		private Transform[] treasure_root_;

		/// <summary>
		/// 【Eeditor用】背景画像
		/// </summary>
		[SerializeField]
		private UITexture effect_bg_;

		/// <summary>
		/// 【Eeditor用】宝箱ボタンのプレハブ
		/// </summary>
		[SerializeField]
		private Transform treasure_chest_button_prefab_;

		/// <summary>
		/// 【Eeditor用】獲得した宝を表示するウィンドウ
		/// </summary>
		[SerializeField]
		private GetItemWindow get_item_window_;

		/// <summary>
		/// 【Editor用】OKボタン
		/// </summary>
		[SerializeField]
		private UIButton ok_button_ = null;
		public UIButton ok_button { get { return this.ok_button_; } }

		/// <summary>
		/// 【Editor用】まとめて開くボタン
		/// </summary>
		[SerializeField]
		private UIButton full_open_button_ = null;
		public UIButton full_open_button { get { return this.full_open_button_; } }

		/// <summary>
		/// 【Editor用】購入ボタン
		/// </summary>
		[SerializeField]
		private UIButton shop_button_ = null;
		public UIButton shop_button { get { return this.shop_button_; } }

		/// <summary>
		/// 【Editor用】中央に出てくるOKボタン
		/// </summary>
		[SerializeField]
		private UIButton center_ok_button_ = null;
		public UIButton center_ok_button { get { return this.center_ok_button_; } }

		/// <summary>
		/// 【Editor用】適用法ボタンのプレハブ
		/// </summary>
		[SerializeField]
		private GameObject legal_popup_prefab_;

		/// <summary>
		/// 【Editor用】上部UI
		/// </summary>
		[SerializeField]
		private Common.MenuUIBase top_ui_;

		/// <summary>
		/// 【Editor用】タイトル
		/// </summary>
		[SerializeField]
		private GameObject title_;

		/// <summary>
		/// 【Editor用】アルファ値
		/// </summary>
		[SerializeField]
		private TweenAlpha fade_alpha_ = null;
		public TweenAlpha fade_alpha { get { return this.fade_alpha_; } } 

		/// <summary>
		/// 【Editro用】すべて開くボタンを押した時のメッセージ
		/// </summary>
		[SerializeField, TextArea(2, 3)]
		private string full_open_confirm_message_;
		public string full_open_confirm_message { get { return full_open_confirm_message_; } }

		/// <summary>
		/// 【Editro用】
		/// </summary>
		[SerializeField, TextArea(2, 3)]
		private string full_open_shortage_message_;
		public string full_open_shortage_message { get { return full_open_shortage_message_; } }

		/// <summary>
		/// 【Editor用】 宝箱ポップアップ
		/// </summary>
		[SerializeField]
		private TreasurePopUpWindow treasure_popup_window_;
		public TreasurePopUpWindow treasure_popup_window { get { return treasure_popup_window_; } }

		/// <summary>
		/// 【Editor用】宝箱の画像のプレファブ
		/// </summary>
		[SerializeField]
		private TreasureItemIcon item_icon_prefab_;

		/// <summary>
		/// 現在選ばれている宝箱アイテムのID
		/// </summary>
		public int current_treasure_id { get; set; }

		/// <summary>
		/// 石を使って引くか
		/// </summary>
		public bool use_stone { get; set; }

		/// <summary>
		/// 宝箱の画像Noの配列
		/// </summary>
		private int[] treasure_image_no_ = null;
		/// <summary>
		/// Gives the image number for each chest slot in list order. If it is still null when setup
		/// runs, it is filled with a shuffle of 1, 2, 3. Its length sets how many chest textures
		/// setup loads.
		/// </summary>
		public int[] treasure_image_no
		{
			get
			{
				return this.treasure_image_no_;
			}
			set
			{
				this.treasure_image_no_ = value;
			}
		}

		/// <summary>
		/// 宝箱のオブジェクト
		/// </summary>
		private List<TreasureChestButton> treasure_list_ = new List<TreasureChestButton>();

		/// <summary>
		/// 獲得物ポップアップ
		/// </summary>
		public GetItemWindow get_item_window { get { return this.get_item_window_; } }

		/// <summary>
		/// 次へをクリックしたか？
		/// </summary>
		public bool click_ok { get; set; }

		/// <summary>
		/// 宝箱を選択した時によばれる
		/// </summary>
		public System.Action FinishEvent = null;

		/// <summary>
		/// Receives the 1-based id of a clicked chest. Each chest's click action invokes it
		/// directly, so it must be assigned before any chest is clicked.
		/// </summary>
		public System.Action<int> ClickEvent = null;
		
		/// <summary>
		/// 結果表示
		/// </summary>
		/// <param name="prev_id">前の宝箱ID</param>
		/// <param name="after_id">後の宝箱ID</param>
		public void ShowSelect(int prev_id, int after_id)
		{
			// The roots and background are enabled before setup starts. The chests themselves stay
			// inactive until every texture has loaded.
			ui_root_.SetActive(true);
			effect_root_.SetActive(true);
			effect_bg_.gameObject.SetActive(true);
			top_ui_.showUI();

			// ShowSelect returns at once. Chests are added to treasure_list_ only after the
			// background bundle's callback has run.
			StartCoroutine(SetupCoroutine());
		}

		/// <summary>
		/// リリース
		/// </summary>
		public void ReleaseProd()
		{
			// After this, SelectTreasure, EnableTreasureButton and CreateItemIcon see no chests
			// until the next setup builds them again.
			this.effect_bg_.mainTexture = null;
			foreach (TreasureChestButton treasure in this.treasure_list_)
			{
				GameObject.Destroy(treasure.gameObject);
			}
			treasure_list_.Clear();
		}

		/// <summary>
		/// 宝箱選択
		/// </summary>
		/// <param name="select_id">選択ID</param>
		public void SelectTreasure(int select_id)
		{
			this.current_treasure_id = select_id;

			// Ids start at 1 and follow list order. With select_id 2, only the second chest gets
			// Select(true); a value outside 1..count deselects every chest.
			int id = 1;
			foreach(TreasureChestButton treasure in this.treasure_list_)
			{
				treasure.Select(id == select_id);
				++id;
			}
		}

		public void CreateLegalPopup(Action end_event)
		{
			var ad = GameSystem.instance.android_backkey;
			ad.Reset();

			// The popup is parented to ui_root_ at unit scale and given end_event through
			// SetLegal. It and all its children are then moved to the System layer.
			GameObject go = Instantiate(this.legal_popup_prefab_);
			LegalPopup script = go.GetComponent<LegalPopup>();
			go.transform.parent = this.ui_root_.transform;
			go.transform.localScale = Vector3.one;

			script.SetLegal(0, end_event);
			if(go != null)
			{
				go.layer = LayerMask.NameToLayer("System");
				NGUITools.SetChildLayer(go.transform, LayerMask.NameToLayer("System"));
			}
		}

		/// <summary>
		/// 獲得物を表示する
		/// </summary>
		/// <param name="treasure_id"></param>
		/// <param name="item_type"></param>
		/// <param name="item_id"></param>
		/// <param name="count"></param>
		/// <param name="position"></param>
		public TreasureItemIcon CreateItemIcon(int treasure_id, int item_type, int item_id, int count, Vector3 position)
		{
			// Initialize must run before Set, because it creates the icon and label that Set
			// writes to. treasure_id is used directly as an index into treasure_list_, so 0 means
			// the first chest. SetParent with false keeps the prefab's local values, and position
			// is applied last, in the chest's local space.
			TreasureItemIcon item = Instantiate(this.item_icon_prefab_);
			item.Initialize();
			Transform t = item.transform;
			t.SetParent(this.treasure_list_[treasure_id].transform, false);
			item.Set((ItemIcon.ItemCategory)item_type, item_id, count);
			item.gameObject.SetActive(true);
			t.localPosition = position;
			return item;
		}

		public void EnableTreasureButton(bool is_enable)
		{
			foreach (TreasureChestButton obj in this.treasure_list_)
			{
				// Only each chest button's BoxCollider2D is toggled; the chests stay active and
				// visible.
				obj.button.GetComponent<BoxCollider2D>().enabled = is_enable;
			}
		}

		public void HideUI()
		{
			// The shop and center OK buttons are left as they are.
			ok_button_.gameObject.SetActive(false);
			full_open_button_.gameObject.SetActive(false);
			this.top_ui_.hideUI();
			title_.SetActive(false);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		private IEnumerator SetupCoroutine()
		{
			GameSystem.instance.loading_indicator.SetActive(true);

			GameSystem.instance.cri_manager.LoadACB("adv_bgm03");
			bool is_finish = false;
			// The loader callback sets is_finish, and WaitWhile polls it every frame. The
			// coroutine resumes only after the callback has run, and waits indefinitely if it
			// never does.
			GameSystem.instance.assetbundle_loader.LoadAssetBundle("bg_gacha", (ab) =>
			{
				string[] bundle_name_list = ab.GetAllAssetNames();
				// The first asset name the bundle reports is loaded as the texture.
				Texture tex = ab.LoadAsset<Texture>(bundle_name_list[0]);
				this.effect_bg_.mainTexture = tex;
				is_finish = true;
			});
			yield return new WaitWhile(() => { return !is_finish; });

			// The shuffle is stored in the field, so later setups reuse the same order unless
			// outside code assigns a new array.
			if (this.treasure_image_no_ == null)
			{
				int[] ary = { 1, 2, 3 };
				this.treasure_image_no_ = this.Shuffle(ary);
			}

			// Always builds three chests, one per treasure_root_ slot, with ids 1..3. Each starts
			// inactive, and the one whose id equals current_treasure_id starts selected.
			for (int i = 0; i < 3; i++)
			{
				Transform trans = Instantiate(this.treasure_chest_button_prefab_);
				trans.parent = this.treasure_root_[i];
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;

				TreasureChestButton treasure = trans.gameObject.GetComponent<TreasureChestButton>();
				treasure.id = (i + 1);
				// The lambda reads ClickEvent at click time, so it may be assigned or replaced
				// after setup.
				System.Action<int> action = (int id) => { this.ClickEvent(id); };
				treasure.SetClickEvent(action);
				treasure.Select(this.current_treasure_id == treasure.id);
				this.treasure_list_.Add(treasure);
				trans.gameObject.SetActive(false);
			}

			// Textures load strictly one after another: is_finish is reset before each request and
			// waited on before the next one.
			for (int i = 0; i < this.treasure_image_no_.Length; i++)
			{
				is_finish = false;
				// Image number n gives the bundle name treasurechest_0n; for example, 2 gives
				// treasurechest_02.
				string image_name = "treasurechest_0" + this.treasure_image_no_[i];

				// The lambda captures the loop variable i itself, not a copy. It indexes the right
				// chest only because the coroutine waits for the callback before the loop
				// advances.
				System.Action<AssetBundle> action = (ab) =>
				{
					string[] bundle_name_list = ab.GetAllAssetNames();
					Texture tex = ab.LoadAsset<Texture>(bundle_name_list[0]);
					this.treasure_list_[i].texture.mainTexture = tex;
					is_finish = true;
				};

				GameSystem.instance.assetbundle_loader.LoadAssetBundle(image_name, action);
				yield return new WaitWhile(() => { return !is_finish; });
			}

			// The music started here comes from the cue sheet loaded by LoadACB at the top of the
			// coroutine.
			GameSystem.instance.loading_indicator.SetActive(false);

			GameSystem.instance.fade_controller.FadeIn();

			GameSystem.instance.cri_manager.PlayBGM("adv_bgm03", "adv03");
			foreach (TreasureChestButton treasure in this.treasure_list_)
			{
				treasure.gameObject.SetActive(true);
			}

			yield return null;
		}

		/// <summary>
		/// シャッフル
		/// </summary>
		/// <param name="ary"></param>
		/// <returns></returns>
		private int[] Shuffle(int[] ary)
		{
			// Fisher–Yates shuffle done in place. Walking i down from the last index, each element
			// swaps with a random index in 0..i; for {1,2,3}, i=2 swaps with j in 0..2, then i=1
			// swaps with j in 0..1. The array passed in is changed and also returned.
			System.Random rng = new System.Random();
			int i = ary.Length;

			while (i > 1)
			{
				i--;

				int j = rng.Next(i + 1);
				int tmp = ary[j];
				ary[j] = ary[i];
				ary[i] = tmp;
			}
			return ary;
		}

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			this.get_item_window_.Initialize();
		}
	}
}
