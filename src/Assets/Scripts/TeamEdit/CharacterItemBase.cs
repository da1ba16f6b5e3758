/*
 * Shared base for character icons in team editing. A subclass stores the character with
 * setCharacter, then calls setCharaData. When data is present, setCharaData shows the face sprite
 * and first name. When it is null, it shows a placeholder face and hides the name plate. It then
 * sets the main or support badge, and registers long tap for enabled characters. A long tap
 * disables the collider and button scale. It then passes the long-tap handler a callback that
 * turns them back on. Subclasses override availableMemberSetting and unavailableMemberSetting to
 * add their own state on top of the tint and button scale toggle.
 */
using UnityEngine;

namespace TeamEdit
{
	/// <summary>
	/// パーティ編成用キャラクターアイコン抽象クラス
	/// </summary>
	public class CharacterItemBase : MonoBehaviour
	{
		//	基底情報
		//	----------------------------------------------
		//	public
		public enum AssignType
		{
			/// <summary>
			/// None leaves the badge hidden.
			/// </summary>
			None,		//	設定なし
			Main,		//	戦闘員
			Support,	//	応援
		}

		//	----------------------------------------------
		//	delegate
		public delegate void LongTapEventDelegate( WebClient.Struct.Character in_character_data, System.Action in_callback );
		public delegate void UpdateEventDelegate( WebClient.Struct.Character in_update_data );


		//	設定可能キャラクター一覧
		//	----------------------------------------------
		//	private 変数
		//	顔
		[SerializeField]
		protected UISprite face_ = null;

		//	アサインアイコン
		[SerializeField]
		private UISprite assign_icon_ = null;

		//	メインエフェクトのアサインアイコン
		[SerializeField]
		private string assign_main_icon_name_ = string.Empty;

		//	サポートエフェクトのアサインアイコン
		[SerializeField]
		private string assign_cheer_icon_name_ = string.Empty;

		//	名前
		[SerializeField]
		protected UILabel name_ = null;

		//	名前プレート
		[SerializeField]
		protected GameObject name_plate_ = null;

		//	共通アトラス
		[SerializeField]
		private UIAtlas common_atlas_ = null;

		//	disable時の色情報
		[SerializeField]
		protected Color disable_color_ = default(Color);

		//	コライダー
		[SerializeField]
		private BoxCollider collider_ = null;

		// スクロール処理追加
		[SerializeField]
		protected UIEventTrigger trigger_ = null;

		[SerializeField]
		protected UIButtonScale button_scale_ = null;

		// スケール制御対応
		[SerializeField]
		private UIButtonScale scale_ = null;

		//	ロングタップ処理
		[SerializeField]
		private LongTap long_tap_ = null;

		//	----------------------------------------------
		//	protected 変数
		//	character情報
		protected WebClient.Struct.Character character_data_ = null;

		//	更新イベント
		protected UpdateEventDelegate update_event_ = null;
		/// <summary>
		/// Subclasses keep the exact delegate they add to trigger_.onClick here, so they can find
		/// it and remove it later.
		/// </summary>
		protected EventDelegate tap_event_ = null;
		protected LongTapEventDelegate long_tap_event_ = null;

		//	----------------------------------------------
		//	public

		//	キャラクターのデータ設定
		public virtual void setCharaData(WebClient.Struct.Character in_data
																		, AssignType in_assign_type
																		, UpdateEventDelegate in_update_event
																		, LongTapEventDelegate in_long_tap_event)
		{
			// Stored even when long tap ends up unregistered. _longTapEvent checks it again before
			// use.
			long_tap_event_ = in_long_tap_event;

			// Relies on character_data_ already being set, which is why subclasses call
			// setCharacter before this method.
			if( null != character_data_)
			{
				// Same naming rule as the detail window: an id of 10 gives "party_icon_chr_09". A
				// null atlas leaves the face as it was.
				var resource_name = "party_icon_chr_" + (character_data_.characterId - 1 ).ToString("D2");
				var face_atlas = GameSystem.instance.common_icon.GetPartyIconChara( resource_name );
				if(null != face_atlas)
				{
					face_.atlas = face_atlas;
					face_.spriteName = resource_name;
				}
				name_.text = GameSystem.instance.master_data_service.masterCharacters[character_data_.characterId].characterFirstName;

				name_plate_.SetActive( true );
			}
			else
			{
				face_.atlas = common_atlas_;
				face_.spriteName = "party_icon_chr_null";

				name_plate_.SetActive( false );
			}

			//	アサインアイコン
			this._setAssignIcon( in_assign_type );

			//	ロングタップ登録
			if( null != character_data_ && character_data_.enabled != 0)
			{
				long_tap_.SetActionHoldPress( this._longTapEvent );
			}
		}

		//	----------------------------------------------
		//	protected
		protected virtual void availableMemberSetting()
		{
			// Available icons scale on press and show the face at full colour.
			button_scale_.enabled = true;
			face_.color = Color.white;
		}

		protected virtual void unavailableMemberSetting()
		{
			// Unavailable icons do not scale on press and are tinted with disable_color_.
			button_scale_.enabled = false;
			face_.color = disable_color_;
		}

		//	character情報セット プロパティはエラー
		protected void setCharacter( WebClient.Struct.Character in_character )
		{
			character_data_ = in_character;
		}

        //	----------------------------------------------
        //	private

		//	アサインアイコンセット
		private void _setAssignIcon( AssignType in_assign_type )
		{
			// The badge is hidden first, so None leaves it hidden and any other type shows only
			// its own sprite.
			assign_icon_.gameObject.SetActive( false );

			if( in_assign_type == AssignType.Main)
			{
				assign_icon_.spriteName = assign_main_icon_name_;
				assign_icon_.gameObject.SetActive( true );
			}
			else if( in_assign_type == AssignType.Support)
			{
				assign_icon_.spriteName = assign_cheer_icon_name_;
				assign_icon_.gameObject.SetActive( true );
			}
		}

		//	コライダーセット
		private void _setColliderEnable( bool in_enabled )
		{
			// The collider and press scale are toggled together, so the icon neither takes taps
			// nor animates while a long-tap view is open.
			collider_.enabled = in_enabled;
			scale_.enabled = in_enabled;
		}

		//	ロングタップ処理
		private void _longTapEvent()
		{
			// With no character or no handler, nothing happens and the collider stays enabled.
			if(null != character_data_ && long_tap_event_ != null)
			{
				_setColliderEnable(false);
				// The handler has to invoke this callback when it finishes, or the icon stays
				// untappable.
				long_tap_event_(character_data_ ,() =>
					{
						_setColliderEnable(true);
					});
			}
		}


	}
}
