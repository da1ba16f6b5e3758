/*
 * Manages the scrolling list of owned characters to choose from. setCharacterList stores the list,
 * and createCharacterList spawns a pooled CharacterItem for each character except id 25. It marks
 * main and support assignments from the party data, sends taps to updateCharacter, and wraps long
 * taps. A tap loads that character's voice sheet in a coroutine, then plays a voice, reports the
 * choice and closes. Closing, by back key or after a choice, despawns the items and hides the UI
 * with input blocked. It then calls the end callback. Loaded sheet names are kept and unloaded in
 * OnDestroy.
 */
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace TeamEdit
{
	//	登録可能なキャラクター一覧のマネージャー
	public class CharacterListManager : Common.MenuUIBase
	{
		//	delegate
		public delegate void LongTapEventDelegate( WebClient.Struct.Character in_character_data, Action in_callback );
		public delegate void UpdateEventDelegate( WebClient.Struct.Character in_character_data );

		//	----------------------------------------------
		//	public
		public bool is_open
		{
			// Set true in showUI and false in _close. hideUI alone does not clear it.
			get{ return is_open_; }
		}

		//	プレハブ
		[SerializeField]
		private GameObject chara_item_prefab_;

		[SerializeField]
		private UIGrid continer_;

		[SerializeField]
		private UIScrollView scroll_view_;

		[SerializeField]
		private TweenAlpha background_;


		//	キャラの更新を通達
		private UpdateEventDelegate update_event_;
		//	ロングタップイベント
		private LongTapEventDelegate long_tap_event_;


		//	表示キャラクターリスト
		private List<CharacterItem> item_list_ = new List<CharacterItem>();
		//	プール
		private PathologicalGames.SpawnPool spawn_pool_;
		//	持ちキャラの情報
		private List<WebClient.Struct.Character> character_list_;
		//	ボイス再生用
		private string voice_sheet_name_ = string.Empty;
		/// <summary>
		/// Written by the latest voice load and read by _changeCharacter, so they always describe
		/// the most recent tap.
		/// </summary>
		private string voice_cue_name_ = string.Empty;
		//	ボイスリスト
		private List<string> voice_name_list_ = new List<string>();
		//	更新するキャラクター情報
		private WebClient.Struct.Character update_character_ = null;

		private bool is_open_ = false;
		private Action end_callback_;

		//	----------------------------------------------
		//	public

		//	詳細情報のセット
		public void setCharacterList( List<WebClient.Struct.Character> in_character_list )
		{
			// Only the reference is kept. createCharacterList reads it, so this method has to be
			// called first.
			character_list_ = in_character_list;
		}

		//	表示するキャラクター一覧を生成
		public void createCharacterList( PartyData in_team_data
																	 , Action in_end_callback
																	 , UpdateEventDelegate in_update_event
																	 , LongTapEventDelegate in_long_tap_event )
		{
			end_callback_ = in_end_callback;
			// The back key plays the cancel sound and closes the list.
			GameSystem.instance.android_backkey.SetEvent( this.pushClose);

			update_event_ = in_update_event;
			long_tap_event_ = in_long_tap_event;

			// Scrolls back to the top before items are added, so a reopened list starts at the
			// beginning.
			scroll_view_.ResetPosition();

			for( var i = 0 ; i < character_list_.Count ; ++i )
			{
				// The character with id 25 is never listed.
				if( character_list_[i].characterId == 25 )
				{
					continue;
				}
				var item = spawn_pool_.Spawn( chara_item_prefab_.transform );
				continer_.AddChild( item);
				item.localScale = Vector3.one;
				var l_item_pos = item.localPosition;
				// Only the z of the local position is forced to 5, after the grid has parented the
				// item.
				l_item_pos.z = 5f;
				item.localPosition = l_item_pos;

				var item_comp = item.GetComponent<CharacterItem>();

				// The support check runs after the main check, so a character found in both teams
				// is marked Support.
				var l_assign_type = CharacterItemBase.AssignType.None;
				foreach( var team in in_team_data.main_team_ )
				{
					if( character_list_[i].characterId == team.character_id_ )
					{
						l_assign_type = CharacterItemBase.AssignType.Main;
					}
				}
				foreach( var support_team in in_team_data.support_team_ )
				{
					if( character_list_[i].characterId == support_team.support_character_id_ )
					{
						l_assign_type = CharacterItemBase.AssignType.Support;
					}
				}

				item_comp.setCharaData(
					character_list_[i],
					l_assign_type,
					this.updateCharacter,
					this._longTapEvent );

				item_list_.Add( item_comp );

			}
		}

		//	ポジションの初期化
		public void resetPosititon()
		{	
			scroll_view_.ResetPosition();
		}

		//	戻るボタン処理
		public void pushClose()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
			_close();
		}

		//	キャラクター更新通知
		public void updateCharacter( WebClient.Struct.Character in_chara_data)
		{
			update_character_ = in_chara_data;
			// The choice only completes after the voice sheet has loaded, through
			// _changeCharacter.
			_loadVoice( in_chara_data.characterId, _changeCharacter );
		}

		public override void showUI(Action in_on_complete)
		{
			is_open_ = true;
			background_.PlayForward();
			base.showUI( in_on_complete );
		}
		public override void hideUI(Action in_on_complete)
		{
			background_.PlayReverse();
			base.hideUI(in_on_complete);
		}

		//	close
		private void _close()
		{
			// Items are despawned at once, before the hide animation. Input stays blocked until
			// the animation ends and the end callback has run.
			is_open_ = false;
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.input_service.isInputEnable = false;
			_deleteItem();

			this.hideUI( () =>
				{
					if( null != end_callback_ )
					{
						end_callback_();
					}
					GameSystem.instance.input_service.isInputEnable = true;
				});
		}

		//	アイテム削除
		private void _deleteItem()
		{
			if (0 < item_list_.Count)
			{
				// Despawns the pooled items, then removes their tap handlers. The list is cleared
				// so the next createCharacterList starts empty.
				spawn_pool_.DespawnAll();
				foreach( var item in item_list_ )
				{
					item.removeOnClickEvent();
				}
				item_list_.Clear();
			}
		}

		//	ボイス読み込み
		private void _loadVoice( int in_character_id, Action in_on_complete )
		{
			StartCoroutine( _loadCharacterVoiceFileCoroutine( in_character_id, in_on_complete ));
		}

		//	ボイス読み込みコルーチン
		private IEnumerator _loadCharacterVoiceFileCoroutine( int in_character_id, Action in_on_complete )
		{
			// Ids of 0 or less skip loading, and the sheet and cue names keep their values from
			// the previous tap. These are empty strings if no voice has loaded yet. Those names
			// are what gets recorded and played.
			if( 0 < in_character_id)
			{
				var character_id = in_character_id;
				var l_name = GameSystem.instance.master_data_service.masterCharacters[character_id ].alphabetName;
				voice_sheet_name_ = l_name + "_gasha_voice";
				voice_cue_name_ = l_name + "_gasha_again_01";

				GameSystem.instance.cri_manager.LoadACB( voice_sheet_name_ );
				// Waits frame by frame until cri_manager.isVoiceLoad reads false.
				yield return new WaitWhile(() =>
				{
					return  GameSystem.instance.cri_manager.isVoiceLoad;
				});
			}

			if (voice_name_list_.Contains(voice_sheet_name_) == false)
			{
				voice_name_list_.Add(voice_sheet_name_);
			}

			in_on_complete();
		}

		//	キャラクター更新
		private void _changeCharacter()
		{
			// Stops any voice already playing, so voices from quick successive choices do not
			// overlap.
			GameSystem.instance.cri_manager.StopVoice();
			GameSystem.instance.cri_manager.PlayVoice( voice_sheet_name_, voice_cue_name_ );
			// update_event_ is called without a null check. It is set in createCharacterList.
			update_event_(update_character_);

			update_character_ = null;

			this._close();
		}

		//	ロングタップイベント
		private void _longTapEvent( WebClient.Struct.Character in_data, Action in_callback )
		{
			if(long_tap_event_ != null)
			{
				// Scrolling is frozen while the long-tap view is open. When that view finishes, it
				// restores scrolling and then runs the item's own callback, which re-enables its
				// collider.
				scroll_view_.enabled = false;
				long_tap_event_(in_data, () =>
					{
						scroll_view_.enabled = true;
						in_callback();
					});
			}
		}

		//	----------------------------------------------
		//	MonoBehaviour
		private void Awake()
		{

			//	プールの準備
			if( null == spawn_pool_)
			{
				// The pool is named after the prefab and created once. Awake runs before any list
				// is built.
				spawn_pool_ = PoolManager.Pools.Create( chara_item_prefab_.name);
				spawn_pool_.CreatePrefabPool( new PrefabPool( chara_item_prefab_.transform ));
			}
		}

		//	破棄
		void OnDestroy()
		{
			// Unloads each sheet recorded by the voice coroutine.
			if (0 < voice_name_list_.Count)
			{
				foreach (var name in voice_name_list_)
				{
					GameSystem.instance.cri_manager.UnloadACB(name);
				}
			}
		}
	}
}
