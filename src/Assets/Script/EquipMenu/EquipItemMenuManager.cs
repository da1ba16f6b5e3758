/*
 * Runs the equipment screen for one character. It keeps the weapon and costume ids being tried on
 * and compares them with the ids that were equipped when the screen was set up. It keeps the stat
 * windows, item icons, 3D model and OK button in step with each change. A caller runs
 * initEquipMenuSetting first, which fills the shared id fields and converted item lists, then
 * setUpEquipItem or the tutorial setup to build the model, then open and a mode change to fill the
 * item list. Dropped items come back through _update, and back, backHome and fixItem end the
 * screen through the update delegate, the equip API, or a discard dialog. In the tutorial, a chain
 * of private steps spawns pooled cursors and arrows to lead the player through one weapon swap, a
 * tab change, one costume swap and the OK press.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient.Struct;
using PathologicalGames;
using WebClient;

namespace TeamEdit.EquipMenu
{
	/// <summary>
	/// Inspector-assigned references are the fields marked SerializeField; the remaining state is
	/// filled by initEquipMenuSetting and then changed by the button, list and API callbacks
	/// further down.
	/// </summary>
	public class EquipItemMenuManager : MonoBehaviour
	{
		/// <summary>
		/// Signature of the callback fixItem invokes in team mode, passing the character id and the
		/// currently picked weapon and costume ids so the caller can apply them itself.
		/// </summary>
		public delegate void UpdateEventDelegate(int in_character_id, int in_weapon_id, int in_costume_id);
		//内部変数//
		WebClient.API.characterEquipAPI character_equip_ = new WebClient.API.characterEquipAPI();                 //装備一括変更API
		WebClient.API.costumeChangeChangeAPI costume_change_ = new WebClient.API.costumeChangeChangeAPI();       //普段着変更API

		//装備画面の構成要素//
		[SerializeField]
		private EquipUpperUIMenu upper_ui_menu_;                                    //上のUIメニュー
		[SerializeField]
		private EquipLowerUIMenu lower_ui_menu_;                                    //下のUIメニュー
		[SerializeField]
		private Common.MenuUIBase button_group_;                                    //ボタンメニュー群
		[SerializeField]
		private UIButton ok_button_;                                                //決定ボタン
		[SerializeField]
		private UIButton home_button_;                                              //ホームボタン
		[SerializeField]
		private UIButton back_button_;                                              //戻るボタン
		[SerializeField]
		private UIButton filter_button_;                                            //絞込みボタン
		[SerializeField]
		private UIButton sort_button_;                                              //並び替えボタン
		[SerializeField]
		private UIButton favorite_button_;                                          //普段ボタン
		[SerializeField]
		private UIButton look_up_button_;                                           //見た目確認ボタン
		[SerializeField]
		private EquipItemSortManager equip_item_sort_manager_;                      //並び替え管理クラス
		[SerializeField]
		private EquipItemFilterManager equip_item_filter_manager_;                  //絞込み管理クラス
		[SerializeField]
		private UILabel sort_label_;                                                //並び替えテキスト
		[SerializeField]
		private UILabel filter_label_;                                              //絞込みテキスト
		[SerializeField]
		private TweenAlpha alpha_;                                                  //フェード演出
		[SerializeField]
		private EquipDropEventListener equip_drop_event_listener_;
		[SerializeField]
		private Common.ItemIcon weapon_icon_;                                       //武器のアイコン：チーム選択でセットアップしてる
		[SerializeField]
		private Common.ItemIcon costume_icon_;                                      //衣装のアイコン：チーム選択でセットアップしてる
		[SerializeField]
		private EquipMenuTabButton weapon_tab_;                                     //武器を装備するタブ
		[SerializeField]
		private EquipMenuTabButton costume_tab_;                                    //衣装を装備するタブ
		[SerializeField]
		private GameObject drop_collider_;                                          //ドロップ範囲
		[SerializeField]
		private ModelManager model_manager_;                                        //モデル管理クラス
		[SerializeField]
		private GameObject tutorial_cursor_prefab_;                                 //チュートリアルの吸着カーソル
		[SerializeField]
		private GameObject tutorial_navigate_prefab_;                               //チュートリアルのナビゲ矢印
		[SerializeField]
		private TeamEditStateControl team_edit_state_ctrl_;                         //TeamEDitstateコントローラークラス
		[SerializeField]
		private EquipItemDescriptionWindow equip_item_description_;					//アイテムの詳細ウィンドウ;
		[SerializeField]
		private GameObject no_item_text_;                                           //アイテムがない時のテキスト
		[SerializeField]
		private UILabel favorite_label_;											//普段着コールボタンのラベル

		/// <summary>
		/// Weapon list as it stands after filtering; it is assigned only by the filter callbacks
		/// and is what the weapon sort menu opens on.
		/// </summary>
		private EquipData[] weapon_list_;                                       //武器リスト
		private EquipData[] costume_list_;                                      //衣装リスト
		/// <summary>
		/// Unfiltered weapon list converted from the character's server data; the filter is always
		/// started from this full list, so filtering never narrows an already filtered result.
		/// </summary>
		private EquipData[] weapon_list_clone_;                                 //武器リスト

		/// <summary>
		/// Chooses which id pair previews, drops, sort updates and parameter windows act on.
		/// </summary>
		private TeamEditDefine.EquipMode equip_mode_;                           //現在の装備モード
		private EventDelegate tutorial_event_;                                  //チュートリアル汎用イベント
		private Transform tutorial_cursor_trans_;                               //カーソルのトランスフォーム
		private Transform tutorial_navigate_trans_;                             //ナビゲ矢印のトランスフォーム
		private SpawnPool tutorial_cursor_spawn_pool_;                          //カーソルのスポーン
		private SpawnPool tutorial_navigate_spawn_pool_;                        //ナビゲ矢印のスポーン
		/// <summary>
		/// Character data passed to initEquipMenuSetting; its costumeId is rewritten here after a
		/// successful everyday-costume request, so later label checks see the new value.
		/// </summary>
		private WebClient.Struct.Character chara_data_;                         //キャラクターデータ
		private UpdateEventDelegate update_event_;                              //更新イベント
		private int character_id_;                                              //キャラクターのID
		/// <summary>
		/// Current picks, changed by every drop in _update and returned by the public getters.
		/// </summary>
		private int equip_weapon_id_;                                           //装備しているWeaponId
		private int equip_costume_id_;                                          //装備しているCostumeId
		/// <summary>
		/// Costume id sent by the everyday-costume request; 0 means the setting is being released.
		/// </summary>
		private int favorite_costume_id_;										//普段着コスチュームID
		/// <summary>
		/// Baseline ids that the current picks are compared with; they are set only in
		/// initEquipMenuSetting and after a successful equip API call.
		/// </summary>
		private int equiped_weapon_id_;                                         //装備している武器ID
		private int equiped_costume_id_;                                        //装備している衣装ID

		/// <summary>
		/// Set by setEquipmentCustomizeMode and never cleared here; when true, fixItem calls the
		/// equip API itself and backing out closes the scene instead of hiding the menu.
		/// </summary>
		private bool is_equipment_customize_only_;                              //装備のみ行う
		/// <summary>
		/// While the tutorial runs and this is false, _setOkButtonEnable ignores every request, so
		/// the OK button cannot be enabled before both tutorial swaps are done.
		/// </summary>
		private bool is_tutorial_complate_;                                     //チュートリアル完了したか
		/// <summary>
		/// Recorded by back (false) or backHome (true) just before the discard dialog can open, and
		/// read by that dialog's OK handler to pick its destination.
		/// </summary>
		private bool is_push_back_home_;                                        //戻るボタンかホームボタンを押したか
		/// <summary>
		/// Busy flags that each entry point checks against the others to refuse overlapping
		/// actions; ending is cleared by open and the discard dialog's Cancel, fixing by open and
		/// the equip result dialog's OK.
		/// </summary>
		private bool is_ending_event_;                                          //終了イベント
		private bool is_fix_event_;                                             //決定イベント
		/// <summary>
		/// Set when the filter or sort window is opened and cleared only by _closeMenu; it covers
		/// the time before the managers report themselves open.
		/// </summary>
		private bool is_option_event_;                                          //絞込み・並び替えイベント
		/// <summary>
		/// Set by pushLookUp and cleared only by open.
		/// </summary>
		private bool is_look_event_;                                            //見た目確認イベント

		/// <summary>
		/// These getters return the current picks, not the baseline, so a caller reading them after
		/// a discard in team mode sees the restored ids.
		/// </summary>
		public int getEquipCharaId
		{
			get { return character_id_; }
		}

		public int getEquipWeaponId
		{
			get { return equip_weapon_id_; }
		}

		public int getEquipCostumeId
		{
			get { return equip_costume_id_; }
		}

		/// <summary>
		/// True when either current pick differs from its baseline id; for example, baseline 10/20
		/// with picks 11/20 gives true.
		/// </summary>
		public bool isChangeEquip()
		{
			return _checkDifferenceEquipItem( equip_weapon_id_, equip_costume_id_ );
		}

		/// <summary>
		/// 画面を戻った時に呼び出して装備していたアイテムを元に戻す
		/// </summary>
		/// <param name="in_weapon_id"></param>
		/// <param name="in_costume_id"></param>
		/// <param name="in_complete"></param>
		public void restorationEquip( int in_weapon_id, int in_costume_id, Action in_complete )
		{
			// Overwrites the current picks without touching the baseline, then redraws the
			// character and item stats and recomputes the OK button. Picking the baseline ids
			// again turns the button off. Icons and the model are not changed here, and
			// in_complete may be null.
			equip_weapon_id_ = in_weapon_id;
			equip_costume_id_ = in_costume_id;

			//ステータスの戻し
			upper_ui_menu_.equip_chara_param_window.setCharacterParameter( character_id_, equip_weapon_id_, equip_costume_id_, chara_data_ );
			// The item window is redrawn with weapon parameters here whatever equip_mode_ holds.
			upper_ui_menu_.equip_item_param_window.setWeaponParameter( equip_weapon_id_, chara_data_ );

			//決定ボタン非表示
			_setOkButtonEnable( _checkDifferenceEquipItem( equip_weapon_id_, equip_costume_id_ ) );

			//戻したら
			if( in_complete != null ) in_complete();
		}

		//***装備初期セットアップ***//
		/// <summary>
		/// 装備初期セットアップ
		/// </summary>
		/// <param name="context"></param>
		public void initEquipMenuSetting( int in_character_id, int in_weapon_id, int in_costume_id, WebClient.Struct.Character in_target_data, UpdateEventDelegate in_event = null )
		{
			// Stores the character, the starting picks, the character data and the optional update
			// delegate. Every later step reads these fields, so this must run before
			// setUpEquipItem, open or a mode change.
			character_id_ = in_character_id;
			equip_weapon_id_ = in_weapon_id;
			equip_costume_id_ = in_costume_id;
			chara_data_ = in_target_data;
			update_event_ = in_event;

			// Weapons go into the full list only; weapon_list_ stays unassigned until the filter
			// setup in changeEquipWeaponMode. Costumes have no filter stage and go straight into
			// costume_list_.
			weapon_list_clone_ = _convertWeaponEquipData( chara_data_.weaponList );
			costume_list_ = _convertCostumeEquipData( chara_data_.costumeList );
			//ステータス
			upper_ui_menu_.equip_chara_param_window.setCharacterParameter( character_id_, equip_weapon_id_, equip_costume_id_, chara_data_ );
			//アイテムパラメータセット
			if( equip_mode_ == TeamEditDefine.EquipMode.Weapon )
			{
				// Only the item window for the current mode is drawn; the character window above
				// is drawn for both ids.
				upper_ui_menu_.equip_item_param_window.setWeaponParameter( equip_weapon_id_, chara_data_ );
			}
			else
			{
				upper_ui_menu_.equip_item_param_window.setCostumeParameter( equip_costume_id_, chara_data_ );
			}
			// Master records are looked up with the starting picks; their ids and rarities drive
			// the header icons, and the same records become the baseline further down.
			MasterCharacterWeaponsData weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[equip_weapon_id_];
			MasterCharacterCostumeData costume_master = GameSystem.instance.master_data_service.masterCharacterCostumes[equip_costume_id_];
			//アイコンチェンジ
			weapon_icon_.chanageIcon( Common.ItemIcon.ItemCategory.Weapon, weapon_master.weaponId, 1, 0, ( chara_data_.characterId - 1 ), weapon_master.rarity );
			// The icon call receives the character data's characterId minus one, for both the
			// weapon and the costume icon.
			costume_icon_.chanageIcon( Common.ItemIcon.ItemCategory.Costume, costume_master.costumeId, 1, 0, ( chara_data_.characterId - 1 ), costume_master.rarity );

			//入れ替えイベント
			_setDropEvent();

			//チュートリアルボタン無効処理
			if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				// Turning these buttons off in the tutorial leaves the player only the drop area
				// and the steps the tutorial cursor points at.
				sort_button_.isEnabled = false;
				back_button_.isEnabled = false;
				home_button_.isEnabled = false;
				ok_button_.isEnabled = false;
				look_up_button_.isEnabled = false;
			}

			// Character id 25 gets no look-up or everyday-costume button, and its label is fixed
			// to the offer to set the everyday costume.
			if( chara_data_.characterId != 25 )
			{
				look_up_button_.gameObject.SetActive( true );
				favorite_button_.gameObject.SetActive( true );

				// The label offers to release the everyday costume when the character data's
				// costumeId equals its equipCostumeId, and offers to set it otherwise.
				if( chara_data_.costumeId != chara_data_.equipCostumeId )
				{
					favorite_label_.text = "普段着にする";
				}
				else
				{
					favorite_label_.text = "普段着を解除する";
				}
			}
			else
			{
				look_up_button_.gameObject.SetActive( false );
				favorite_button_.gameObject.SetActive( false );
				favorite_label_.text = "普段着にする";
			}

			//装備しているアイテムＩＤ
			equiped_weapon_id_ = weapon_master.weaponId;
			// The baseline comes from the master records, not from the ids passed in. The OK
			// button set just below is on only when a record's own id differs from the key used to
			// find it; after that it is off and no-item text is hidden.
			equiped_costume_id_ = costume_master.costumeId;

			//決定ボタン有効処理
			_setOkButtonEnable( _checkDifferenceEquipItem( weapon_master.weaponId, costume_master.costumeId ) );

			//アイテムがない時のテキスト非表示
			no_item_text_.SetActive( false );
		}

		/// <summary>
		/// 装備初期化
		/// </summary>
		public void setUpEquipItem( System.Action in_complete )
		{
			// Builds the character model from the baseline ids unless the team edit controller
			// reports a restoration, in which case the current picks are used. in_complete is
			// invoked without a null check, so the caller must pass one.
			MasterCharacterCostumeData costume_master = GameSystem.instance.master_data_service.masterCharacterCostumes[equiped_costume_id_];
			MasterCharacterWeaponsData weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[equiped_weapon_id_];

			//装備で元に戻されてたら
			if( team_edit_state_ctrl_.is_restoration )
			{
				// After a restoration the picks can differ from the baseline, and the model has to
				// show the picks.
				costume_master = GameSystem.instance.master_data_service.masterCharacterCostumes[equip_costume_id_];
				weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[equip_weapon_id_];
			}

			//初回セットアップ
			if( character_id_ == 6 )
			{
				// Character id 6 first gets a base model from its alphabet name and the weapon
				// model, and only in that callback the head, body and weapon; nesting the
				// callbacks makes in_complete fire once, after both steps.
				model_manager_.createModel( GameSystem.instance.master_data_service.masterCharacters[character_id_].alphabetName, weapon_master.modelData, () =>{
					model_manager_.createCharacter( costume_master.modelHead, costume_master.modelBody, weapon_master.modelData, false, () =>
					{
						in_complete();
					} );
				} );
			}
			else
			{
				// Every other character is built in a single createCharacter call with the flag
				// false.
				model_manager_.createCharacter( costume_master.modelHead, costume_master.modelBody, weapon_master.modelData, false, () =>
				{
					in_complete();
				} );
			}
		}

		/// <summary>
		/// チュートリアルの装備セットアップ
		/// </summary>
		/// <param name="in_complete"></param>
		public void setUpTutorialEquipItem( System.Action in_complete )
		{
			//チュートリアルでは全てdropCollierを無効
			drop_collider_.SetActive( false );
			// Drop handling is switched off, then the model is built from the current picks, which
			// hold the tutorial's chosen items, with the flag true. _tutorialCreateModel passes
			// _tutorialFadeOut as the completion.
			MasterCharacterCostumeData costume_master = GameSystem.instance.master_data_service.masterCharacterCostumes[equip_costume_id_];
			MasterCharacterWeaponsData weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[equip_weapon_id_];

			model_manager_.createCharacter( costume_master.modelHead, costume_master.modelBody, weapon_master.modelData, true, () =>
			{
				in_complete();
			} );
		}

		public void setEquipmentCustomizeMode()
		{
			// Call this before the screen is used; it changes what fixItem, back and the discard
			// dialog do.
			is_equipment_customize_only_ = true;
		}

		/// <summary>
		/// UI開く
		/// </summary>
		public void open()
		{
			// Clears the ending, fixing and look-up flags so a reopened screen accepts input
			// again; is_option_event_ is left as it is.
			is_ending_event_ = false;
			is_fix_event_ = false;
			is_look_event_ = false;
			upper_ui_menu_.showUI();
			lower_ui_menu_.showUI();
			button_group_.showUI();
		}

		/// <summary>
		/// 端末の戻るボタンを入れたら呼び出される
		/// </summary>
		public void back()
		{
			//選択欄が開いていたり、決定処理中はスルー
			if( _isOpenOptionWindow() || is_fix_event_ || is_look_event_ )
			{
				// Returning here changes no flags, so a hardware back press during a filter
				// window, a save or a look-up is simply dropped.
				return;
			}

			// The flag is raised before branching so fixItem, the everyday-costume button and
			// look-up refuse input while the screen is ending or the dialog is up.
			is_ending_event_ = true;
			is_push_back_home_ = false;

			//変更点なければ
			if( !_checkDifferenceEquipItem( equip_weapon_id_, equip_costume_id_ ) )
			{
				// With no change against the baseline, the screen leaves at once with the cancel
				// sound; any change opens the discard dialog instead.
				GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel", null, false );

				// In team mode the menu hides with its fade and tells the controller to close. In
				// equipment-only mode the scene is popped through _closeScene without that effect.
				if( !is_equipment_customize_only_ )
				{
					_hide();
				}
				else
				{
					//装備変更のみだったら演出不要
					_closeScene();
				}
			}
			else
			{
				_openRevertAlertWindow();
			}
		}

		public void backHome()
		{
			//何も実行されてなければ入力切る
			if( _isOpenOptionWindow() || is_fix_event_ || is_look_event_ )
			{
				// Same guard as back.
				return;
			}

			// Marks the home route so the discard dialog's OK jumps to the home menu instead of
			// hiding.
			is_ending_event_ = true;
			is_push_back_home_ = true;

			// Unlike back, team mode also checks the team list: unchanged equipment with a changed
			// team still asks before leaving. For example, same ids plus an edited team opens the
			// dialog with the team wording.
			if( !_checkDifferenceEquipItem( equip_weapon_id_, equip_costume_id_ ) )
			{
				//装備変更のみでなく、チームに変更点があるなら
				if( !is_equipment_customize_only_ && _checkDifferenceTeamData() )
				{
					_openRevertAlertWindow();
					return;
				}

				// Input is switched off before the scene change so no further taps reach this
				// screen while it unloads.
				GameSystem.instance.input_service.isInputEnable = false;

				GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null, null );
			}
			else
			{
				//装備にて変更点がある
				_openRevertAlertWindow();
			}
		}

		public void fixItem()
		{
			//何も実行されてなければ入力切る
			if( _isOpenOptionWindow() || is_ending_event_ || is_look_event_ )
			{
				// Saving is refused while a filter or sort window is open, the screen is ending,
				// or a look-up is running.
				return;
			}

			// A common popup already on screen, such as a result dialog, also blocks saving.
			if( GameSystem.instance.common_popup_window.IsOpen )
			{
				return;
			}

			// Blocks back, backHome, everyday-costume and look-up until open runs again or the
			// equip result dialog is confirmed.
			is_fix_event_ = true;

			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			// In team mode the baseline is not moved: the picks go to the caller through
			// update_event_ and the menu hides. In equipment-only mode the server request is made
			// here, and the baseline moves only when it succeeds.
			if( !is_equipment_customize_only_ )
			{
				update_event_( character_id_, equip_weapon_id_, equip_costume_id_ );

				_hide();
			}
			else
			{
				_connectionCharacterEquipChange();
			}
		}

		/// <summary>
		/// 普段着を決定する
		/// </summary>
		public void pushFavoriteCostume()
		{
			//何も実行されてなければ入力切る
			if( _isOpenOptionWindow() || is_ending_event_ || is_fix_event_ || is_look_event_ )
			{
				// The everyday-costume dialog cannot open while the screen is busy with a filter,
				// ending, save or look-up.
				return;
			}

			// The hardware back handler is removed while the dialog is up; the dialog's Cancel and
			// the result dialog put back the handler.
			GameSystem.instance.android_backkey.Reset();

			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			_openAlertFavoriteSettingWindow();
		}

		/// <summary>
		/// 見た目確認
		/// </summary>
		public void pushLookUp()
		{
			//何も実行されてなければ入力切る
			if( _isOpenOptionWindow() || is_ending_event_ || is_fix_event_ )
			{
				return;
			}

			// Look-up disables input and sets its flag; neither is restored here, and open clears
			// the flag.
			is_look_event_ = true;

			GameSystem.instance.input_service.isInputEnable = false;

			team_edit_state_ctrl_.pushLookUp();
		}

		//***普段着設定ダイアログ***//
		/// <summary>
		/// 普段着設定ダイアログ
		/// </summary>
		private void _openAlertFavoriteSettingWindow()
		{
			//仮のIDを入れる、上書きされていたら解除する
			favorite_costume_id_ = equip_costume_id_;
			//選択肢
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> action_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			//選択肢追加
			action_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () =>
			{
				// The lambda reads favorite_costume_id_ when OK is tapped, so the value written
				// below, including a reset to 0, is what gets sent.
				_connectionFavoriteCostume( favorite_costume_id_ );
			} ) );
			// Cancel sends nothing and only restores the hardware back handler removed in
			// pushFavoriteCostume.
			action_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel, () =>
			{
				//戻るイベント
				GameSystem.instance.android_backkey.SetEvent( back );
			} ) );

			// If the costume being worn is already the everyday costume, the request becomes a
			// release. For example, everyday costume 12 with pick 12 sends 0, while pick 15 sends
			// 15.
			if( chara_data_.costumeId == favorite_costume_id_ )
			{
				favorite_costume_id_ = 0;
			}

			//ダイアログを作成
			string message_title_text = "普段着とは？";
			string message_text = "ホームやクエストでバトルとは別の衣装を着せることができる機能です。\n\n現在装備している衣装を普段着に設定しますか？";

			// A release swaps both the title and the body text of the dialog.
			if( favorite_costume_id_ == 0 )
			{
				message_title_text = "普段着解除";
				message_text = "普段着設定を解除します。よろしいですか？";
			}
			

			GameSystem.instance.common_popup_window.Open( message_title_text, message_text, action_list, true );
		}

		/// <summary>
		/// 武器装備モードに変更
		/// </summary>
		public void pushChangeEquipWeaponMode()
		{
			//cri
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			// The sound plays only on a button press; the mode change itself can also be called
			// directly without it.
			changeEquipWeaponMode();
		}

		/// <summary>
		/// コスチューム装備モードに変更
		/// </summary>
		public void pushChangeEquipCostumeMode()
		{
			//cri
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			changeEquipCostumeMode();
		}

		/// <summary>
		/// TutorialEquipのみなのであまり気にしない
		/// </summary>
		public void changeEquipWeaponMode()
		{
			// The mode is stored first, so the preview and drop callbacks attached to the new list
			// act on weapons.
			equip_mode_ = TeamEditDefine.EquipMode.Weapon;

			//カメラ変更
			model_manager_.zoomOutCamera();

			//チュートリアルじゃなければ
			if( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				//絞込みボタン有効化
				filter_button_.isEnabled = true;

				//カテリナだとConvertで止まるので
				if( character_id_ == 25 )
				{
					// Outside the tutorial, character id 25 keeps the everyday-costume button off
					// in both modes, and the weapon filter button is turned on.
					favorite_button_.isEnabled = false;
				}
				else
				{
					favorite_button_.isEnabled = true;
				}
			}

			//絞込み条件設定&リストの並びなおし
			lower_ui_menu_.equip_item_list.deleteItem();
			// The old list is removed first. The filter is then set up from the full weapon list,
			// and its callback _initWeaponFilter is the assignment of weapon_list_ that the sort
			// step reads.
			lower_ui_menu_.equip_item_list.disableFavoriteItem();
			// The sort step's callback _initWeaponSort is what creates the list items and marks
			// the picked weapon.
			equip_item_filter_manager_.initFilter( weapon_list_clone_, _initWeaponFilter );

			//絞込み条件設定&リストの並びなおし
			equip_item_sort_manager_.initWeaponSort( weapon_list_, _initWeaponSort );

			//タブ色操作
			weapon_tab_.setCurrentButton( true );
			// Outside the tutorial, the weapon tab's collider is turned off after the tab colours
			// are set; the parameter window is then redrawn for the current weapon pick.
			costume_tab_.setCurrentButton( false );

			//チュートリアルじゃなければ
			if( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				//タブ選択無効
				weapon_tab_.box_collider.enabled = false;
			}

			//UI変更処理
			upper_ui_menu_.equip_item_param_window.setWeaponParameter( equip_weapon_id_, chara_data_ );
		}

		/// <summary>
		/// TutorialEquipのみなのであまり気にしない
		/// </summary>
		public void changeEquipCostumeMode()
		{
			// Costume mode zooms the camera in; outside the tutorial the filter button is turned
			// off, because the costume list has no filter stage.
			equip_mode_ = TeamEditDefine.EquipMode.Costume;

			//カメラ変更
			model_manager_.zoomInCamera();

			if( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				//絞込みボタン無効化
				filter_button_.isEnabled = false;

				//カテリナだとConvertで止まるので
				if( character_id_ == 25 )
				{
					// Character id 25 keeps the everyday-costume button off here as well.
					favorite_button_.isEnabled = false;
				}
				else
				{
					favorite_button_.isEnabled = true;
				}
			}

			// The costume list is never filtered, so the empty-list text left by a weapon filter
			// is cleared.
			no_item_text_.SetActive( false );

			//タブ色操作
			weapon_tab_.setCurrentButton( false );
			// The list is rebuilt from the full costume list through _initCostumeSort.
			costume_tab_.setCurrentButton( true );

			//リスト削除
			lower_ui_menu_.equip_item_list.deleteItem();

			//絞込み条件設定&リストの並びなおし
			equip_item_sort_manager_.initCostumeSort( costume_list_, _initCostumeSort );

			//チュートリアルなら
			if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				//タブ選択無効
				weapon_tab_.box_collider.enabled = false;
				// In the tutorial both tab colliders are turned off, so the player cannot leave
				// the costume tab during the costume step.
				costume_tab_.box_collider.enabled = false;
			}

			//UI変更処理
			upper_ui_menu_.equip_item_param_window.setCostumeParameter( equip_costume_id_, chara_data_ );
		}

		/// <summary>
		/// UIメニュー開く
		/// </summary>
		public void openFilterMenu()
		{
			//何も実行されてなければ入力切る
			if( is_ending_event_ ) return;

			// The only check here is against an ending screen. The option flag blocks back, saving
			// and the other buttons until _closeMenu runs.
			is_option_event_ = true;

			GameSystem.instance.android_backkey.Reset();
			// While the filter window is open, the hardware back key closes it and clears the
			// option state.
			GameSystem.instance.android_backkey.SetEvent( () =>
			{
				equip_item_filter_manager_.closeWindow();
				_closeMenu();
			} );

			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			// Filtering always starts from the full weapon list; the result returns through
			// _updateEquipItemListFilter, and closing without a result returns through _closeMenu.
			equip_item_filter_manager_.openFilterWindow( weapon_list_clone_, _updateEquipItemListFilter, _closeMenu );
		}

		/// <summary>
		/// UIメニュー開く
		/// </summary>
		public void openSortMenu()
		{
			//何も実行されてなければ入力切る
			if( is_ending_event_ ) return;

			is_option_event_ = true;

			GameSystem.instance.android_backkey.Reset();
			// The hardware back key closes the sort window the same way the filter window's
			// handler does.
			GameSystem.instance.android_backkey.SetEvent( () =>
			{
				equip_item_sort_manager_.closeWindow();
				_closeMenu();
			} );

			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			//装備モードに応じて制御を分ける
			if( equip_mode_ == TeamEditDefine.EquipMode.Weapon )
			{
				// Weapon sorting works on the filtered list, so a sort keeps the current filter.
				equip_item_sort_manager_.openWeaponSort( weapon_list_, _updateEquipItemListSort, _closeMenu );
			}
			else
			{
				// Costume sorting works on the full costume list.
				equip_item_sort_manager_.openCostumeSort( costume_list_, _updateEquipItemListSort, _closeMenu );
			}
		}

		/// <summary>
		/// 絞込みメニュー閉じた
		/// </summary>
		private void _closeMenu()
		{
			// Clears the option flag and hands the hardware back key back to back, which reopens
			// the normal ending path.
			is_option_event_ = false;

			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.android_backkey.SetEvent( back );
		}

		/// <summary>
		/// UIメニュー閉じる
		/// </summary>
		private void _hide()
		{
			// All three UI groups hide in both tutorial and normal play.
			upper_ui_menu_.hideUI();
			lower_ui_menu_.hideUI();
			button_group_.hideUI();

			//チュートリアルじゃなければアルファ戻す
			if( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				// Outside the tutorial the fade tween plays backwards and the controller closes
				// the equip menu. In the tutorial only the UI hides, because _tutorialCreateModel
				// rebuilds the model and continues the chain.
				alpha_.PlayReverse();

				//自分のコントローラ消える
				team_edit_state_ctrl_.closeEquipMenu();
			}
		}

		/// <summary>
		/// 画面閉じる
		/// </summary>
		private void _closeScene()
		{
			// Input stays off until the controller's back transition takes over.
			GameSystem.instance.input_service.isInputEnable = false;

			team_edit_state_ctrl_.pushBack();
		}

		//***フィルター***//
		private void _initWeaponFilter( EquipData[] in_update_data_list, string in_filter_text )
		{
			// Initial filter result; it stores the list and label but builds no items, because the
			// sort setup that runs next creates them.
			weapon_list_ = in_update_data_list;

			filter_label_.text = in_filter_text;
		}

		/// <summary>
		/// 絞込み
		/// </summary>
		/// <param name="in_update_data"></param>
		private void _updateEquipItemListFilter( EquipData[] in_update_data_list, string in_sort_text )
		{
			//cri
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			//リスト削除
			weapon_list_ = in_update_data_list;
			// A new filter result replaces the list items; the parameter named in_sort_text is
			// what ends up in the filter label.
			lower_ui_menu_.equip_item_list.deleteItem();

			//今の今主を外してチームのリストから削除する
			if( weapon_list_.Length > 0 )
			{
				// A non-empty result hides the empty-list text and rebuilds the items in the order
				// the filter returned.
				no_item_text_.SetActive( false );

				//絞り込みたリストを追加
				lower_ui_menu_.equip_item_list.createItem( in_update_data_list, chara_data_, team_edit_state_ctrl_.special_effect, team_edit_state_ctrl_.team_list_manager.costume_all_list, equip_mode_, _previewEquipData, _revertEquipData, _openEquipItemDescriptionWindow );

				//装備している武器を取ってくる
				EquipData equiped_item = null;

				//リストの中から選ばれている武器を探す
				foreach( EquipData data in in_update_data_list )
				{
					// The loop keeps the last item whose id equals the current weapon pick. If the
					// picked weapon was filtered out, null is passed to setEquipedIcon.
					if( data.equip_id_ == equip_weapon_id_ )
					{
						equiped_item = data;
					}
				}

				lower_ui_menu_.equip_item_list.setEquipedIcon( equiped_item );
			}
			else
			{
				// An empty result leaves the list empty and shows the no-item text instead.
				no_item_text_.SetActive( true );
			}

			filter_label_.text = in_sort_text;
		}

		private void _initWeaponSort( EquipData[] in_update_data_list, string in_sort_text )
		{
			// Builds the weapon items in sorted order with the weapon mode passed explicitly, then
			// marks the picked weapon and sets the sort label.
			lower_ui_menu_.equip_item_list.createItem( in_update_data_list, chara_data_, team_edit_state_ctrl_.special_effect, team_edit_state_ctrl_.team_list_manager.costume_all_list, TeamEditDefine.EquipMode.Weapon, _previewEquipData, _revertEquipData, _openEquipItemDescriptionWindow );

			//装備している武器を取ってくる
			EquipData equiped_item = null;

			//リストの中から選ばれている武器を探す
			foreach( EquipData data in in_update_data_list )
			{
				// As in the filter update, the last match wins and null is passed when the pick is
				// not in the list.
				if( data.equip_id_ == equip_weapon_id_ )
				{
					equiped_item = data;
				}
			}

			lower_ui_menu_.equip_item_list.setEquipedIcon( equiped_item );

			sort_label_.text = in_sort_text;
		}

		private void _initCostumeSort( EquipData[] in_update_data_list, string in_sort_text )
		{
			// Same as the weapon sort setup but for costumes, matching against the costume pick.
			lower_ui_menu_.equip_item_list.createItem( in_update_data_list, chara_data_, team_edit_state_ctrl_.special_effect, team_edit_state_ctrl_.team_list_manager.costume_all_list, TeamEditDefine.EquipMode.Costume, _previewEquipData, _revertEquipData, _openEquipItemDescriptionWindow );

			//装備している衣装を取ってくる
			EquipData equiped_item = null;

			//リストの中から選ばれている衣装を探す
			foreach( EquipData data in in_update_data_list )
			{
				if( data.equip_id_ == equip_costume_id_ )
				{
					equiped_item = data;
				}
			}

			lower_ui_menu_.equip_item_list.setEquipedIcon( equiped_item );

			sort_label_.text = in_sort_text;
		}

		//***ソート***//
		/// <summary>
		/// TutorialEquipのみで使用のためあまり気にしない
		/// </summary>
		/// <param name="in_update_data"></param>
		private void _updateEquipItemListSort( EquipData[] in_update_data_list, string in_sort_text )
		{
			//リスト削除
			lower_ui_menu_.equip_item_list.deleteItem();

			//今の今主を外してチームのリストから削除する
			lower_ui_menu_.equip_item_list.createItem( in_update_data_list, chara_data_, team_edit_state_ctrl_.special_effect, team_edit_state_ctrl_.team_list_manager.costume_all_list, equip_mode_, _previewEquipData, _revertEquipData, _openEquipItemDescriptionWindow );

			//装備している武器を取ってくる
			EquipData equiped_item = null;

			//武器の場合
			if( equip_mode_ == TeamEditDefine.EquipMode.Weapon )
			{
				//リストの中から選ばれている武器を探す
				foreach( EquipData data in in_update_data_list )
				{
					// Rebuilds the list in the new order for either mode. In weapon mode the
					// picked weapon is marked, or null is passed when the filter hid it.
					if( data.equip_id_ == equip_weapon_id_ )
					{
						equiped_item = data;
					}
				}

				lower_ui_menu_.equip_item_list.setEquipedIcon( equiped_item );
			}
			//衣装の場合
			else
			{
				//リストの中から選ばれている衣装を探す
				foreach( EquipData data in in_update_data_list )
				{
					if( data.equip_id_ == equip_costume_id_ )
					{
						equiped_item = data;
					}
				}

				// Only the costume branch redraws the character stats before marking the picked
				// costume.
				upper_ui_menu_.equip_chara_param_window.setCharacterParameter( character_id_, equip_weapon_id_, equip_costume_id_, chara_data_ );

				lower_ui_menu_.equip_item_list.setEquipedIcon( equiped_item );
			}

			sort_label_.text = in_sort_text;
		}

		//***入れ替え処理***//
		/// <summary>
		/// 装備入れ替えイベントセット
		/// </summary>
		private void _setDropEvent()
		{
			// Each item dropped on the drop area reaches _update with its EquipData, and that is
			// the only route by which picks change here.
			equip_drop_event_listener_.setUpdateEvent( ( EquipData in_data ) =>
			{
				_update( in_data );
			} );
		}

		/// <summary>
		/// 装備データのプレビュー
		/// </summary>
		/// <param name="in_equip_data"></param>
		private void _previewEquipData( EquipData in_equip_data )
		{
			// Shows a comparison between the current pick and the given item in both stat windows
			// without changing any pick. The ids compared depend on equip_mode_.
			if( equip_mode_ == TeamEditDefine.EquipMode.Weapon )
			{
				//ステータスプレビュー
				upper_ui_menu_.equip_chara_param_window.previewCharacterWeaponParameter( character_id_, equip_weapon_id_, in_equip_data.equip_id_, chara_data_ );

				//アイテムパラメータプレビュー
				upper_ui_menu_.equip_item_param_window.previewWeaponParameter( equip_weapon_id_, in_equip_data.equip_id_, chara_data_ );
			}
			else
			{
				//ステータスプレビュー
				upper_ui_menu_.equip_chara_param_window.previewCharacterCostumeParameter( character_id_, equip_costume_id_, in_equip_data.equip_id_, chara_data_ );

				//アイテムパラメータプレビュー
				upper_ui_menu_.equip_item_param_window.previewCostumeParameter( equip_costume_id_, in_equip_data.equip_id_, chara_data_ );
			}
		}

		/// <summary>
		/// 装備データのプレビュー終了
		/// </summary>
		private void _revertEquipData()
		{
			//chara_data からステータスを再計算して一時保存
			upper_ui_menu_.equip_chara_param_window.setCharacterParameter( character_id_, equip_weapon_id_, equip_costume_id_, chara_data_ );

			//アイテムパラメータプレビュー
			if( equip_mode_ == TeamEditDefine.EquipMode.Weapon )
			{
				// Redraws both windows from the current picks, undoing whatever a preview showed.
				upper_ui_menu_.equip_item_param_window.setWeaponParameter( equip_weapon_id_, chara_data_ );
			}
			else
			{
				upper_ui_menu_.equip_item_param_window.setCostumeParameter( equip_costume_id_, chara_data_ );
			}
		}

		/// <summary>
		/// データの更新
		/// </summary>
		/// <param name="in_data"></param>
		private void _update( EquipData in_data )
		{
			// Applies a dropped item to the current mode: it updates the pick, the header icon,
			// the list marker, both stat windows and the model. The OK button is recomputed only
			// after the model change reports back.
			if( equip_mode_ == TeamEditDefine.EquipMode.Weapon )
			{
				equip_weapon_id_ = in_data.equip_id_;

				//アイコン差し替え
				MasterCharacterWeaponsData weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[in_data.equip_id_];
				weapon_icon_.chanageIcon( Common.ItemIcon.ItemCategory.Weapon, weapon_master.weaponId, 1, 0, ( chara_data_.characterId - 1 ), in_data.rarity_ );
				lower_ui_menu_.equip_item_list.setEquipedIcon( in_data );

				//ステータス
				upper_ui_menu_.equip_chara_param_window.setCharacterParameter( character_id_, equip_weapon_id_, equip_costume_id_, chara_data_ );
				//アイテムパラメータセット
				upper_ui_menu_.equip_item_param_window.setWeaponParameter( equip_weapon_id_, chara_data_ );

				//モデルを作成
				if( character_id_ == 6 )
				{
					// Character id 6 swaps the whole base model with the weapon model file; other
					// characters only swap the weapon.
					model_manager_.changeDoll( in_data.model_weapon_file_name_, _completeChangeModel );
				}
				else
				{
					model_manager_.changeWeapon( in_data.model_weapon_file_name_, _completeChangeModel );
				}

				//チュートリアルだったら
				if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
				{
					// In the tutorial, the list locks and the next step starts right after the
					// model change is requested, without waiting for it.
					lower_ui_menu_.equip_item_list.setListEnable( false );
					_tutorialEquipWeaponEnd();
				}
			}
			else
			{
				// The costume branch also refreshes the everyday-costume label: it offers to
				// release when the new pick equals the character's everyday costume, and to set it
				// otherwise.
				equip_costume_id_ = in_data.equip_id_;

				//普段着にセットした物かどうかチェック
				if( chara_data_.costumeId != equip_costume_id_ )
				{
					favorite_label_.text = "普段着にする";
				}
				else
				{
					favorite_label_.text = "普段着を解除する";
				}

				//アイコン差し替え
				MasterCharacterCostumeData costume_master = GameSystem.instance.master_data_service.masterCharacterCostumes[in_data.equip_id_];
				// The icon uses the rarity carried on the dropped EquipData, which
				// _convertCostumeEquipData copied from the master record.
				costume_icon_.chanageIcon( Common.ItemIcon.ItemCategory.Costume, costume_master.costumeId, 1, 0, ( chara_data_.characterId - 1 ), in_data.rarity_ );
				lower_ui_menu_.equip_item_list.setEquipedIcon( in_data );

				//ステータス
				upper_ui_menu_.equip_chara_param_window.setCharacterParameter( character_id_, equip_weapon_id_, equip_costume_id_, chara_data_ );
				//アイテムパラメータセット
				upper_ui_menu_.equip_item_param_window.setCostumeParameter( equip_costume_id_, chara_data_ );

				//チュートリアルの場合コールバック先が違う
				Action complete_event = null;
				// In the tutorial, the next step waits until the body change completes, because
				// _tutorialCompleteChangeModel moves the tutorial forward.
				if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
				{
					complete_event = _tutorialCompleteChangeModel;
				}
				else
				{
					complete_event = _completeChangeModel;
				}

				//モデルを作成
				model_manager_.changeBody( in_data.model_body_file_name_, complete_event );
			}
		}

		/// <summary>
		/// モデルセットアップ完了
		/// </summary>
		private void _completeChangeModel()
		{
			//決定ボタン有効処理
			_setOkButtonEnable( _checkDifferenceEquipItem( equip_weapon_id_, equip_costume_id_ ) );
		}

		/// <summary>
		/// チュートリアルでのモデルセットアップ完了
		/// </summary>
		private void _tutorialCompleteChangeModel()
		{
			// Order matters: _tutorialEquipCostumeEnd leads to _tutorialEnd, which sets
			// is_tutorial_complate_. That makes the following _completeChangeModel the first call
			// in the tutorial that can turn the OK button on.
			lower_ui_menu_.equip_item_list.setListEnable( false );
			_tutorialEquipCostumeEnd();

			//決定ボタン有効処理
			_completeChangeModel();
		}

		/// <summary>
		/// 決定ボタンの有効化状態
		/// </summary>
		/// <param name="in_enabled"></param>
		private void _setOkButtonEnable( bool in_enabled )
		{
			//チュートリアルで、まだ装備を終えられていない時
			if( GameSystem.instance.user_parameter_.user_data_.isTutorial() && !is_tutorial_complate_ )
			{
				//ここで処理終了
				return;
			}

			//通常の処理
			ok_button_.isEnabled = in_enabled;
		}

		/// <summary>
		/// 戻るアラートウィンドウ開く
		/// </summary>
		private void _openRevertAlertWindow()
		{
			//cri
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			//端末の戻るボタンイベントを消す
			GameSystem.instance.android_backkey.Reset();

			//選択肢
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> action_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			//選択肢追加
			action_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () =>
			{
				//入力切る
				GameSystem.instance.input_service.isInputEnable = false;

				//パーティ編成画面に遷移する時は演出を入れないので
				if( !is_equipment_customize_only_ )
				{
					//ホームに戻る
					if( is_push_back_home_ )
					{
						//端末の戻るボタンイベントを消す
						//（カメラがホームまで飛んだあと端末戻るキーイベントが設定されるチュートリアルの挙動を防ぐために事前に消す）
						GameSystem.instance.android_backkey.Reset();
						// The discard dialog's OK turns input off and then follows four routes. A
						// home press goes to the home menu in both modes. In team mode a back
						// press restores the picks and hides. In equipment-only mode a back press
						// pops the scene. The dialog wording built below uses the team text only
						// when equipment is unchanged but team data changed.
						GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null, null );
					}
					else
					{
						//装備IDをもとに戻す
						equip_weapon_id_ = equiped_weapon_id_;
						// The picks are restored before hiding, so a caller reading the getters
						// afterwards sees the ids the screen opened with.
						equip_costume_id_ = equiped_costume_id_;

						_hide();
					}
				}
				//装備のみだった場合
				else
				{
					//ホームに戻る
					if( is_push_back_home_ )
					{
						//端末の戻るボタンイベントを消す
						//（カメラがホームまで飛んだあと端末戻るキーイベントが設定されるチュートリアルの挙動を防ぐために事前に消す）
						GameSystem.instance.android_backkey.Reset();
						GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null, null );
					}
					else
					{
						// In equipment-only mode there is no hide effect; the scene is popped
						// directly.
						_closeScene();
					}

				}
			} ) );
			// Cancel lowers the ending flag, turns input back on and restores the hardware back
			// handler that was removed when the dialog opened.
			action_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel, () =>
			{
				is_ending_event_ = false;

				//入力戻す
				GameSystem.instance.input_service.isInputEnable = true;

				//戻るイベント
				GameSystem.instance.android_backkey.SetEvent( back );
			} ) );

			//デフォはアイテム変更メッセージ
			string message_title_text = "装備情報に変更があります。\n破棄されますがよろしいですか？";

			//装備に変更がなくて、チームに変更がある場合
			if( !_checkDifferenceEquipItem( equip_weapon_id_, equip_costume_id_ ) && _checkDifferenceTeamData() )
			{
				//ダイアログを作成
				message_title_text = "チーム情報に変更があります。\n破棄されますが、よろしいですか？";
			}

			//ダイアログを作成
			GameSystem.instance.common_popup_window.Open( message_title_text, action_list, true );
		}

		/// <summary>
		/// アイテム詳細窓を開く
		/// </summary>
		/// <param name="in_data"></param>
		/// <param name="in_callback"></param>
		private void _openEquipItemDescriptionWindow(EquipData in_data, Action in_callback)
		{
			// type_ was set to 0 for weapons and 1 for costumes in the converters, so it picks
			// which parameter set the detail window shows.
			if( in_data.type_ == 0 )
			{
				equip_item_description_.setWeaponParameter( in_data.equip_id_, chara_data_ );
			}
			else
			{
				equip_item_description_.setCostumeParameter( in_data.equip_id_, chara_data_, team_edit_state_ctrl_.team_list_manager.costume_all_list );
			}

			// The hardware back handler is removed while the detail window is open; _close
			// restores it when the window reports closing.
			GameSystem.instance.android_backkey.Reset();
			equip_item_description_.openWindow( () =>
			{
				// The cancel sound and back handler are restored before the list's own callback
				// runs.
				_close();
				//アクションイベント
				in_callback();
			} );
		}

		/// <summary>
		/// アイテムのメニュー閉じるとき
		/// </summary>
		private void _close()
		{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel", null, false );

			GameSystem.instance.android_backkey.SetEvent( back );
		}

		/// <summary>
		/// 何か装備に変更点あるか
		/// </summary>
		/// <param name="in_weapon_id"></param>
		/// <param name="in_costume_id"></param>
		/// <returns></returns>
		private bool _checkDifferenceEquipItem( int in_weapon_id, int in_costume_id )
		{
			// Compares only against the baseline, so changing an item and then changing it back
			// counts as no change.
			if( in_weapon_id != equiped_weapon_id_ )
			{
				return true;
			}
			if( in_costume_id != equiped_costume_id_ )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// チーム情報に変更があるか
		/// </summary>
		/// <returns></returns>
		private bool _checkDifferenceTeamData()
		{
			// Team changes are tracked by the team list manager, not by this screen.
			return team_edit_state_ctrl_.team_list_manager.check_changed_team_data;
		}

		/// <summary>
		/// オプションウィンドウは開いているか
		/// </summary>
		/// <returns></returns>
		private bool _isOpenOptionWindow()
		{
			//絞込み、並び替えを動作しているなら
			if( is_option_event_ )return true;
			// The window counts as open if the option flag is set or either manager reports itself
			// open.
			if( equip_item_filter_manager_.is_open )return true;
			if( equip_item_sort_manager_.is_open ) return true;
			return false;
		}

		/// <summary>
		/// リストをEquipData型に変換
		/// </summary>
		/// <param name="in_equip_data_list"></param>
		/// <returns></returns>
		private EquipData[] _convertWeaponEquipData( WebClient.Struct.WeaponInfo[] in_equip_data_list )
		{
			List<EquipData> equip_data = new List<EquipData>();

			for( int i = 0; i < in_equip_data_list.Length; i++ )
			{
				// One EquipData is built per server entry, in the same order. The id comes from
				// the master record found by the entry's id, and the level comes from the entry.
				// An empty array gives an empty result.
				MasterCharacterWeaponsData weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[in_equip_data_list[i].id];

				EquipData add_data = new EquipData();
				add_data.equip_id_ = weapon_master.weaponId;
				add_data.rarity_ = weapon_master.rarity;
				add_data.lv_ = in_equip_data_list[i].level;
				add_data.atk_ = weapon_master.baseAttackPoint;
				add_data.range_type_ = weapon_master.weaponType;
				// 0 marks a weapon for _openEquipItemDescriptionWindow.
				add_data.type_ = 0;
				add_data.model_weapon_file_name_ = weapon_master.modelData;

				equip_data.Add( add_data );
			}

			return equip_data.ToArray();
		}

		private EquipData[] _convertCostumeEquipData( WebClient.Struct.CostumeInfo[] in_equip_data_list )
		{
			List<EquipData> equip_data = new List<EquipData>();

			for( int i = 0; i < in_equip_data_list.Length; i++ )
			{
				// Costumes get endurance and agility plus the body model file instead of attack,
				// range and weapon model.
				MasterCharacterCostumeData costume_master = GameSystem.instance.master_data_service.masterCharacterCostumes[in_equip_data_list[i].id];

				EquipData add_data = new EquipData();
				add_data.equip_id_ = costume_master.costumeId;
				add_data.rarity_ = costume_master.rarity;
				add_data.lv_ = in_equip_data_list[i].level;
				add_data.hp_ = costume_master.baseEndurancePoint;
				add_data.spd_ = costume_master.baseAgilityPoint;
				// 1 marks a costume.
				add_data.type_ = 1;
				add_data.model_body_file_name_ = costume_master.modelBody;


				equip_data.Add( add_data );
			}

			return equip_data.ToArray();
		}

		/// <summary>
		/// チュートリアルセットアップ
		/// </summary>
		public void setTutorialSetting()
		{
			//絞込み不可
			filter_button_.isEnabled = false;

			//普段着無効
			favorite_button_.isEnabled = false;

			//チュートリアル開始
			_tutorialEquipWeaponStart();
		}

		/// <summary>
		/// チュートリアル：武器装備スタート
		/// </summary>
		private void _tutorialEquipWeaponStart()
		{
			//未装備
			is_tutorial_complate_ = false;


			//カーソル生成
			tutorial_cursor_trans_ = tutorial_cursor_spawn_pool_.Spawn( tutorial_cursor_prefab_ );
			// First tutorial step, started by setTutorialSetting after filter and everyday-costume
			// are disabled. The OK button is locked, and a cursor and arrow are spawned from the
			// pools that Awake creates only in tutorial mode.
			tutorial_navigate_trans_ = tutorial_navigate_spawn_pool_.Spawn( tutorial_navigate_prefab_ );

			//親をキャラ一覧のアイテムに
			tutorial_cursor_trans_.SetParent( this.transform );
			// The cursor sits under this object at the fixed position of the list slot the player
			// must drag from.
			tutorial_cursor_trans_.localPosition = new Vector3( -510, -220 );
			tutorial_cursor_trans_.localScale = Vector3.one;

			//吸着カーソルの色を変更
			UISprite sprite = tutorial_cursor_trans_.GetComponent<Tutorial.TutorialCursorController>().sprite;
			// Cursor highlight size is 150 by 140, drawn at depth 30.
			sprite.width = 150;
			sprite.height = 140;
			sprite.depth = 30;

			//矢印セットアップ
			tutorial_navigate_trans_.SetParent( tutorial_cursor_trans_ );
			// The arrow is a child of the cursor, so it moves with the cursor and is despawned
			// alongside it.
			tutorial_navigate_trans_.localPosition = new Vector3( 20, -20 );
			tutorial_navigate_trans_.localScale = Vector3.one;

			//カーソル出す
			tutorial_cursor_trans_.gameObject.SetActive( true );

			//矢印動かす
			Vector3 start_pos = tutorial_navigate_trans_.localPosition;
			Tutorial.TutorialArrowController arrow = tutorial_navigate_trans_.GetComponent<Tutorial.TutorialArrowController>();
			// The arrow loops from its start point to 320 units higher; for example, a start of
			// (20, -20) ends at (20, 300).
			arrow.play( start_pos, new Vector3( start_pos.x, start_pos.y + 320 ), UITweener.Style.Loop, 1f, 0.5f );

			//入れ替え判定を有効に
			drop_collider_.SetActive( true );
		}

		/// <summary>
		/// チュートリアル：武器装備終了
		/// </summary>
		private void _tutorialEquipWeaponEnd()
		{
			//矢印停止
			Tutorial.TutorialArrowController arrow = tutorial_navigate_trans_.GetComponent<Tutorial.TutorialArrowController>();
			// The arrow is stopped before despawning, and the drop area closes so no second weapon
			// swap can happen.
			arrow.stop();

			//プールを戻す
			tutorial_navigate_spawn_pool_.Despawn( tutorial_navigate_trans_, tutorial_cursor_trans_ );
			tutorial_cursor_spawn_pool_.Despawn( tutorial_cursor_trans_ );

			//入れ替え判定を無効に
			drop_collider_.SetActive( false );

			//次の
			_tutorialChangeEquipTypeStart();
		}

		/// <summary>
		/// チュートリアル：装備変更タイプを変える
		/// </summary>
		private void _tutorialChangeEquipTypeStart()
		{
			//カーソル生成
			tutorial_cursor_trans_ = tutorial_cursor_spawn_pool_.Spawn( tutorial_cursor_prefab_ );
			tutorial_navigate_trans_ = tutorial_navigate_spawn_pool_.Spawn( tutorial_navigate_prefab_ );

			//親をキャラ一覧のアイテムに
			tutorial_cursor_trans_.SetParent( costume_tab_.transform );
			// Second step: the cursor moves onto the costume tab at (0, 42) with a 200 by 90
			// highlight.
			tutorial_cursor_trans_.localPosition = new Vector3( 0, 42 );
			tutorial_cursor_trans_.localScale = Vector3.one;

			//吸着カーソルの色を変更
			UISprite sprite = tutorial_cursor_trans_.GetComponent<Tutorial.TutorialCursorController>().sprite;
			sprite.width = 200;
			sprite.height = 90;
			sprite.depth = 30;

			//矢印セットアップ
			tutorial_navigate_trans_.SetParent( tutorial_cursor_trans_ );
			tutorial_navigate_trans_.localPosition = new Vector3( 60, -75 );
			tutorial_navigate_trans_.localScale = Vector3.one;

			//イベント登録
			tutorial_event_ = new EventDelegate();
			tutorial_event_.target = this;
			// NGUI resolves this EventDelegate by method name, so renaming
			// _tutorialChangeEquipTypeEnd would break the step silently.
			tutorial_event_.methodName = "_tutorialChangeEquipTypeEnd";

			// The tab's click runs the next step in addition to its own handlers; the tab collider
			// is enabled below so the click can reach it.
			costume_tab_.trigger.onClick.Add( tutorial_event_ );

			//矢印動かす
			Vector3 start_pos = Vector3.zero;
			Tutorial.TutorialArrowController arrow = tutorial_navigate_trans_.GetComponent<Tutorial.TutorialArrowController>();
			// This arrow loops between (0, 0) and (-5, 30).
			arrow.play( start_pos, new Vector3( start_pos.x - 5, start_pos.y + 30 ), UITweener.Style.Loop, 1f, 0f );

			//ボタン有効化
			costume_tab_.GetComponent<Collider>().enabled = true;
		}

		/// <summary>
		/// チュートリアル：装備変更タイプを変えた
		/// </summary>
		private void _tutorialChangeEquipTypeEnd()
		{
			//プールを戻す
			tutorial_navigate_spawn_pool_.Despawn( tutorial_navigate_trans_, tutorial_cursor_trans_ );
			// The click handler is removed so later tab presses do not restart the costume step.
			tutorial_cursor_spawn_pool_.Despawn( tutorial_cursor_trans_ );

			//イベント消す
			costume_tab_.trigger.onClick.Remove( tutorial_event_ );

			//次の
			_tutorialEquipCostumeStart();
		}

		/// <summary>
		/// チュートリアル：衣装装備開始
		/// </summary>
		private void _tutorialEquipCostumeStart()
		{
			//カーソル生成
			tutorial_cursor_trans_ = tutorial_cursor_spawn_pool_.Spawn( tutorial_cursor_prefab_ );
			tutorial_navigate_trans_ = tutorial_navigate_spawn_pool_.Spawn( tutorial_navigate_prefab_ );

			//親をキャラ一覧のアイテムに
			tutorial_cursor_trans_.SetParent( this.transform );
			// Third step: the cursor returns to the list slot, 5 units further left than in the
			// weapon step, and the drop area reopens for one costume swap.
			tutorial_cursor_trans_.localPosition = new Vector3( -515, -220 );
			tutorial_cursor_trans_.localScale = Vector3.one;

			//吸着カーソルの色を変更
			UISprite sprite = tutorial_cursor_trans_.GetComponent<Tutorial.TutorialCursorController>().sprite;
			sprite.width = 150;
			sprite.height = 140;
			sprite.depth = 30;

			//矢印セットアップ
			tutorial_navigate_trans_.SetParent( tutorial_cursor_trans_ );
			tutorial_navigate_trans_.localPosition = new Vector3( 20, -20 );
			tutorial_navigate_trans_.localScale = Vector3.one;

			//矢印動かす
			Vector3 start_pos = tutorial_navigate_trans_.localPosition;
			// The cursor is activated before the arrow starts looping up 320 units, the same
			// motion as the weapon step.
			tutorial_cursor_trans_.gameObject.SetActive( true );
			Tutorial.TutorialArrowController arrow = tutorial_navigate_trans_.GetComponent<Tutorial.TutorialArrowController>();
			arrow.play( start_pos, new Vector3( start_pos.x, start_pos.y + 320 ), UITweener.Style.Loop, 1f, 0.5f );

			//入れ替え判定を有効に
			drop_collider_.SetActive( true );
		}

		/// <summary>
		/// チュートリアル：衣装装備終了
		/// </summary>
		private void _tutorialEquipCostumeEnd()
		{
			//矢印停止
			Tutorial.TutorialArrowController arrow = tutorial_navigate_trans_.GetComponent<Tutorial.TutorialArrowController>();
			// Closing the drop area stops further costume swaps and leads to the final OK step.
			arrow.stop();

			//プールを戻す
			tutorial_navigate_spawn_pool_.Despawn( tutorial_navigate_trans_, tutorial_cursor_trans_ );
			tutorial_cursor_spawn_pool_.Despawn( tutorial_cursor_trans_ );

			//入れ替え判定を無効に
			drop_collider_.SetActive( false );

			//次の
			_tutorialEnd();
		}

		/// <summary>
		/// チュートリアル：終了
		/// </summary>
		private void _tutorialEnd()
		{
			//装備済み
			is_tutorial_complate_ = true;


			//カーソル生成
			tutorial_cursor_trans_ = tutorial_cursor_spawn_pool_.Spawn( tutorial_cursor_prefab_ );
			// Final step: marks the tutorial complete so _setOkButtonEnable takes effect, then
			// places a 140 by 140 cursor on the OK button with its arrow at (-50, -90), rotated
			// -45 degrees.
			tutorial_navigate_trans_ = tutorial_navigate_spawn_pool_.Spawn( tutorial_navigate_prefab_ );

			//ボタンを取得
			UIButton ok_button = ok_button_.GetComponent<UIButton>();

			//親を決定ボタンに
			tutorial_cursor_trans_.SetParent( ok_button_.transform );
			tutorial_cursor_trans_.localPosition = Vector3.zero;
			tutorial_cursor_trans_.localScale = Vector3.one;

			//吸着カーソルの色を変更
			UISprite sprite = tutorial_cursor_trans_.GetComponent<Tutorial.TutorialCursorController>().sprite;
			sprite.width = 140;
			sprite.height = 140;
			sprite.depth = 30;

			//矢印セットアップ
			tutorial_navigate_trans_.SetParent( tutorial_cursor_trans_ );
			tutorial_navigate_trans_.localPosition = new Vector3( -50, -90 );
			tutorial_navigate_trans_.localRotation = Quaternion.Euler( new Vector3( 0, 0, -45 ) );
			tutorial_navigate_trans_.localScale = Vector3.one;

			//イベント登録
			tutorial_event_ = new EventDelegate();
			tutorial_event_.target = this;
			// Resolved by method name like the tab event, so _tutorialFadeIn must keep this name.
			tutorial_event_.methodName = "_tutorialFadeIn";

			//矢印動かす
			Vector3 start_pos = Vector3.zero;
			Tutorial.TutorialArrowController arrow = tutorial_navigate_trans_.GetComponent<Tutorial.TutorialArrowController>();
			arrow.play( start_pos, new Vector3( start_pos.x - 5, start_pos.y + 30 ), UITweener.Style.Loop, 1f, 0f );

			//イベントセット
			ok_button.onClick.Clear();
			// All of the OK button's click handlers are cleared, so a tap runs only the tutorial
			// fade and never fixItem.
			ok_button.onClick.Add( tutorial_event_ );
		}

		/// <summary>
		/// チュートリアル：フェードイン
		/// </summary>
		private void _tutorialFadeIn()
		{
			// The OK button is disabled first so a second tap cannot start another fade.
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false );

			//決定ボタン
			ok_button_.isEnabled = false;

			//フェードイン
			GameSystem.instance.fade_controller.FadeIn( 0.2f, 1.0f, _tutorialCreateModel );
		}

		/// <summary>
		/// チュートリアル：モデル生成
		/// </summary>
		private void _tutorialCreateModel()
		{
			//ズーム戻す
			model_manager_.zoomOutCamera();
			// While the screen is faded, the camera zooms back out and the model manager closes.
			// The UI hides through the tutorial branch of _hide, and the model is rebuilt with the
			// chosen items before fading back.
			model_manager_.close();

			//UI消して
			_hide();

			//装備を変更
			setUpTutorialEquipItem( _tutorialFadeOut );
		}

		/// <summary>
		/// チュートリアル：フェードアウト
		/// </summary>
		private void _tutorialFadeOut()
		{
			// Same fade call as _tutorialFadeIn, with 0 instead of 1.0, and then the final
			// cleanup.
			GameSystem.instance.fade_controller.FadeIn( 0.2f, 0f, _tutorialEndEvent );
		}

		/// <summary>
		/// チュートリアル：終了イベント
		/// </summary>
		private void _tutorialEndEvent()
		{
			//プールを戻す
			tutorial_navigate_spawn_pool_.Despawn( tutorial_navigate_trans_, tutorial_cursor_trans_ );
			// The last cursor and arrow go back to their pools and the tutorial click handler is
			// removed; control then passes to the team list manager's tutorial step.
			tutorial_cursor_spawn_pool_.Despawn( tutorial_cursor_trans_ );

			//ボタンを取得
			UIButton ok_button = ok_button_.GetComponent<UIButton>();

			//イベント消す
			ok_button.onClick.Remove( tutorial_event_ );

			team_edit_state_ctrl_.team_list_manager.tutorialEditFinishStart();
		}

		/// <summary>
		/// キャラ装備を変更するためにAPIを呼び出す
		/// </summary>
		private void _connectionCharacterEquipChange()
		{
			// Also the retry path from _errorCallback: back key off, loading shown and input off
			// until the result or error window appears.
			GameSystem.instance.android_backkey.Reset();

			GameSystem.instance.loading_indicator.SetActive( true );

			//入力切る
			GameSystem.instance.input_service.isInputEnable = false;

			// Handlers are assigned on every call so the retry path uses the same callbacks.
			character_equip_.success_handler = _requestSuccessCharacterEquipChange;
			character_equip_.failure_handler = _requestFailureCharacterEquipChange;
			// The current picks are what the server is asked to equip.
			character_equip_.Request( character_id_, equip_weapon_id_, equip_costume_id_ );
		}

		/// <summary>
		/// APIリクエスト成功
		/// </summary>
		/// <param name="in_responce"></param>
		private void _requestSuccessCharacterEquipChange( WebClient.API.characterEquipRespons in_responce )
		{
			//装備初期化データ
			equiped_weapon_id_ = equip_weapon_id_;
			// Moving the baseline to the saved picks makes isChangeEquip false, so backing out
			// afterwards leaves without the discard dialog.
			equiped_costume_id_ = equip_costume_id_;

			_openCharacterEquipChangeResultWindow();
		}

		/// <summary>
		/// リクエスト失敗
		/// </summary>
		/// <param name="in_error"></param>
		private void _requestFailureCharacterEquipChange( WebClient.API.ErrorClass in_error )
		{
			// Input comes back on so the player can use the error window.
			GameSystem.instance.input_service.isInputEnable = true;

			GameSystem.instance.loading_indicator.SetActive( false );

			// The error window's callback is _errorCallback.
			GameSystem.instance.error_window.Open( in_error, false, true, _errorCallback );
		}

		/// <summary>
		/// エラーウィンドウのコールバック
		/// </summary>
		/// <param name="in_result"></param>
		private void _errorCallback( bool in_result )
		{
			//入力切る
			GameSystem.instance.input_service.isInputEnable = false;

			// in_result is not read, so each close of the error window sends the same equip
			// request again.
			_connectionCharacterEquipChange();
		}

		/// <summary>
		/// 装備変更結果を表示
		/// </summary>
		private void _openCharacterEquipChangeResultWindow()
		{
			// The result dialog's OK lowers the fixing flag and restores the back handler, which
			// is the end of a save in equipment-only mode.
			GameSystem.instance.loading_indicator.SetActive( false );

			//選択肢
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> action_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			//選択肢追加
			action_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () =>
			{
				is_fix_event_ = false;

				//戻るイベント
				GameSystem.instance.android_backkey.SetEvent( back );
			} ) );

			//ダイアログを作成
			GameSystem.instance.common_popup_window.Open( "装備を変更しました！", action_list, true );
		}

		/// <summary>
		/// 普段着情報を更新
		/// </summary>
		private void _connectionFavoriteCostume( int in_equip_id )
		{
			// Sends favorite_costume_id_ as set in _openAlertFavoriteSettingWindow, where 0 means
			// release; the retry path calls this with the same stored value.
			GameSystem.instance.loading_indicator.SetActive( true );

			//入力切る
			GameSystem.instance.input_service.isInputEnable = false;

			costume_change_.success_handler = _requestSuccessFavoriteCostume;
			costume_change_.failure_handler = _requestFailureFavoriteCostume;
			costume_change_.Request( character_id_, in_equip_id );
		}

		/// <summary>
		/// APIリクエスト成功
		/// </summary>
		/// <param name="in_responce"></param>
		private void _requestSuccessFavoriteCostume( WebClient.API.costumeChangeChangeRespons in_responce )
		{
			//解除した場合
			if( favorite_costume_id_ == 0 )
			{
				// Locally a release is stored as -1, while the request carried 0. For example,
				// releasing costume 12 leaves costumeId at -1 and the list marker cleared by
				// setFavoriteItem(0).
				chara_data_.costumeId = -1;
			}
			else
			{
				chara_data_.costumeId = favorite_costume_id_;
			}

			//お気に入りアイテムラベル切り替え処理
			lower_ui_menu_.equip_item_list.setFavoriteItem( favorite_costume_id_ );

			//お気に入りボタンラベル切り替え処理
			if( favorite_costume_id_ == 0 )
			{
				// After a release the label offers to set again; after a set, costumeId was just
				// made equal to favorite_costume_id_, so the label offers to release.
				favorite_label_.text = "普段着にする";
			}
			else if( chara_data_.costumeId != favorite_costume_id_ )
			{
				favorite_label_.text = "普段着にする";
			}
			else
			{
				favorite_label_.text = "普段着を解除する";
			}

			_openFavoriteCostumeResultWindow();
		}

		/// <summary>
		/// リクエスト失敗
		/// </summary>
		/// <param name="in_error"></param>
		private void _requestFailureFavoriteCostume( WebClient.API.ErrorClass in_error )
		{
			//入力戻す
			GameSystem.instance.input_service.isInputEnable = true;

			// Same recovery as the equip request, with _errorFavoriteCostumeCallback as the error
			// window's callback.
			GameSystem.instance.loading_indicator.SetActive( false );

			GameSystem.instance.error_window.Open( in_error, false, true, _errorFavoriteCostumeCallback );
		}

		/// <summary>
		/// エラーウィンドウのコールバック
		/// </summary>
		/// <param name="in_result"></param>
		private void _errorFavoriteCostumeCallback( bool in_result )
		{
			//入力切る
			GameSystem.instance.input_service.isInputEnable = false;

			// Retries with the stored favorite id, so the retry sends the same set or release.
			_connectionFavoriteCostume( favorite_costume_id_ );
		}

		/// <summary>
		/// 普段着変更結果を表示
		/// </summary>
		private void _openFavoriteCostumeResultWindow()
		{
			GameSystem.instance.loading_indicator.SetActive( false );

			//選択肢
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> action_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			//選択肢追加
			action_list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () =>
			{
				//戻るイベント
				GameSystem.instance.android_backkey.SetEvent( back );
			} ) );

			//ダイアログ表示文字初期化
			string message_title_text = "普段着を変更しました！";

			// Only the title changes between a set and a release; the OK button restores the
			// hardware back handler.
			if( favorite_costume_id_ == 0 )
			{
				//ダイアログ表示文字設定
				message_title_text = "普段着を解除しました！";
			}

			//ダイアログを作成
			GameSystem.instance.common_popup_window.Open( message_title_text, action_list, true );
		}


		void Awake()
		{
			// The cursor and arrow pools exist only if the user was in the tutorial when this
			// component woke up; the tutorial steps and OnDestroy rely on that.
			if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				//プール設定
				tutorial_cursor_spawn_pool_ = PoolManager.Pools.Create( tutorial_cursor_prefab_.name );
				tutorial_cursor_spawn_pool_.CreatePrefabPool( new PrefabPool( tutorial_cursor_prefab_.transform ) );
				// The arrow pool is named from its prefab name plus a suffix, while the cursor
				// pool uses the bare prefab name.
				tutorial_navigate_spawn_pool_ = PoolManager.Pools.Create( tutorial_navigate_prefab_.name + "inEquip" );
				tutorial_navigate_spawn_pool_.CreatePrefabPool( new PrefabPool( tutorial_navigate_prefab_.transform ) );
			}
		}

		void OnDestroy()
		{
			// On destruction in tutorial mode, any cursor or arrow still spawned goes back to its
			// pool.
			if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				//何かspawnしていたらpoolを返す
				tutorial_cursor_spawn_pool_.DespawnAll();
				tutorial_navigate_spawn_pool_.DespawnAll();

			}
		}
	}
}
