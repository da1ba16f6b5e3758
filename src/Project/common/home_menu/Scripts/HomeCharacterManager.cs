/*
 * Spawns the home-screen characters and runs their spoken lines. A coroutine loads face, hair and
 * body avatar bundles plus a common animator bundle for each user character in turn, then builds
 * each model: the first one built is the partner, placed at the centre, and the rest go to speaker
 * start slots. Tapping a non-partner character stores it as the pending speaker and fires
 * touch_event_; the parameterless touchAction then brings it forward and plays one adventure
 * message line with voice, face and lip sync. Nadenade actions also send a greeting request and
 * wait until greetingEnd records the character id. initializeModel must run before
 * createCharacter, and loadMessageData must finish before any line can play.
 */
namespace HomeMenu
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using WebClient.API;

	/// <summary>
	/// ホームキャラ管理.
	/// </summary>
	public class HomeCharacterManager : MonoBehaviour
	{
		/// <summary>
		/// 放置タイマー.
		/// </summary>
		private const float	inactive_leave_timer_ = 5f;

		[SerializeField]
		private GameObject	item_;

		[SerializeField]
		private Transform	parent_trans_;

		[SerializeField]
		private Transform	center_trans_;

		[SerializeField]
		private Transform	left_trans_;

		[SerializeField]
		private Transform	right_trans_;

		/// <summary>
		/// Exit points for characters sent away, picked by mob index parity (index % 2).
		/// </summary>
		[SerializeField]
		private Transform[]	leaves_trans_;

		/// <summary>
		/// Home slots for non-partner characters, indexed by their position among the non-partners
		/// in character_list_.
		/// </summary>
		[SerializeField]
		private Transform[]	speaker_start_lines_;

		[SerializeField]
		private Transform[]	ui_root_;

		[Tooltip("他キャラタップ時のパートナーの移動時間です.")]
		[SerializeField]
		private float	partner_speake_move_time_ = 1f;

		[Tooltip("キャラが手前に来る移動時間です.")]
		[SerializeField]
		private float	this_side_move_time_ = 1f;

		[Tooltip("キャラが画面外に去る移動時間です.")]
		[SerializeField]
		private float	leave_move_time_ = 4f;

		[SerializeField]
		private HomeGreetingRewardItem greeting_reward_;

		/// <summary>
		/// ホームキャラリスト.
		/// </summary>
		private List<HomeCharacter>	character_list_ = new List<HomeCharacter>();

		/// <summary>
		/// キャラベース.
		/// </summary>
		private GameObject	chara_base_;

		/// <summary>
		/// パートナーキャラ.
		/// </summary>
		private HomeCharacter	partner_chara_;

		/// <summary>
		/// 話すキャラ.
		/// </summary>
		private HomeCharacter	speaker_chara_;

		/// <summary>
		/// トレーニング台詞再生前.
		/// </summary>
		private string	ready_script_name_ = string.Empty;

		/// <summary>
		/// メッセージインデックス.
		/// </summary>
		private int	msg_idx_;

		/// <summary>
		/// モデル名プレフィックス.
		/// </summary>
		private string	asset_chara_ = "ch_";

		/// <summary>
		/// 顔モデル名.
		/// </summary>
		private string	asset_name_face_ = "_face";

		/// <summary>
		/// 髪モデル名.
		/// </summary>
		private string	asset_name_hair_ = "_hair";

		/// <summary>
		/// 体モデル名.
		/// </summary>
		private string	asset_name_body_ = "_body";

		/// <summary>
		/// 共通アニメーションモデル名サフィクス.
		/// </summary>
		private string	asset_common_animator_ = "_common_animator";

		/// <summary>
		/// コールバック.
		/// </summary>
		public delegate void Callback();

		/// <summary>
		/// Set by the five-argument touchAction; run once and cleared after the speaker's line
		/// ends, but only if the menu is still in contact state then.
		/// </summary>
		private System.Action	speaker_touch_callback_;

		/// <summary>
		/// タッチイベント.
		/// </summary>
		public delegate void TouchEvent();

		/// <summary>
		/// タッチイベント.
		/// </summary>
		private TouchEvent	touch_event_;

		/// <summary>
		/// タッチイベントをアクセスします.
		/// </summary>
		/// <value>タッチイベント.</value>
		public TouchEvent	touch_event
		{
			set	{
				touch_event_ = value;
			}
			get	{
				return	touch_event_;
			}
		}

		/// <summary>
		/// ホームキャラリスト.
		/// </summary>
		public List<HomeCharacter>	character_list
		{
			get	{
				return	character_list_;
			}
		}

		/// <summary>
		/// コンタクト状態かどうか.
		/// </summary>
		public bool	is_contact_state
		{
			get	{
				return	home_menu_state_control_.is_contact_state;
			}
		}

		/// <summary>
		/// パートナーが話すキャラかどうか.
		/// </summary>
		public bool	is_partner_sperk
		{
			get	{
				return	(speaker_chara_ == partner_chara_);
			}
		}

		/// <summary>
		/// 顔アバター.
		/// </summary>
		private AvatarEquipment	avater_face_;

		/// <summary>
		/// 髪アバター.
		/// </summary>
		private AvatarEquipment	avater_hair_;

		/// <summary>
		/// 体アバター.
		/// </summary>
		private AvatarEquipment	avater_body_;

		/// <summary>
		/// アニメーター.
		/// </summary>
		private RuntimeAnimatorController	animator_;

		/// <summary>
		/// 読み込み完了数.
		/// </summary>
		private int	load_finished_count_;

		/// <summary>
		/// The greeting.
		/// </summary>
		private greetingAPI	greeting_ = new greetingAPI();

		/// <summary>
		/// Seconds a speaker has waited with no line playing; Update resets it on any screen press
		/// and sends the speaker away once it passes inactive_leave_timer_.
		/// </summary>
		private float	timer_;
		/// <summary>
		/// Set only when LoadMessageDataCoroutine has loaded every file; both PlayAdv overloads do
		/// nothing until then.
		/// </summary>
		private bool	is_loaded_;
		/// <summary>
		/// Set by each speak or nadenade action just before PlayAdv; when true, PlayAdvCoroutine
		/// keeps input off and runs the greeting request after the line.
		/// </summary>
		private bool	is_nadenade_;
		/// <summary>
		/// Character whose line is playing; while it is non-null Update does not count idle time.
		/// PlayAdvCoroutine clears it only if no newer line has replaced it.
		/// </summary>
		private HomeCharacter	target_character_;
		/// <summary>
		/// Null until the first voiced line; while it is null, PlayAdvCoroutine stops text-only
		/// lines after three seconds instead of waiting for the player.
		/// </summary>
		private CriAtomSource	current_voice_source_;

		[SerializeField]
		private Adventure.MessageDataLoader	message_data_loader_;

		[SerializeField]
		private Adventure.MessagePlayer	message_player_;

		[SerializeField]
		private Transform	message_window_upper_;

		[SerializeField]
		private Transform	message_window_lower_;

		[SerializeField]
		private HomeMenuStateControl home_menu_state_control_;

		[SerializeField]
		private HomeNadeControler nade_controler_;

		/// <summary>
		/// 止める分岐の表情名
		/// </summary>
		private string	stop_face_state_	= "1000";

		/// <summary>
		/// 止める分岐の口
		/// </summary>
		private string	stop_mouth_state_	= "3002";

		/// <summary>
		/// Filled in by _createModel only on login, together with the two fields below, so
		/// _playLoginMessage can speak through the partner.
		/// </summary>
		private int	partner_character_id;

		private CharaController	partner_character_controller_;
		private HomeCharacter partner_home_character_;

		private CharaController	talk_chara_controller_;

		/// <summary>
		/// True while resending after an error, so _connectionCoroutine reuses the claimed id
		/// instead of waiting for the slot to free.
		/// </summary>
		private bool	is_retry_;
		/// <summary>
		/// -1 means no greeting request in flight; a new request waits until it is -1 again, and
		/// greetingEnd resets it.
		/// </summary>
		private int		connection_chara_id_ = -1;

		/// <summary>
		/// モデル読み込み.
		/// </summary>
		public void	initializeModel()
		{
			// Caches the base prefab once; _createModel instantiates it, so this has to run before
			// createCharacter reaches its first model.
			_loadCharaModelBase();
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void	setup()
		{
			foreach (HomeCharacter chara in character_list_)
			{
				chara.setup();
			}
		}
		
		/// <summary>
		/// 移動スタート.
		/// </summary>
		public void	startMove()
		{
			foreach (HomeCharacter chara in character_list_)
			{
                chara.startMove();
			}
		}
		
		/// <summary>
		/// ドラッグ終了待たずに強制的に次の状態に遷移させる
		/// </summary>
		public void	forceDragEnd()
		{
			foreach (HomeCharacter chara in character_list_)
			{
                chara.forceDragEnd();
			}
		}

		/// <summary>
		/// 話すキャラが存在した場合に退かせる.
		/// </summary>
		public void	leaveSpeakerCharacter(bool in_refresh_speaker)
		{
			// With in_refresh_speaker true (the Update timeout path) the partner walks back to the
			// centre with all input locked until it arrives; with false (the touchAction path) the
			// partner stays where touchAction sent it. Either way the old speaker is sent to its
			// exit and then its home slot.
			if (speaker_chara_ != null)
			{
				List<HomeCharacter>	mob_list = character_list_.FindAll((HomeCharacter p) => {
					return	(p.is_partner == false);
				});
				// The speaker is cleared before anything moves, so a new speaker can be assigned
				// and Update stops counting idle time at once.
				HomeCharacter	leave_chara = speaker_chara_;
				speaker_chara_ = null;

				if (in_refresh_speaker == true)
				{
					// The partner is marked Leave for the walk; the arrival callback restores
					// Speaker and gives touch back to every non-partner (the leaving one included)
					// and drag and touch to the partner.
					partner_chara_.status = HomeCharacter.CharaStatus.Leave;
					partner_chara_.moveTo(center_trans_,
						partner_speake_move_time_,
						() => {
							partner_chara_.status = HomeCharacter.CharaStatus.Speaker;

							foreach (var chara in mob_list)
							{
								chara.TouchEnable(true);
							}

							partner_chara_.DragEnable(true);
							partner_chara_.TouchEnable(true);
						}
					);
					partner_chara_.NotLookTransition(false, false);
					leave_chara.NotLookTransition(false, false);

					// Input is locked right away and stays locked until the moveTo arrival
					// callback above runs.
					foreach (var chara in mob_list)
					{
						chara.DragEnable(false);
						chara.TouchEnable(false);
					}

					partner_chara_.DragEnable(false);
					partner_chara_.TouchEnable(false);
				}

				leaveMobCharacter(leave_chara, null);
			}
		}
		
		/// <summary>
		/// モブをスピーカー群に配置する.
		/// </summary>
		/// <param name="in_chara">モブキャラ.</param>
		/// <param name="callback">到達時のコールバック.</param>
		private void	leaveMobCharacter(HomeCharacter in_chara, System.Action callback)
		{
			// The character's index among non-partners picks both its home slot and its exit:
			// index 3 uses speaker_start_lines_[3] and leaves_trans_[1]. A partner or unknown
			// character gives -1 and the method returns without stopping the message.
			List<HomeCharacter>	mob_list = character_list_.FindAll((HomeCharacter p) => {
				return	(p.is_partner == false);
			});
			int index = mob_list.FindIndex((HomeCharacter p) => {
				return	(p == in_chara);
			});

			if (index == -1)
			{
				return;
			}

			// Any running line is cut off and the last talking controller gets the stop face and
			// mouth states, so nothing keeps talking while the character leaves.
			message_player_.ForceStop(null);
			talk_chara_controller_.FacePlay(stop_face_state_);
			talk_chara_controller_.FacePlay(stop_mouth_state_);

			Transform	to_spek_trans = speaker_start_lines_[index];
			Transform	leaves_trans = leaves_trans_[index%2];

			// Two stages: walk to the exit over leave_move_time_, then snap scale, position and
			// rotation to the home slot with zero duration, restart idle movement and run the
			// callback.
			in_chara.moveSpeaker(HomeCharacter.CharaStatus.Leave,
				leaves_trans,
				leave_move_time_,
				() => {
					in_chara.scale(to_spek_trans.localScale, 0.0f);
					in_chara.move(HomeCharacter.CharaStatus.Idle,
						to_spek_trans,
						0.0f,
						() => {
							in_chara.rotate(to_spek_trans.eulerAngles, 0.0f);
							in_chara.startMove();

							if (callback != null)
							{
								callback();
							}
						}
					);
				}
			);
		}

		/// <summary>
		/// 他のキャラタッチ.
		/// </summary>
		/// <param name="in_home_chara">HomeChara.</param>
		/// <param name="in_script_name">スクリプト名.</param>
		/// <param name="in_character_name">キャラ名.</param>
		/// <param name="in_action">アクション.</param>
		public void touchAction(HomeCharacter in_home_chara, string in_script_name, string in_character_name, System.Action in_action)
		{
			// 99 marks no fixed line; the parameterless touchAction sees it and picks a random
			// line through the string speakAction overload.
			touchAction(in_home_chara, in_script_name, 99, in_character_name, in_action);
		}
		
		/// <summary>
		/// 他のキャラタッチ.
		/// </summary>
		/// <param name="in_home_chara">In home chara.</param>
		/// <param name="in_script_name">In script name.</param>
		/// <param name="in_msg_idx">In message index.</param>
		/// <param name="in_character_name">In character name.</param>
		/// <param name="in_speak_callback">In speak callback.</param>
		public void touchAction(HomeCharacter in_home_chara, string in_script_name, int in_msg_idx, string in_character_name, System.Action in_speak_callback)
		{
			// Both speak points are flattened to y = 0 before either is used as a destination.
			Vector3 pos = left_trans_.localPosition;
			pos.y = 0f;
			left_trans_.localPosition = pos;

			pos = right_trans_.localPosition;
			pos.y = 0f;
			right_trans_.localPosition = pos;

			List<HomeCharacter>	mob_list = character_list_.FindAll((HomeCharacter p) => {
				return	(p.is_partner == false);
			});
			int speak_index = mob_list.FindIndex((HomeCharacter p) => {
				return	(p == speaker_chara_);
			});
			int tap_index = mob_list.FindIndex((HomeCharacter p) => {
				return	(p == in_home_chara);
			});
			// The tapped character's parity sets the sides. Even index: the partner goes to
			// left_trans_ and the speaker later to right_trans_. Odd index 1: partner to
			// right_trans_, speaker to left_trans_.
			bool is_left_young = (tap_index % 2 == 0);

			// The partner moves only when there is no current speaker or the current speaker's
			// parity differs; with the same parity it is already on the right side.
			if (speak_index == -1 || (speak_index > -1 && is_left_young != (speak_index % 2 == 0)))
			{
				Transform	partner_speak_trans = (is_left_young == false) ? right_trans_ : left_trans_;
				partner_chara_.moveTo(partner_speak_trans, partner_speake_move_time_);
			}

			// The old speaker leaves without sending the partner back to the centre, since the
			// partner was just placed for the new speaker.
			leaveSpeakerCharacter(false);

			// After these removals mob_list holds only bystanders; they, the tapped character and
			// the partner stay locked until the parameterless touchAction's line ends.
			mob_list.Remove(partner_chara_);
			mob_list.Remove(in_home_chara);

			foreach (var chara in mob_list)
			{
				chara.TouchEnable(false);
			}

			in_home_chara.TouchEnable(false);
			partner_chara_.DragEnable(false);
			partner_chara_.TouchEnable(false);

			// Pending state is read and reset by the parameterless touchAction; touch_event_ is
			// notified after it is stored, so its handler can call that method straight away.
			speaker_chara_ = in_home_chara;
			ready_script_name_ = in_script_name;
			msg_idx_ = in_msg_idx;
			speaker_touch_callback_ = in_speak_callback;

			if (touch_event_ != null)
			{
				touch_event_();
			}
		}

		/// <summary>
		/// タッチアクションを呼びます.
		/// </summary>
		/// <param name="in_action">In action.</param>
		public void	touchAction(System.Action in_action = null)
		{
			// Fields are copied to locals and reset first, so a tap during the move cannot change
			// this run; msg_idx_ goes back to 0, not 99.
			HomeCharacter l_speaker_chara = speaker_chara_;

			string	l_ready_script_name = ready_script_name_;
			ready_script_name_ = string.Empty;

			int l_msg_idx = msg_idx_;
			msg_idx_ = 0;

			List<HomeCharacter>	mob_list = character_list_.FindAll((HomeCharacter p) => {
				return	(p.is_partner == false);
			});
			int speak_index = mob_list.FindIndex((HomeCharacter p) => {
				return	(p == l_speaker_chara);
			});
			// In C# -1 % 2 is -1, so a speaker not found among non-partners counts as odd here.
			bool is_left_speak = (speak_index % 2 == 0);

			mob_list.Remove(partner_chara_);
			mob_list.Remove(l_speaker_chara);

			// The speaker takes the side opposite the partner set in the five-argument
			// touchAction: even index gives right_trans_.
			Transform	chara_speak_trans = (is_left_speak == false) ? left_trans_ : right_trans_;

			l_speaker_chara.moveSpeaker(HomeCharacter.CharaStatus.Speaker,
				chara_speak_trans,
				this_side_move_time_,
				() => {
					l_speaker_chara.rotate(chara_speak_trans.eulerAngles, 0.0f);

					// Runs when the line ends. Input comes back only if the menu is still in
					// contact state; otherwise it stays locked here.
					System.Action l_callback = () => {
						if (home_menu_state_control_.is_contact_state == true)
						{
							foreach (var chara in mob_list)
							{
								chara.TouchEnable(true);
							}

							l_speaker_chara.DragEnable(true);
							l_speaker_chara.TouchEnable(true);
							partner_chara_.DragEnable(true);
							partner_chara_.TouchEnable(true);

							if (speaker_touch_callback_ != null)
							{
								speaker_touch_callback_();
								speaker_touch_callback_ = null;
							}
						}
					};

					// 99 means a random line in auto mode; any other value plays that exact entry
					// with auto mode off.
					if (l_msg_idx == 99)
					{
						speakAction(l_ready_script_name, l_speaker_chara.name, l_speaker_chara, l_callback);
					}
					else
					{
						speakAction(l_msg_idx, l_ready_script_name, l_speaker_chara.name, false, l_speaker_chara, l_speaker_chara.controller, l_callback);
					}

					// in_action runs as soon as the line is started, not when it ends.
					if (in_action != null)
					{
						in_action();
					}										
				}
			);

			// The one-second scale change runs alongside the move started above.
			l_speaker_chara.scale(chara_speak_trans.localScale, 1f);
		}

		/// <summary>
		/// 話すアクション.
		/// </summary>
		/// <param name="in_script_name">In script name.</param>
		/// <param name="in_character_name">In character name.</param>
		/// <param name="in_chara">In chara.</param>
		/// <param name="in_action">In action.</param>
		public void	speakAction(string in_script_name, string in_character_name, HomeCharacter in_chara, System.Action in_action = null)
		{
			// Outside contact state the UI menu is hidden for the line and shown again when it
			// ends, before in_action. If PlayAdv declines to play (messages not loaded or a line
			// already playing), neither the callback nor in_action runs.
			if (home_menu_state_control_.is_contact_state == false)
			{
				home_menu_state_control_.hideUIMenu();
			}

			target_character_ = in_chara;
			is_nadenade_ = false;

			PlayAdv(in_script_name, in_character_name, true, in_chara.controller,
				() =>
				{
					if (home_menu_state_control_.is_contact_state == false)
					{
						home_menu_state_control_.showUIMenu();
					}

					if (in_action != null)
					{
						in_action();
					}
				}
			);
		}

		/// <summary>
		/// Same flow as the string overload, but it plays entry in_idx and passes in_auto_mode
		/// through.
		/// </summary>
		public void	speakAction(int in_idx, string in_script_name, string in_character_name, bool in_auto_mode, HomeCharacter in_chara, CharaController in_chara_controller, System.Action in_action = null)
		{
			if (home_menu_state_control_.is_contact_state == false)
			{
				home_menu_state_control_.hideUIMenu();
			}

			target_character_ = in_chara;
			is_nadenade_ = false;
			
			PlayAdv(in_idx, in_script_name, in_character_name, in_auto_mode, in_chara.controller,
				() =>
				{
					if (home_menu_state_control_.is_contact_state == false)
					{
						home_menu_state_control_.showUIMenu();
					}

					if (in_action != null)
					{
						in_action();
					}
				}
			);
		}
		
		/// <summary>
		/// 撫で撫でアクション.
		/// </summary>
		/// <param name="in_script_name">In script name.</param>
		/// <param name="in_character_name">In character name.</param>
		/// <param name="in_chara">In chara.</param>
		/// <param name="in_chara_controller">In chara controller.</param>
		/// <param name="in_action">In action.</param>
		public void	nadenadeAction(string in_script_name, string in_character_name, HomeCharacter in_chara, CharaController in_chara_controller, System.Action in_action = null)
		{
			// Input stays off for the whole nadenade line and greeting request; PlayAdvCoroutine
			// turns it back on once greetingEnd has recorded the character.
			GameSystem.instance.input_service.isInputEnable = false;

			if (home_menu_state_control_.is_contact_state == false)
			{
				home_menu_state_control_.hideUIMenu();
			}

			target_character_ = in_chara;
			is_nadenade_ = true;

			PlayAdv(in_script_name, in_character_name, true, in_chara_controller,
				() =>
				{
					if (home_menu_state_control_.is_contact_state == false)
					{
						home_menu_state_control_.showUIMenu();
					}

					if (in_action != null)
					{
						in_action();
					}
				}
			);
		}

		/// <summary>
		/// in_complete runs after the last character has been tried; characters whose bundles
		/// failed are left out.
		/// </summary>
		public void	createCharacter(List<titleHomeRespons.UserChara> in_user_chara_list, List<titleHomeRespons.HomeEventMessage> in_event_list, Callback in_complete)
		{
			StartCoroutine(_load(in_user_chara_list, in_event_list, in_complete));
		}
		
		/// <summary>
		/// Once this completes, is_loaded_ is set and lines can play.
		/// </summary>
		public void	loadMessageData(List<string> in_chara_name_list, List<string> in_event_msg_list, Callback in_complete)
		{
			StartCoroutine(LoadMessageDataCoroutine(in_chara_name_list, in_event_msg_list, in_complete));
		}

		public void	playLoginMessage()
		{
			_playLoginMessage();
		}

		/// <summary>
		/// キャラベースモデルを読み込み.
		/// </summary>
		private void	_loadCharaModelBase()
		{
			if (chara_base_ == null)
			{
				chara_base_ = Resources.Load("prefabs/Character/CharacterCtrl", typeof(GameObject)) as GameObject;
			}
		}

		/// <summary>
		/// Characters are loaded one at a time, because all four asset bundles share the avater_
		/// and animator_ fields and load_finished_count_.
		/// </summary>
		private System.Collections.IEnumerator _load(List<titleHomeRespons.UserChara> in_user_chara_list, List<titleHomeRespons.HomeEventMessage> in_event_list, Callback in_complete)
		{
			// count advances only for characters actually built, so it counts models and decides
			// which one is the partner.
			int	count = 0;
			MasterCharacterCostumeData	costume_data = null;

			foreach (var tmp in in_user_chara_list)
			{
				if (count > speaker_start_lines_.Length)
				{
					break;
				}

				// Head and body parts come from the costume entry, but the animator comes from the
				// character's alphabetName.
				costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[tmp.costumeId];
				string	asset_name = asset_chara_ + costume_data.modelHead;

				// Reset so assets from the previous character cannot carry over. Each callback
				// adds one to the count even when its bundle is null, so the wait below ends once
				// all four have reported.
				avater_face_ = null;
				avater_hair_ = null;
				avater_body_ = null;
				animator_ = null;
				load_finished_count_ = 0;

				GameSystem.instance.assetbundle_loader.LoadAssetBundle(asset_name + asset_name_face_, _loadFaceAsset);
				GameSystem.instance.assetbundle_loader.LoadAssetBundle(asset_name + asset_name_hair_, _loadHairAsset);
				GameSystem.instance.assetbundle_loader.LoadAssetBundle(asset_chara_ + costume_data.modelBody + asset_name_body_, _loadBodyAsset);

				var	chara_name = GameSystem.instance.master_data_service.masterCharacters[tmp.characterId].alphabetName;
				var	common_animator_name = asset_chara_ + chara_name + asset_common_animator_;
				GameSystem.instance.assetbundle_loader.LoadAssetBundle(common_animator_name, _loadCommonAnimatorAsset);


				while (load_finished_count_ < 4)
				{
					yield return	null;
				}

				// A character with any part missing is skipped without touching count. If the
				// first fails, the second one built becomes the partner.
				if (avater_face_ == null || avater_hair_ == null || avater_body_ == null || animator_ == null)
				{
					continue;
				}

				string	event_message = string.Empty;

				// If several events match the costume, the last one in the list wins.
				foreach (var tmp2 in in_event_list)
				{
					if (tmp2.costumeId == tmp.costumeId)
					{
						event_message = tmp2.eventName;
					}
				}

				var	data = GameSystem.instance.master_data_service.masterCharacters[tmp.characterId];

				// The first character built is the partner; every later one is a mob placed at a
				// speaker start slot.
				if (count == 0)
				{
					// パートナー
					_createModel(tmp.characterId, data.alphabetName, event_message, true);
				}
				else
				{
					// モブ
					_createModel(tmp.characterId, data.alphabetName, event_message, false);
				}

				++count;
			}

			// One frame passes before in_complete and another after it.
			yield return	null;

			in_complete();

			yield return	null;
		}

		private void	_loadFaceAsset(AssetBundle in_asset)
		{
			// Counted before the null check, so a failed bundle still ends the wait in _load.
			++load_finished_count_;
			if (in_asset != null)
			{
				avater_face_ = _loadAsset(in_asset);
			}
			else
			{
				Debug.LogError(" _loadFaceAsset in in_asset is null ");
			}
		}

		private void	_loadHairAsset(AssetBundle in_asset)
		{
			++load_finished_count_;
			if (in_asset != null)
			{
				avater_hair_ = _loadAsset(in_asset);
			}
			else
			{
				Debug.LogError(" _loadHairAsset in in_asset is null ");
			}
		}

		private void	_loadBodyAsset(AssetBundle in_asset)
		{
			++load_finished_count_;
			if (in_asset != null)
			{
				avater_body_ = _loadAsset(in_asset);
			}
			else
			{
				Debug.LogError(" _loadBodyAsset in in_asset is null ");
			}
		}

		private void	_loadCommonAnimatorAsset(AssetBundle in_asset)
		{
			++load_finished_count_;
			if (in_asset != null)
			{
				animator_ = _loadAnimatorAsset(in_asset);
			}
			else
			{
				Debug.LogError(" _loadCommonAnimatorAsset in in_asset is null ");
			}
		}

		private AvatarEquipment	_loadAsset(AssetBundle in_asset)
		{
			if (in_asset == null)
			{
				return	null;
			}

			AvatarEquipment	asset = null;

			string[]	names = in_asset.GetAllAssetNames();
			// Only the first asset name in the bundle is loaded.
			asset = in_asset.LoadAsset<AvatarEquipment>(names[0]);

			return	asset;
		}
		
		private RuntimeAnimatorController	_loadAnimatorAsset(AssetBundle in_asset)
		{
			if (in_asset == null)
			{

				return	null;
			}
			
			RuntimeAnimatorController	asset = null;
			
			string[]	names = in_asset.GetAllAssetNames();
			// Like _loadAsset, only the bundle's first asset is loaded.
			asset = in_asset.LoadAsset<RuntimeAnimatorController>(names[0]);

			return	asset;
		}

		/// <summary>
		/// キャラモデル生成.
		/// </summary>
		/// <param name="in_character_id">キャラID.</param>
		/// <param name="in_name">キャラ名.</param>
		/// <param name="in_event">イベント名.</param>
		/// <param name="in_partner">パートナーかどうか.</param>
		private void	_createModel(int in_character_id, string in_name, string in_event, bool in_partner)
		{
			// The item_ instance is the wrapper that holds HomeCharacter; the base character is
			// parented under it.
			GameObject	chara_obj = GameObject.Instantiate<GameObject>(chara_base_);
			GameObject	item = GameObject.Instantiate<GameObject>(item_);
			item.name = in_name;

			item.transform.SetParent(parent_trans_);

			// gantt_type 4 sits the wrapper at y = -0.35 and 0 at y = 0.1; any other value leaves
			// it at the origin.
			int gantt_type = GameSystem.instance.master_data_service.masterCharacters[in_character_id].characterHeightType;

			if (gantt_type == 4)
			{
				item.transform.localPosition = new Vector3(0f, -0.3500f , 0);
			}
			else if (gantt_type == 0)
			{
				item.transform.localPosition = new Vector3(0f, 0.1f , 0);
			}
			else
			{
				item.transform.localPosition = Vector3.zero;
			}

			chara_obj.transform.SetParent(item.transform);

			CharaController	character_controller = chara_obj.GetComponent<CharaController>();

			HomeCharacter	home_character = item.GetComponent<HomeCharacter>();
			home_character.setCharaController(character_controller);
			
			home_character.setMediator(this);
            home_character.setNadeController(nade_controler_);
            home_menu_state_control_.setHomeCharacterSystem(home_character);

			home_character.character_id = in_character_id;
			home_character.is_partner = in_partner;


			MotionController motion_controller = chara_obj.GetComponent<MotionController>();
			home_character.setMotionController(motion_controller);

			home_character.createModel(avater_body_, avater_hair_, avater_face_, animator_);

			// Added to the list before _setTrans, which finds the mob index in character_list_;
			// without it the index would be -1.
			character_list_.Add(home_character);

			home_character.setCharacterName(in_name);

			// Touch scripts are the general touch set, the current month's set and, when the
			// costume has an event, that event's set.
			home_character.addTouchScript("home_message_touch");
			home_character.addTouchScript("home_message_" + home_menu_state_control_.getMonth());

			if (!string.IsNullOrEmpty(in_event) == true)
			{
				home_character.addTouchScript("home_message_" + in_event);
			}

			home_character.addBodyTouchScript("home_message_body_touch");
			home_character.addNadeNadeScript("home_message_nade");


			_setTrans(home_character, in_partner);

			// スプリングを固定から動的状態に切り変えた上で発動させる.
			character_controller.ResetSpring();

			if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
			{
				home_character.DragEnable(false);
				home_character.TouchEnable(false);
				speakAction(2, "tutorial_event_claudia", string.Empty, false, home_character, character_controller, home_menu_state_control_.showLauncherTutorialPointer);

			}

			// ログインメッセージ.
			if (isLogin() == true)
			{
				// Only the partner's references are kept, and only on login.
				if (in_partner == true)
				{
					partner_character_id = in_character_id;
					partner_character_controller_ = character_controller;
					partner_home_character_ = home_character;
				}
			}
		}

		/// <summary>
		/// ログインメッセージ.
		/// </summary>
		private void	_playLoginMessage()
		{
			// Nothing happens unless isLogin holds. The line index is getTimeHour(), so hour 14
			// plays entry 14; login_flg is cleared after the line ends.
			if (isLogin() == false)
			{
				return;
			}

			string	chara_name = GameSystem.instance.master_data_service.masterCharacters[partner_character_id].alphabetName;
			speakAction(home_menu_state_control_.getTimeHour(), "home_message_login", chara_name, true, partner_home_character_, partner_character_controller_,
				() => {
					GameSystem.instance.user_parameter_.login_flg = false;
				}
			);
		}

		/// <summary>
		/// ログインかどうか.
		/// </summary>
		/// <returns><c>true</c>, if login was ised, <c>false</c> otherwise.</returns>
		private bool	isLogin()
		{
			// Counts as login right after the Download, Title or LoginBonus scene, or while
			// login_flg is still set.
			SceneName	prev_scene = GameSystem.instance.scene_manager.previous;
            return prev_scene == SceneName.Download ||
                prev_scene == SceneName.Title ||
                prev_scene == SceneName.LoginBonus ||
                GameSystem.instance.user_parameter_.login_flg;
		}

		/// <summary>
		/// 位置決め.
		/// </summary>
		/// <param name="in_chara">In chara.</param>
		/// <param name="in_partner">相手かどうか.</param>
		private void	_setTrans(HomeCharacter in_chara, bool in_partner)
		{
			Transform	trans = null;

			// The partner is snapped to the centre as Speaker and stored as partner_chara_. A mob
			// is snapped instantly to the start slot matching its mob index, with that slot's
			// position, rotation and scale.
			if(in_partner == true)
			{
				trans = center_trans_;
				partner_chara_ = in_chara;
				in_chara.move(HomeCharacter.CharaStatus.Speaker, trans, 0.0f);
				in_chara.rotate(trans.eulerAngles, 0.0f);
			}
			else
			{
				int index = character_list_.FindAll((HomeCharacter p) => {
					return	(p.is_partner == false);
				}).FindIndex((HomeCharacter p) => {
					return	(p == in_chara);
				});

				trans = speaker_start_lines_[index];

				in_chara.move(HomeCharacter.CharaStatus.Idle, trans, 0.0f);
				in_chara.rotate(trans.eulerAngles, 0.0f);
				in_chara.scale(trans.localScale, 0.0f);
			}
		}

#region Adv
		private void OnDestroy()
		{
			// Releases the loaded message data when the manager is destroyed.
			message_data_loader_.clear();
		}
		
		/*
		 * アドベンチャー
		 */
		/// <summary>
		/// アドベンチャー再生.
		/// </summary>
		/// <param name="in_script_name">In script name.</param>
		private void	PlayAdv(string in_script_name, string in_chara_name, bool in_auto_mode, CharaController in_chara_controller, System.Action in_action = null)
		{
			// Picks a random entry in [0, Count) and forwards it. If messages are not loaded or a
			// line is already playing it returns at once, and in_action is not called.
			if (is_loaded_ == false || message_player_.is_play == true)
			{
				return;
			}

			string	file_name = message_data_loader_.CreateFileName(in_script_name, in_chara_name);

			Adventure.MessageData	message_data = message_data_loader_.GetMessageData(file_name);

			int	idx = Random.Range(0, message_data.param.Count);

			PlayAdv(idx, in_script_name, in_chara_name, in_auto_mode, in_chara_controller, in_action);
		}

		private void	PlayAdv(int in_idx, string in_script_name, string in_chara_name, bool in_auto_mode, CharaController in_chara_controller, System.Action in_action = null)
		{
			if (is_loaded_ == false || message_player_.is_play == true)
			{
				return;
			}

			// Same guard as above; nothing plays while another line runs.
			StartCoroutine(PlayAdvCoroutine(in_idx, in_script_name, in_chara_name, in_auto_mode, in_chara_controller, in_action));
		}

		/// <summary>
		/// アドベンチャーコルーチン.
		/// </summary>
		/// <returns>The adventure coroutine.</returns>
		/// <param name="in_idx">In index.</param>
		private	IEnumerator	PlayAdvCoroutine(int in_idx, string in_script_name, string in_chara_name, bool in_auto_mode, CharaController in_chara_controller, System.Action in_action)
		{
			// Captured so a later action that replaces target_character_ cannot redirect the end
			// of this line.
			HomeCharacter	l_target_character_ = target_character_;
			l_target_character_.playTalk();

			talk_chara_controller_ = in_chara_controller;

			string	file_name = message_data_loader_.CreateFileName(in_script_name, in_chara_name);

			Adventure.MessageData	message_data = message_data_loader_.GetMessageData(file_name);

			// A one-entry MessageData is built from the chosen param via the comma string from
			// _getPlayMessageData.
			Adventure.MessageData	l_message_data = new Adventure.MessageData();

			Adventure.MessageData.Param[]	l_message_params = new Adventure.MessageData.Param[message_data.param.Count];
			message_data.param.CopyTo(l_message_params);

			l_message_data.SetParamInAnim(_getPlayMessageData(l_message_params[in_idx]));

			Adventure.MessagePlayer.Parameter	player_param = new Adventure.MessagePlayer.Parameter();
			player_param.auto_wait_time_ = 20f;
			player_param.is_auto_mode_ = in_auto_mode;
			player_param.is_screen_skip_ = true;
			player_param.is_lip_sync_ = true;

			player_param.character_list_ = new Dictionary<string, CharaController>();
			// The player resolves the speaker by in_chara_name, so this key must match the name
			// used in the line.
			player_param.character_list_.Add(in_chara_name, in_chara_controller);

			Adventure.MessageData.Param	mes_param = message_data.param[in_idx];

			// The window sits at the lower anchor in contact state and at the upper one otherwise.
			if (home_menu_state_control_.is_contact_state == true)
			{
				message_player_.transform.localPosition = message_window_lower_.localPosition;
			}
			else
			{
				message_player_.transform.localPosition = message_window_upper_.localPosition;
			}

			// A voice still playing from an earlier line is stopped before the new one starts.
			if (current_voice_source_ != null)
			{
				if (current_voice_source_.player.GetStatus() != CriAtomExPlayer.Status.PlayEnd)
				{
					GameSystem.instance.cri_manager.StopVoice(current_voice_source_, 0, null);
				}
			}

			// Voice plays only when both sheet and cue are set; when it ends, it stops the message
			// player, which ends the wait loop below.
			if (string.IsNullOrEmpty(mes_param.voice_sheet_) == false && string.IsNullOrEmpty(mes_param.voice_cue_) == false)
			{
				current_voice_source_ = GameSystem.instance.cri_manager.PlayVoice(mes_param.voice_sheet_, mes_param.voice_cue_,
					() =>
					{
						message_player_.Stop();
					}
				);
			}

			// The exception face, or "3000" when there is none, is applied after face_name.
			if (string.IsNullOrEmpty(mes_param.face_name) == false)
			{
				Debug.LogWarning(" mes_param.face_name : " + mes_param.face_name);
				talk_chara_controller_.ChangeFace(mes_param.face_name);

				if (string.IsNullOrEmpty(mes_param.exception_face_name) == false)
				{
					Debug.LogWarning(" exception_face_name : " + mes_param.exception_face_name);
					talk_chara_controller_.ChangeFace(mes_param.exception_face_name);
				}
				else
				{
					talk_chara_controller_.ChangeFace("3000");
				}
			}

			// エクセルの指定でしゃべっている途中に口が止まるので止めない.
			if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
			{
				talk_chara_controller_.ChangeFace("3000");
			}

			message_player_.Play(l_message_data, 0, player_param);

			if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
			{
				// In the tutorial the mouth is stopped after three seconds; the CancelInvoke
				// further down drops this call if the line ends first.
				Invoke("tutorialStopMouthAnim", 3.0f);
			}

			HomeCharacter	l_look_from = null;

			// The listener looks at whoever is talking: partner talking means the speaker looks at
			// the partner, and speaker talking means the partner looks at the speaker.
			if (speaker_chara_ != null)
			{
				l_look_from = (target_character_ == partner_chara_) ? speaker_chara_ : partner_chara_;
				HomeCharacter	l_look_to = (target_character_ != partner_chara_) ? speaker_chara_ : partner_chara_;

				l_look_from.SetLookTransition(l_look_to, true, false);
			}

			// 押下による廊下押下によるキャンセルが起きないようにしている.
			if (is_nadenade_ == true)
			{
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.input_service.isInputEnable = false;
			}

			// Without any voice source the line ends when the player stops or after three seconds,
			// whichever is first; with one, it waits until the player stops.
			if (current_voice_source_ == null)
			{
				float time = 0.0f;

				while (true)
				{
					time += Time.deltaTime;

					if (time > 3.0f)
					{
						// 音声が指定されていない場合は勝手に止まるように指定しておく.
						message_player_.Stop();
						break;
					}

					if (message_player_.is_play == false)
					{
						break;
					}

					yield return null;
				}
			}
			else
			{
				while (message_player_.is_play == true)
				{
					yield return null;
				}
			}

			if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
			{
				tutorialStopMouthAnim();

				CancelInvoke();

			}

			// The greeting runs after the line; the loop ends only when greetingEnd adds this id
			// to greeting_character_id_list, and failed requests retry through the error window in
			// the meantime.
			if (is_nadenade_ == true)
			{
				is_retry_ = false;

				int id = l_target_character_.character_id;
				_connection(id);

				while (home_menu_state_control_.greeting_character_id_list.Contains(id) == false)
				{
					yield return	null;
				}


				GameSystem.instance.input_service.isInputEnable = true;
			}

			// Teardown order: end the talk animation, run the caller's action, drop the look in
			// contact state, then clear target_character_ if unchanged.
			l_target_character_.endTalk();

			if (in_action != null)
			{
				in_action();
			}
			
			if (l_look_from != null)
			{
				if (home_menu_state_control_.is_contact_state == true)
				{
					l_look_from.NotLookTransition(false, false);
				}
			}

			if (l_target_character_ == target_character_)
			{
				target_character_ = null;
			}

			yield return null;
		}

		private void	tutorialStopMouthAnim()
		{
			talk_chara_controller_.ChangeFace("3002");
		}

		/// <summary>
		/// Builds one comma-separated record: index, name, two empty fields, model, message, anim,
		/// face and a trailing comma, plus the exception face and a comma when present. Example:
		/// "3,n,,,m,t,a,f,".
		/// </summary>
		private string	_getPlayMessageData(Adventure.MessageData.Param in_param)
		{
			string	msg = string.Empty;
			msg = in_param.index_ + "," + in_param.name_ + "," +  "" + "," + "" + "," + in_param.model_ + "," + in_param.message_ + "," + in_param.anim_name + "," + in_param.face_name + ",";

			if (string.IsNullOrEmpty(in_param.exception_face_name) == false)
			{
				Debug.LogWarning(" exception_face_name : " + in_param.exception_face_name);
				msg += in_param.exception_face_name + ",";
			}

			return	msg;
		}

		/// <summary>
		/// 再生可能状態.
		/// </summary>
		/// <returns>The ready message.</returns>
		public bool	is_ready_message
		{
			get	{
				return	message_player_.is_ready_message;
			}
		}
		
		/*
		 * メッセージをロードし続ける
		 */
		/// <summary>
		/// メッセージデータをロードするコールチン.
		/// </summary>
		/// <returns>The message data coroutine.</returns>
		private	IEnumerator	LoadMessageDataCoroutine(List<string> in_chara_name_list, List<string> in_event_msg_list, Callback in_complete)
		{
			// In the tutorial only the tutorial script is loaded. Otherwise each character gets
			// its touch, body touch, nade and monthly files, plus one file per event entry that
			// contains "<name>_".
			List<string>	file_name_list = new List<string>();
			if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
			{
				file_name_list.Add("tutorial_event_claudia");
			}
			else
			{
				int	count = 0;
				foreach (var character in in_chara_name_list)
				{
					file_name_list.Add("home_message_touch" + "_" + character);
					file_name_list.Add("home_message_body_touch" + "_" + character);
					file_name_list.Add("home_message_nade" + "_" + character);
					file_name_list.Add("home_message_" + home_menu_state_control_.getMonth() + "_" + character);
					foreach (var tmp in in_event_msg_list)
					{
						// For character "abc" and entry "abc_ev1", Replace removes every "abc_"
						// and gives "ev1", so "home_message_ev1_abc" is loaded.
						int idx = tmp.IndexOf(character + "_");

						if (idx >= 0)
						{
							string	event_name = tmp.Replace(character + "_", string.Empty);

							file_name_list.Add("home_message_" + event_name + "_" + character);
						}
					}

					// Only the first name in the list gets the login file.
					if (count == 0)
					{
						file_name_list.Add("home_message_login" + "_" + character);
					}

					++count;
				}
			}

			// Files load one at a time; each waits until the loader reports is_load before the
			// next starts.
			foreach (string file_name in file_name_list)
			{
				Debug.Log(" LoadMessageData : " + file_name);
				message_data_loader_.loadInAnim(string.Empty, file_name);
				yield	return	new WaitWhile(() => {
					return	(message_data_loader_.is_load == false);
				});
			}

			is_loaded_ = true;

			if (in_complete != null)
			{
				in_complete();
			}
		}
#endregion

#region Greeting

		private void	_connection(int in_chara_id)
		{
			// The back key is reset and input turned off before the request starts;
			// _requestSuccess or _requestFailure turns input back on.
			GameSystem.instance.android_backkey.Reset();

			GameSystem.instance.input_service.isInputEnable = false;
			StartCoroutine(_connectionCoroutine(in_chara_id));
		}

		private System.Collections.IEnumerator	_connectionCoroutine(int in_chara_id)
		{
			// A first attempt waits until no other greeting is in flight, then claims the slot; a
			// retry skips the wait and resends the claimed id.
			if(is_retry_ == false)
			{
				yield	return	new WaitWhile(() => {
					return	(connection_chara_id_ >= 0);
				});
				
				connection_chara_id_ = in_chara_id;
			}

			GameSystem.instance.input_service.isInputEnable = false;
			// リクエスト設定.
			greeting_.success_handler = new WebClient.APIRequest<greetingRespons>.SuccessHandle(_requestSuccess);
			greeting_.failure_handler = new WebClient.APIRequest<greetingRespons>.FailureHandle(_requestFailure);
			// リクエスト送信.
			greeting_.Request(connection_chara_id_);

			yield	return	null;
		}
		
		private void	_requestSuccess(greetingRespons in_responce)
		{
			// A positive point total opens the reward popup, and greetingEnd runs only when OK is
			// pressed; otherwise greetingEnd runs at once. Input is re-enabled either way.
			if (in_responce.responce.point > 0)
			{
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>	l_button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				l_button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () => {
					greetingEnd();
				}));
				
				greeting_reward_.setKizunaRewardLabel(in_responce.responce.point);
				greeting_reward_.gameObject.SetActive(true);
				GameSystem.instance.common_popup_window.Open(greeting_reward_.transform, l_button_list, true);
			}
			else
			{
				greetingEnd();
			}

			GameSystem.instance.input_service.isInputEnable = true;
		}

		private void	_requestFailure(ErrorClass in_error)
		{
			// The error window's callback always retries with the same id, whatever result it
			// returns.
			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
		}

		/// <summary>
		/// エラーウインドウ用のコールバック関数.
		/// </summary>
		/// <param name="in_result">エラーウィンドウから返ってきたパラメータ.</param>
		private void	_errorCallback(bool in_result)
		{
			GameSystem.instance.input_service.isInputEnable = false;
			is_retry_ = true;
			_connection(connection_chara_id_);
		}

		private void	greetingEnd()
		{
			// The back key handler matches the current state, the claimed id is recorded (which
			// releases PlayAdvCoroutine's wait), and the slot is freed for the next request.
			if(home_menu_state_control_.is_contact_state == true)
			{
				GameSystem.instance.android_backkey.SetEvent(home_menu_state_control_.pushContactBackKey);
			}
			else
			{
				GameSystem.instance.android_backkey.SetEvent(home_menu_state_control_.pushBackKey);
			}
			home_menu_state_control_.greeting_character_id_list.Add(connection_chara_id_);
			connection_chara_id_ = -1;
			is_retry_ = false;
		}

#endregion Greeting


		void	Update()
		{
			// Any screen press restarts the idle countdown.
			if (home_menu_state_control_.isPressScreen() == true)
			{
				timer_ = 0f;
				return;
			}

			// Idle time counts only while a speaker is present and no line is playing. After more
			// than five seconds the speaker leaves with the partner recentred; in contact state
			// the menu also returns to the main state.
			if (speaker_chara_ != null && target_character_ == null)
			{
				timer_ += Time.deltaTime;

				if (timer_ > inactive_leave_timer_)
				{
					leaveSpeakerCharacter(true);

					if (home_menu_state_control_.is_contact_state == true)
					{
						home_menu_state_control_.SetState<HomeMenuStateControl.HomeMenuMainState>();
					}

					timer_ = 0f;
				}
			}
		}
	}
}
