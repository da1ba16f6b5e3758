/*
 * Shows one party slot's stats, its weapon and costume icons, and either a cheer info panel or an
 * empty support frame. setMemberParameter writes the three stat labels and creates the two item
 * icons from a prefab the first time it runs, then reuses them. It fills the icons either from
 * fixed placeholder values or from master data for the member's weapon and costume. Weapon
 * evolution comes from the character's weapon list, and costume evolution comes from the costume
 * list. setCheerInfo and setNoSupport switch between the support panel and the empty frame, and
 * the collider controls whether the slot takes touches.
 */
namespace TeamEdit
{
	public class MemberDetial : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject		main_param_ = null;					//!< パラメータ
		[UnityEngine.SerializeField]
		private UILabel						hp_ = null;							//!< HP
		[UnityEngine.SerializeField]
		private UILabel						atk_ = null;						//!< 攻撃力
		[UnityEngine.SerializeField]
		private UILabel						spd_ = null;						//!< 速さ
		/// <summary>
		/// Not serialized: setMemberParameter creates it from icon_prefab_ on its first run and
		/// keeps it for later calls.
		/// </summary>
		private Common.ItemIcon				weapon_ = null;						//!< 武器
		private Common.ItemIcon				costume_ = null;					//!< 防具
		[UnityEngine.SerializeField]
		private UnityEngine.Transform		t_weapon_ = null;					//!< 武器
		[UnityEngine.SerializeField]
		private UnityEngine.Transform		t_costume_ = null;					//!< 防具
		[UnityEngine.SerializeField]
		private UIEventTrigger				trigger_ = null;					//!< トリガー
		[UnityEngine.SerializeField]
		private UnityEngine.BoxCollider		collider_ = null;					//!< コライダー

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject		sub_param_ = null;   			//!< サポート用パラメータ
		[UnityEngine.SerializeField]
		private CheerCharacterInformationControl	cheer_chara_info_ctrl_ = null;	//!< 応援情報
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject		no_support_frame_ = null;   		//!< サポートなしフレーム
		/// <summary>
		/// Template that is cloned once for weapon_ and once for costume_.
		/// </summary>
		[UnityEngine.SerializeField]
		private Common.ItemIcon				icon_prefab_ = null;				//!< アイコン

		
		//-----------------------------------------
		// アクセス関数:
		//-----------------------------------------
		public UIEventTrigger trigger { get { return this.trigger_; } }

		
		//-----------------------------------------
		// public function:
		//-----------------------------------------
		/// <summary>
		/// メンバーのパラメーターをセットする(編成)
		/// </summary>
		/// <param name="in_atk">攻撃力</param>
		/// <param name="in_hp">HP</param>
		/// <param name="in_spd">速さ</param>
		/// <param name="in_chara_data">メンバーデータ</param>
		/// <param name="in_character">キャラクター</param>
		/// <param name="in_costume_all_list">防具一覧</param>
		public void setMemberParameter(int in_atk, int in_hp, int in_spd
													, PartyData.MainTeam in_chara_data
													, WebClient.Struct.Character in_character
													, System.Collections.Generic.List<WebClient.Struct.CostumeListData> in_costume_all_list) {
			// Stats are shown as plain integer text with no formatting or clamping, so 0 or a
			// negative value appears exactly as given.
			atk_.text = in_atk.ToString();
			hp_.text = in_hp.ToString();
			spd_.text = in_spd.ToString();

			int l_character_id = 0;						//!< キャラクターのID

			// Instantiated only while the field is null, so repeated calls reuse one icon.
			// SetParent with false keeps the prefab's local layout relative to t_weapon_ rather
			// than its world position, and the scale is then reset to one.
			if (null == this.weapon_) {		//!< 武器が存在しない場合
				this.weapon_ = UnityEngine.Object.Instantiate(this.icon_prefab_) as Common.ItemIcon;
				var l_trans = weapon_.transform;
				l_trans.SetParent(t_weapon_, false);
				l_trans.localScale = UnityEngine.Vector3.one;
			}

			if (null == this.costume_) {	//!< 防具が存在しない場合
				this.costume_ = UnityEngine.Object.Instantiate(this.icon_prefab_) as Common.ItemIcon;
				var l_trans = costume_.transform;
				l_trans.SetParent(t_costume_, false);
				l_trans.localScale = UnityEngine.Vector3.one;
			}

			// With no member data, both icons get placeholder values: item id 0, count 1,
			// evolution 0, rarity 0, and the fixed character id set on the next line.
			if (null == in_chara_data) {
				l_character_id = 25;		//!< ハゲレーゾ

				weapon_.chanageIcon(Common.ItemIcon.ItemCategory.Weapon
									, 0	//!< 武器ID	
									, 1	//!< 表示数
									, 0	//!< 進化初期化
									, l_character_id
									, 0);
				
				costume_.chanageIcon(Common.ItemIcon.ItemCategory.Costume
									, 0	//!< 防具ID	
									, 1	//!< 表示数
									, 0	//!< 進化初期化
									, l_character_id
									, 0);

			} else {
				l_character_id = in_chara_data.character_id_;
				// A character id of -1 is replaced by 1, so the icon never receives -1.
				if (in_chara_data.character_id_ == -1) {
					l_character_id = 1;		//!< エラー防止
				}

				WebClient.Struct.WeaponInfo l_equipp_weapon = null;
				// Linear scan with no break, so if several entries share the id, the last one
				// wins; the result stays null when none match.
				foreach (WebClient.Struct.WeaponInfo e_weapon in in_character.weaponList) {
					if (e_weapon.id == in_chara_data.weapon_id_) {
						l_equipp_weapon = e_weapon;
					}
				}
				// The master weapon entry is indexed by the member's weapon id. Its weaponId and
				// rarity drive the icon, while evolution comes from the owned weapon found above.
				var l_weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_chara_data.weapon_id_];

				weapon_.chanageIcon(Common.ItemIcon.ItemCategory.Weapon
									, l_weapon_data.weaponId
									, 1
									, l_equipp_weapon.evolution
									, l_character_id
									, l_weapon_data.rarity);
				
				// Costume evolution defaults to 0. It is taken from the list only when the list is
				// given and holds an entry with a matching costume id; Find returns the first such
				// entry.
				var l_costume_id = in_chara_data.costume_id_;
				int l_costume_evolution = 0;

				if (null != in_costume_all_list) {
					var l_equipp_costume = in_costume_all_list.Find(
					e_costume=> {
						return e_costume.costumeData.costumeId == l_costume_id;
					});
					if (l_equipp_costume != null) {
						l_costume_evolution = l_equipp_costume.costumeData.evolution;
					}
				}
				
				// The master costume entry, indexed by the same costume id, supplies the displayed
				// id and rarity.
				var l_costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[l_costume_id];

				costume_.chanageIcon(Common.ItemIcon.ItemCategory.Costume
									, l_costume_data.costumeId
									, 1
									, l_costume_evolution
									, l_character_id
									, l_costume_data.rarity);
			}

			//!< 表示処理
			main_param_.SetActive(true);

		}


		//-----------------------------------------
		/// <summary>
		/// 応援情報をセットする
		/// </summary>
		/// <param name="in_data">PartyData</param>
		public void setCheerInfo(PartyData in_data, int[] in_cheer_chara_id_list) {

			//!< 応援情報表示
			cheer_chara_info_ctrl_.setCheerInfo( in_data, in_cheer_chara_id_list );
			// Shows the support panel and hides the empty frame. setNoSupport does the exact
			// opposite, so whichever of the two runs last decides what is visible.
			sub_param_.SetActive(true);

			no_support_frame_.SetActive( false );

		}

		//-----------------------------------------
		/// <summary>
		/// 通常のサポート枠に設定
		/// </summary>
		public void setNoSupport() {
			sub_param_.SetActive(false);
			no_support_frame_.SetActive(true);
		}

		//-----------------------------------------
		/// <summary>
		/// コライダー処理
		/// </summary>
		/// <param name="in_enable"></param>
		public void setMemberColliderEnable(bool in_enable) {
			// Turning the collider off stops the slot from receiving touches while leaving it
			// visible.
			collider_.enabled = in_enable;
		}

	}
}
