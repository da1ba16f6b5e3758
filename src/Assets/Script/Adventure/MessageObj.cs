/*
 * Shows a message window for an adventure scene: it stores a text, reveals it one character at a
 * time in a coroutine, then waits for a push or an auto timer before it clears and reports the end
 * through is_end. Callers load content with setMessage or setMessageData, which also look up a
 * character in character_list_ and set its voice, animation and face, and then call play. The
 * open, close, hide and reopen methods run scale tweens whose completion callbacks update
 * is_open_, is_end_ and is_hide_. Pause, skip and button state consult message_upper_ui_ when it
 * is set, and the play coroutine polls flags that PushScreen and Invoke callbacks set from outside
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Adventure
{
    public class MessageObj : MonoBehaviour
    {
        /// <summary>
        /// Number of frames a shake lasts: shakeWindowCoroutine offsets the body once per frame for
        /// this many frames and then restores its position.
        /// </summary>
        const int SHAKE_FRAME_MAX	= 30;

		/// <summary>
		/// X offsets that LoginWindowSetting applies to the text box and the name plate.
		/// </summary>
		const int LOGIN_WINDOW_POS = -600;
		const int LOGIN_NAME_POS = -500;

        /// <summary>
        /// Set by PushScreen, LoginBonusScreenPush or the is_push setter. playCoroutine reads and
        /// clears it: during the reveal it completes the text at once, and after the reveal it
        /// advances.
        /// </summary>
        bool is_push_ = false;
        /// <summary>
        /// While true, PushScreen returns at once, so only LoginBonusScreenPush can advance the
        /// message.
        /// </summary>
        bool is_login_wait_ = false;

		/// <summary>
		/// True once every character is shown and the coroutine is waiting to advance; play and
		/// stop reset it to false.
		/// </summary>
		bool is_message_end_	= false;

		bool is_open_			= false;
        /// <summary>
        /// Read through is_end together with is_shake_. It is cleared when open, close or play
        /// begins and set when each of them finishes.
        /// </summary>
        bool is_end_			= false;
		bool is_play_			= false;
		bool is_pause_			= false;
		bool is_shake_			= false;
		/// <summary>
		/// Set when the hide tween finishes and cleared by the reopen tween. While it is true,
		/// isPause holds the reveal and PushScreen reopens the window instead of advancing.
		/// </summary>
		bool is_hide_			= false;

		bool is_auto_mode_		= false;
        /// <summary>
        /// Set by the AutoWait invoke, by PushScreen or by LoginBonusScreenPush; the upper-UI auto
        /// branch of playCoroutine loops until it is true.
        /// </summary>
        bool is_auto_wait_		= false;
        /// <summary>
        /// Controls whether the next icon appears after the reveal and whether a push plays the
        /// next sound. Both setMessage overloads set it true only when auto mode is off and screen
        /// skip is on.
        /// </summary>
        bool is_next_icon_		= true;
		/// <summary>
		/// When false, playFace and stopFace leave the character's face unchanged.
		/// </summary>
		bool is_lip_sync_		= true;

		/// <summary>
		/// Zero means the default size has not been captured; setFontSize records it on first use
		/// so that resetFontSize can restore it.
		/// </summary>
		int		default_font_size_	= 0;

		/// <summary>
		/// Delay between revealed characters. At zero or below, the reveal loop does not yield, so
		/// the whole text appears within one frame.
		/// </summary>
		float	message_wait_time_	= 0.0f;
		/// <summary>
		/// Seconds of summed frame time to wait in is_auto_mode_ before advancing; both setMessage
		/// overloads overwrite it.
		/// </summary>
		float	auto_wait_time_		= 0.5f;

        MessageUpperUI			message_upper_ui_;

		string					message_data_		= string.Empty;

		/// <summary>
		/// Handles of the running coroutines. Each starter stops its previous coroutine before
		/// starting a new one, and is_opening and is_closing test these handles for null.
		/// </summary>
		IEnumerator		openEnumerator_		= null;
		IEnumerator		playEnumerator_		= null;
		IEnumerator		closeEnumerator_	= null;
		IEnumerator		hideEnumerator_		= null;
		IEnumerator		reopenEnumerator_	= null;

		MessageAnnouncement message_announcement_;

		/// <summary>
		/// Maps model names to characters for findCharacter. It must be assigned through
		/// character_list before a message with a non-empty model is set.
		/// </summary>
		Dictionary<string, CharaController>	character_list_ = null;
		CharaController			current_character_		= null;

		int login_type_ = 0;

		/// <summary>
		/// Shake amplitudes indexed by shakeWindow's value, so only 0 and 1 are accepted.
		/// </summary>
		float[]					shake_size_			= new float[]{ 10f, 30f};

		[SerializeField]
		GameObject				body_;
		[SerializeField]
		UILabel					label_message_;
		[SerializeField]
		GameObject				name_plate_;
		[SerializeField]
		UILabel					label_name_plate_;
		[SerializeField]
		LeanTweenScale			scale_anime_;
		[SerializeField]
		GameObject				next_;
        [SerializeField]
        GameObject              auto_;
		[SerializeField]
		MessageScreenButton		screen_button_;
		[SerializeField]
		BoxCollider				log_button_;
		[SerializeField]
		Color					bat_color_;

        /// <summary>
        /// Width and height that LoginWindowSetting gives the text box and the label.
        /// </summary>
        Vector2 LOGIN_WINDOW_SIZE = new Vector2(600, 150);

		/// <summary>
		/// Last face applied by playFace, reused when playFace is called with "replay" after a
		/// pause.
		/// </summary>
		string currentFace = string.Empty;
		/// <summary>
		/// Face that stopFace applies when speech stops or pauses.
		/// </summary>
		string currentStopFace = string.Empty;

		// ---------	----------	----------	----------	----------	----------
		// ----- property
		public bool		is_message_end							{ get { return is_message_end_; } }
		public bool		is_open									{ get { return is_open_; } }
        /// <summary>
        /// True only when the voice manager holds both a non-empty cue name and a non-empty sheet
        /// name.
        /// </summary>
        public bool     isPlayVoice() { return GameSystem.instance.cri_manager.currentCueName.Length > 0 && GameSystem.instance.cri_manager.currentSheetName.Length > 0; }
        public void     SetAuto(bool autoFlg) { auto_.SetActive(autoFlg); }
	
		public bool		is_opening								{ get { return openEnumerator_ != null; } }
		public bool		is_closing								{ get { return closeEnumerator_ != null; } }

		/// <summary>
		/// Reports completion only after any window shake has also finished.
		/// </summary>
		public bool		is_end									{ get { return (is_end_ && !is_shake_); } }

		public bool		is_pause								{ set { is_pause_					= value; } }

        public bool     is_push                                 { set { is_push_					= value; } }

        /// <summary>
        /// Sets is_login_wait_, which makes PushScreen ignore input.
        /// </summary>
        public bool     is_login_bouns                          { set { is_login_wait_ = value; } }

		// auto
        public bool     is_auto_mode                            { set { is_auto_mode_				= value; } }

		// message_wait_time
        public float    message_wait_time                       { set { message_wait_time_			= value; } }


        public MessageUpperUI message_upper_ui { set { message_upper_ui_ = value; } }
		public MessageScreenButton screen_button		{	get { return screen_button_;	} }

		public MessageAnnouncement message_anniuncement { get { return message_announcement_; } set { message_announcement_ = value; } }

		public Dictionary<string, CharaController> character_list { set { character_list_ = value; } }

		/*
			再生
		*/
		/// <summary>
		/// 再生コルーチン
		/// </summary>
		/// <returns></returns>
		IEnumerator playCoroutine()
		{
			// Exits in one of two ways: normally with is_end_ true after an advance, or early
			// through execSkip, which skips the cleanup at the bottom of this method.
			is_play_		= true;
			is_end_			= false;

			is_message_end_ = false;
            is_auto_wait_   = false;

			label_message_.text = string.Empty;

			SetNextIconActive(false);

            // Characters from '[' to ']' do not get their own display step, so a bracketed tag is
            // never shown half-written. For "a[x]b" the label shows "a", then "a[x]" at the ']'
            // step, then "a[x]b".
            bool is_color = false;
			for(int i = 0; i < message_data_.Length; ++i)
            {
                if (message_data_.Substring(i, 1) == "[")
                {
                    is_color = true;
                }
                if (message_data_.Substring(i, 1) == "]")
                {
                    is_color = false;
                }
                if (is_color)
                    continue;

                label_message_.text = message_data_.Substring( 0, i + 1 );

                // A push during the reveal shows the full text and leaves the loop. The flag is
                // cleared so that the same push does not also advance past the finished text.
                if (is_push_)
                {
                    is_push_ = false;
                    label_message_.text = message_data_;

                    // When option parameter 2 is 1, the push also stops the voice.
                    if (MessageOptionUtility.GetParameter(2) == 1) {
                        GameSystem.instance.cri_manager.StopVoice();
                    }

                    yield return null;
                    break;
                }
				// A pause holds the reveal and switches to the stop face while waiting. With lip
				// sync on, the last talking face is restored afterwards through
				// playFace("replay").
				if(isPause())
				{
                    // 1フレーム待機して表示している途中でもとまるようにする
                    yield return null;
					stopFace();

					while(isPause())
					{
						yield return null;
					}

					if(is_lip_sync_)
						playFace("replay");
				}

				// Skip ends the coroutine here, so the wait-for-advance loop and the end cleanup
				// below do not run.
				if(isSkip())
				{
					execSkip();
					yield break;
				}

				if(message_wait_time_ > 0f)
					yield return new WaitForSeconds(message_wait_time_);
			}

			is_message_end_	= true;
            is_push_ = false;
			// With the next icon shown, the face stops after the time returned by
			// GetVoiceEndPlayTime.
			if(is_next_icon_)
            {
				SetNextIconActive(true);
				Invoke("stopFace", GameSystem.instance.cri_manager.GetVoiceEndPlayTime()); 
			}

			// Each pass checks, in order: a push, auto mode, upper-UI auto, then pause and skip.
			// Without an advance it yields one frame and checks again.
			while(true)
			{
                bool is_next = false;

                if (is_push_)
                {
                    is_push_ = false;
					is_next = true;
                }

                // Auto mode advances either after auto_wait_time_ seconds (0.5 by default) of
                // summed deltaTime or on an earlier push.
                if (is_auto_mode_)
                {
                    float	total_time = 0.0f;
                    while(total_time < auto_wait_time_ && is_push_ == false)
                    {
                        total_time += Time.deltaTime;
                        yield return null;
                    }
                    is_push_ = false;
                    is_next = true;
					stopFace();
                }
                else if (message_upper_ui_ != null && message_upper_ui_.is_auto)
                {
                    Invoke("AutoWait", GameSystem.instance.cri_manager.GetVoicePlayTime());
                    while (!is_auto_wait_)
                    {
                        yield return null;
                    }
                    // CancelInvoke without arguments cancels every pending Invoke on this
                    // component, including the stopFace scheduled after the reveal.
                    CancelInvoke();
                    GameSystem.instance.cri_manager.StopVoice();
					CancelInvoke();
					stopFace();
					yield return new WaitForSeconds(0.2f);

					is_next = true;
                }

				while(isPause())
				{
					yield return null;
				}

				if(isSkip())
				{
					execSkip();
					yield break;
				}

				// An advance clears the text and the voice and hides the icon before leaving the
				// wait loop.
				if(is_next)
				{
					label_message_.text = string.Empty;

					GameSystem.instance.cri_manager.StopVoice();
					SetNextIconActive(false);
					break;
				}

				// 待機
				yield return null;
			}

			// Normal completion: is_play_ false lets play start the next message, and is_end_ true
			// reports the end to callers.
			is_play_		= false;
			is_end_			= true;

			label_message_.text = string.Empty;

			stopFace();
			SetNextIconActive(false);

			playEnumerator_	= null;

            // Clears all pending invokes. When no next icon was shown, it then schedules stopFace
            // after GetVoiceEndPlayTime(true).
            CancelInvoke();
            if (!is_next_icon_)
            {
				Invoke("stopFace", GameSystem.instance.cri_manager.GetVoiceEndPlayTime(true));
			}
		}
        /// <summary>
        /// Called by name through Invoke from playCoroutine; it releases the upper-UI auto wait.
        /// </summary>
        private void AutoWait()
        {
            is_auto_wait_ = true;
        }

        /*
            起動・終了
        */
        /// <summary>
        /// 起動コルーチン
        /// </summary>
        /// <returns></returns>
        IEnumerator openCoroutine()
		{
			// is_end_ stays false until the scale tween's callback clears the handle, marks the
			// window open and re-enables the buttons. The coroutine itself only starts the tween.
			is_end_ = false;

	        scale_anime_.play(() => 
			{
				openEnumerator_	= null;

				is_end_ = true;
				is_open_ = true;
                SetButtonEnable(true);
			});

			yield return null;
		}
        /// <summary>
        /// 終了コルーチン
        /// </summary>
        /// <returns></returns>
        IEnumerator closeCoroutine(Action callback)
		{
			// is_end_ stays false until the close finishes.
			is_end_ = false;

			// With the body inactive there is nothing to animate, so the close completes at once
			// and runs the callback.
			if(body_.activeSelf == false)
			{
				is_end_ = true;
				closeEnumerator_ = null;
				if(callback != null)
					callback();
				yield break;
			}

			// Font size and name plate are reset before the window shrinks. is_open_ turns false,
			// and callback runs, only when the reverse tween ends.
			resetFontSize();

			showNamePlate(false);
			
			scale_anime_.reversePlay(() => 
			{
				closeEnumerator_	= null;

				is_end_ = true;
				is_open_ = false;

				if(callback != null)
				{
					callback();
				}
			});

			yield return null;
		}

		/// <summary>
		/// 非表示コルーチン
		/// </summary>
		/// <returns></returns>
		IEnumerator hideCoroutine()
		{
			// With the body inactive, nothing animates and only is_end_ is set.
			if(body_.activeSelf == false)
			{
				is_end_ = true;
				yield break;
			}

			showNamePlate(false);
			
	        // When the shrink ends, the window counts as hidden and the screen button is
	        // re-enabled, so a PushScreen can bring it back through reopen.
	        scale_anime_.reversePlay(() => 
			{
				hideEnumerator_	= null;

				is_hide_ = true;
				screen_button_.SetEnable(true);
			});

			yield return null;
		}
		/// <summary>
		/// 再表示コルーチン
		/// </summary>
		/// <returns></returns>
		IEnumerator reopenCoroutine()
		{
	        // After the grow tween it clears is_hide_, re-enables the buttons, shows the upper UI
	        // and its background button, and shows the name plate if it has text.
	        scale_anime_.play(() => 
			{
				reopenEnumerator_	= null;

				is_hide_ = false;

                SetButtonEnable(true);

				if(message_upper_ui_ != null)
				{
					message_upper_ui_.Show(true);
					message_upper_ui_.button_bg.SetEnable(true);
				}

				showNamePlate(true);
			});

			yield return null;
		}

		/// <summary>
		/// ログイン用設定
		/// </summary>
		public void LoginWindowSetting(int type)
        {
			// reset reads this value and also hides the body when it equals 2.
			login_type_ = type;

			// テキストボックス
			scale_anime_.gameObject.transform.localPosition = new Vector3(LOGIN_WINDOW_POS, 0, 0);
			scale_anime_.gameObject.GetComponent<UISprite>().SetDimensions((int)LOGIN_WINDOW_SIZE.x, (int)LOGIN_WINDOW_SIZE.y);

			name_plate_.gameObject.transform.localPosition = new Vector3(LOGIN_NAME_POS, 81, 0);

			next_.GetComponent<LeanTweenMoveLocal>().to = new Vector3(560, -50, 0);
			next_.transform.localPosition = new Vector3(560, -46, 0);

			// label
			label_message_.gameObject.GetComponent<UILabel>().SetDimensions((int)LOGIN_WINDOW_SIZE.x, 95);

			// 上部UI
			message_upper_ui_.gameObject.SetActive(false);

            // The log button is optional, so it is checked for null before it is hidden.
            if (log_button_ != null)
            {
				log_button_.gameObject.SetActive(false);
            }
        }

		/// <summary>
		/// 次へアイコンの表示制御
		/// </summary>
		/// <param name="in_enable"></param>
		void	SetNextIconActive(bool in_enable)
		{
			next_.SetActive(in_enable);
		}


//===========================================================
// MESSAGE
//===========================================================

 

		/// <summary>
		/// メッセージデータの登録
		/// </summary>
		/// <param name="param"></param>
		public void setMessageData(MessageData.Param param)
		{
            // setModel runs before setAnim and the face calls, so those act on the character named
            // in this message.
            setNamePlate(param.name_);
            setMessage(param.message_);
            setModel(param.model_);
            setVoice(param.voice_sheet_, param.voice_cue_);
            setAnim(param.anim_name);



			// Empty face_name: any exception face is applied first, then playFace. A face_name of
			// 0 or of 3000 and above also goes to playFace. Any other number, e.g. "1200", goes to
			// setFace and plays the voice here. A non-empty face_name must parse as an integer,
			// because int.Parse throws otherwise.
			if(String.IsNullOrEmpty(param.face_name))
			{
                Debug.Log("faceID" + param.face_name);
                Debug.Log("stopFaceID" + param.stop_face_name);
				if(param.exception_face_name != null && param.exception_face_name != String.Empty && current_character_ != null)
					current_character_.ChangeFace(param.exception_face_name);
				playFace(param.face_name, param.stop_face_name);
			}
			else if(int.Parse(param.face_name) >= 3000 || int.Parse(param.face_name) == 0)
			{
                Debug.Log("faceID" + param.face_name);
                Debug.Log("stopFaceID" + param.stop_face_name);
				playFace(param.face_name, param.stop_face_name);
			}
			else
			{
            	setFace(param.face_name, param.exception_face_name);
				// The voice plays only when both sheet and cue are non-empty.
				if(param.voice_sheet_ != String.Empty && param.voice_cue_ != String.Empty)
					GameSystem.instance.cri_manager.PlayVoice(param.voice_sheet_, param.voice_cue_);
			}
		}
		/// <summary>
		/// 名前プレートの設定
		/// </summary>
		/// <param name="in_name"></param>
		public void setNamePlate(string in_name)
		{
			// The plate becomes visible only if the converted name is non-empty.
			label_name_plate_.text = MessageUtility.ConvertDisplayName(in_name);
			showNamePlate(true);
		}
		/// <summary>
		/// 名前プレートの表示状態の設定
		/// </summary>
		/// <param name="visible"></param>
		public void showNamePlate(bool visible)
		{
			// Stays hidden whenever the label text is empty, whatever visible says.
			name_plate_.SetActive( visible && label_name_plate_.text.Length > 0 ); 
		}
		/// <summary>
		/// メッセージの設定
		/// </summary>
		/// <param name="in_message"></param>
		public void setMessage(string in_message)
		{
			// The converted text is only stored; playCoroutine displays it when play is called.
			in_message = MessageUtility.ConvertDisplayText(in_message);

			message_data_ = in_message;
		}

		// 告知の位置やサイズを変えたり
		public void setAnnouncementSetting(float position_x, float position_y, float position_z, float scale, int id)
		{
			// Forwards to the announcement object, which must be assigned through
			// message_anniuncement first.
			message_anniuncement.SetMessageSetting(position_x, position_y, position_z, scale, id);
		}


		/// <summary>
		/// 告知の設定
		/// </summary>
		/// <param name="firstImage"></param>
		/// <param name="secondImage"></param>
		/// <param name="thirdImage"></param>
		/// <param name="wait_time"></param>
		public void setAnnouncement(string firstImage, string secondImage, string thirdImage, float wait_time)
		{
			// Hides the upper UI and disables the screen button while the images load.
			// AnnouncementEnd restores both and sets is_end_.
			message_upper_ui_.Show(false);
			screen_button_.SetEnable(false);

			StartCoroutine(message_anniuncement.LoadImage(wait_time, firstImage, secondImage, thirdImage, AnnouncementEnd));
		}

		public void DrawAnnouncement()
		{
			message_anniuncement.gameObject.SetActive(true);
		}

		void AnnouncementEnd()
		{
			is_end_ = true;
			screen_button_.SetEnable(true);
			message_upper_ui_.Show(true);
		}

		/// <summary>
		/// メッセージの表示
		/// </summary>
		/// <param name="param"></param>
		/// <param name="in_screen_skip"></param>
		public void setMessage(MessageData.Param param, bool in_screen_skip, bool in_auto_mode, float in_auto_wait_time)
		{
			// This overload loads the data before setting the flags, so setMessageData runs with
			// the previous is_lip_sync_. is_next_icon_ comes out true only for auto off with skip
			// on: (false, true) gives true, and (true, true) gives false.
			bool b = true;

			setMessageData(param);

			is_auto_mode_ = in_auto_mode;
			is_next_icon_ = 	( in_auto_mode == false ) && ( in_screen_skip == b );
			auto_wait_time_ = in_auto_wait_time;

			screen_button_.SetEnable(in_screen_skip);
		}
		/// <summary>
		/// メッセージの表示
		/// </summary>
		/// <param name="param"></param>
		/// <param name="in_screen_skip"></param>
		public void setMessage(MessageData.Param param, bool is_lip_sync,  bool in_screen_skip, bool in_auto_mode, float in_auto_wait_time)
		{
			bool b = true;

			// The flags are set before setMessageData, so the lip sync value passed in governs the
			// face calls it makes.
			is_auto_mode_ = in_auto_mode;
			is_next_icon_ = 	( in_auto_mode == false ) && ( in_screen_skip == b );
			is_lip_sync_ = is_lip_sync;
			auto_wait_time_ = in_auto_wait_time;

			setMessageData(param);

			screen_button_.SetEnable(in_screen_skip);
		}
		/// <summary>
		/// モデルの設定
		/// </summary>
		/// <param name="in_model"></param>
		public void setModel(string in_model)
		{
			// The result is null when the model name is empty or not in the list; later face and
			// animation calls then do nothing.
			current_character_ = findCharacter(in_model);
		}
		/// <summary>
		/// ボイス データの設定
		/// </summary>
		/// <param name="in_voice_sheet"></param>
		/// <param name="in_voice_cue"></param>
		public void setVoice(string in_voice_sheet, string in_voice_cue)
		{
			// With option parameter 0 at 0 in the Adventure scene, the current voice stops. With
			// it at 1, the new voice plays only while isPlayVoice is true and both names are
			// non-empty.
			if(MessageOptionUtility.GetParameter(0) == 0 && GameSystem.instance.scene_manager.current == SceneName.Adventure)
			{
				GameSystem.instance.cri_manager.StopVoice();
			}
			if(MessageOptionUtility.GetParameter(0) == 1 && isPlayVoice())
			{
				if(in_voice_sheet != String.Empty && in_voice_cue != String.Empty)
					GameSystem.instance.cri_manager.PlayVoice(in_voice_sheet, in_voice_cue);
			}
		}
		/// <summary>
		/// アニメーションの設定
		/// </summary>
		/// <param name="state"></param>
		public void setAnim(string state)
		{
			// Blends into the named state over 0.15 with CrossFade; an empty state or no character
			// skips it.
			if(!String.IsNullOrEmpty(state) && current_character_ != null)
				current_character_.CrossFade(state, 0.15f);
		}
		/// <summary>
		/// 表情の設定
		/// </summary>
		/// <param name="state"></param>
		public void setFace(string state, string exception = "")
		{
			// When both faces are given, exception is applied after state, so it is the face that
			// remains.
			if(!String.IsNullOrEmpty(state) && current_character_ != null)
				current_character_.ChangeFace(state);
			if(!String.IsNullOrEmpty(exception) && current_character_ != null)
				current_character_.ChangeFace(exception);
		}

		/// <summary>
		/// 表情の設定
		/// </summary>
		/// <param name="face"></param>
		private void playFace(string face, string stopFaceID = "3002")
		{
			// "replay" swaps in currentFace. After that swap face differs from "replay" unless
			// currentFace equals it, so currentStopFace is updated from stopFaceID, which defaults
			// to "3002" in a one-argument call.
			if(face == "replay")
				face = currentFace;
			if(face != "replay")
			{
				currentStopFace = stopFaceID;
			}
			// A stop face of "0" is replaced by "3002".
			if(stopFaceID == "0")
			{
				currentStopFace = "3002";
			}

			// The face changes only with a character and lip sync on. A null, empty or "0" face
			// becomes "3000", and that value is stored as currentFace for later replays.
			if(current_character_ != null && is_lip_sync_)
			{
				if(face == null || face == string.Empty || face == "0")
				{
					face = "3000";
				}
				currentFace = face;

				current_character_.ChangeFace(face);
			}
		}
		/// <summary>
		/// 表情の停止
		/// </summary>
		private void stopFace()
		{
			if(current_character_ != null && is_lip_sync_)
				current_character_.ChangeFace(currentStopFace);
		}
		/// <summary>
		/// モデルの検索
		/// </summary>
		/// <param name="in_model"></param>
		CharaController findCharacter(string in_model)
		{
			// An empty name returns null without a lookup; otherwise character_list_ must be set,
			// and a missing key leaves res_obj null.
			if(in_model.Length <= 0)
				return	null;

			CharaController	res_obj = null;

			character_list_.TryGetValue(in_model, out res_obj);
			return res_obj;
		}

		/// <summary>
		/// フォントサイズの変更
		/// </summary>
		/// <param name="font_size"></param>
		public void	setFontSize(int font_size)
		{
			// Captures the label's default size only once, so repeated calls still remember the
			// original size.
			if(default_font_size_ == 0)
			{
				default_font_size_ = label_message_.defaultFontSize;
			}

			label_message_.fontSize = font_size;
		}

		/// <summary>
		/// フォントサイズのリセット
		/// </summary>
		public void resetFontSize()
		{
			// Does nothing if setFontSize has never run.
			if(default_font_size_ != 0)
			{
				label_message_.fontSize = default_font_size_;
			}
		}

		/// <summary>
		/// ウィンドウをシェイク
		/// </summary>
		/// <param name="value"></param>
		public void	shakeWindow(int value)
		{
			// A value of 0 selects 10 and 1 selects 30; larger values are logged and ignored.
			if(value >= shake_size_.Length)
			{
				Debug.Log("ShakeMessage: value=" + value + " over");
				return;
			}

			// While is_shake_ is true, is_end reports false, until the coroutine's end action
			// clears it.
			is_shake_ = true;
			StartCoroutine(shakeWindowCoroutine(body_.transform, SHAKE_FRAME_MAX, shake_size_[value], () => {
				is_shake_ = false;
			}));
		}
		IEnumerator shakeWindowCoroutine(Transform in_trans, int in_frame_max, float in_size, System.Action end_action)
		{
			// Each frame from 1 to in_frame_max offsets the window from this base by
			// MessageUtility.GetShake. The base is restored at the end, so the window returns to
			// where it started.
			Vector3	base_pos = in_trans.localPosition;

			int	frame = 0;
			while(frame < in_frame_max)
			{
				++frame;
				Vector3	l_shake = MessageUtility.GetShake(MessageUtility.SHAKE_TYPE.SHAKE_V, frame, in_frame_max, in_size);

				in_trans.localPosition = base_pos + l_shake;
				yield return null;
			}
			in_trans.localPosition = base_pos;

			if(end_action != null)	end_action();
		}
		/*
			開始・停止・起動・終了
		*/
        /// <summary>
        /// 起動
        /// </summary>
        /// <returns></returns>
        public bool open()
		{
			bool	r_res	= false;

			// A repeated open stops the earlier coroutine and clears its handle before starting a
			// new one.
			if(openEnumerator_ != null)
			{
				StopCoroutine(openEnumerator_);
				openEnumerator_	= null;
			}

			openEnumerator_	= openCoroutine();
			StartCoroutine(openEnumerator_);

			r_res = true;

			return	r_res;
		}

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool close(Action callback = null)
		{
			bool	r_res	= false;

			if(closeEnumerator_ != null)
			{
				StopCoroutine(closeEnumerator_);
				closeEnumerator_	= null;
			}

			// The buttons are disabled before the close starts, so no push lands during the
			// shrink.
			SetButtonEnable(false);

			closeEnumerator_	= closeCoroutine(callback);
			StartCoroutine(closeEnumerator_);

			r_res = true;

			return	r_res;
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void	hide()
		{
			if(hideEnumerator_ != null)
			{
				StopCoroutine(hideEnumerator_);
				hideEnumerator_	= null;
			}

			SetButtonEnable(false);

			if(message_upper_ui_ != null)
			{
				message_upper_ui_.button_bg.SetEnable(false);
			}

			hideEnumerator_	= hideCoroutine();
			StartCoroutine(hideEnumerator_);
		}
		/// <summary>
		/// 再表示
		/// </summary>
		public void	reopen()
		{
			if(reopenEnumerator_ != null)
			{
				StopCoroutine(reopenEnumerator_);
				reopenEnumerator_	= null;
			}

			reopenEnumerator_	= reopenCoroutine();
			StartCoroutine(reopenEnumerator_);
		}
		/// <summary>
		/// 開始
		/// </summary>
		public bool	play()
		{
			bool	r_res	= false;
			// Returns false and does nothing while a message is already playing.
			if(is_play_ == false)
			{
				r_res = true;
				if(playEnumerator_ != null)
				{
					StopCoroutine(playEnumerator_);
					playEnumerator_	= null;
				}


				// A voice loaded before play is kept by clearing isVoiceLoad once; otherwise the
				// voice data is set to empty sheet and cue names.
				if(GameSystem.instance.cri_manager.isVoiceLoad)
				{
					GameSystem.instance.cri_manager.isVoiceLoad = false;
				}
				else
				{
					GameSystem.instance.cri_manager.SetVoiceData(string.Empty, string.Empty);
				}

				playEnumerator_	= playCoroutine();
				StartCoroutine(playEnumerator_);
			}

			return	r_res;
		}
		/// <summary>
		/// 停止
		/// </summary>
		public bool	stop()
		{
			bool	r_res	= false;

			// Acts only while playing. It sets the flags the coroutine would set, then cancels the
			// stopFace and AutoWait invokes the coroutine may have scheduled.
			if(is_play_)
			{
				r_res = true;

				is_play_				= false;
				is_end_					= true;
				is_message_end_			= false;
				is_auto_wait_			= false;

				if(playEnumerator_ != null)
				{
					StopCoroutine(playEnumerator_);
					playEnumerator_	= null;
				}

				CancelInvoke("stopFace");
				CancelInvoke("AutoWait");
				GameSystem.instance.cri_manager.StopVoice();
				stopFace();
			}

			return	r_res;
		}

        public void SetButtonEnable(bool is_enable)
        {
            // Disabling always applies; enabling applies only while the upper menu is closed.
            if (is_enable == false || isUpperMenuOpen() == false)
            {
                screen_button_.SetEnable(is_enable);
                if (log_button_ != null)
                {
                    // All log button colours become white, or bat_color_ when disabling. The state
                    // is then set to Pressed and back to Normal so the new colour takes effect.
                    Color	col = Color.white;
                    if (!is_enable)
                    {
                        col = bat_color_;
                    }
                    UIButton b = log_button_.GetComponent<UIButton>();
                    b.defaultColor = col;
                    b.hover = col;
                    b.pressed = col;
                    b.disabledColor = col;
					b.SetState(UIButtonColor.State.Pressed, true);
					b.SetState(UIButtonColor.State.Normal, true);

                    log_button_.enabled = is_enable;
                }
            }
        }

		private	bool	isPause()
		{
			// Skip overrides every pause source: the pause flag, the open upper menu and the
			// hidden window.
			return (is_pause_ || isUpperMenuOpen() || is_hide_) && (isSkip() == false);
		}
		private bool	isUpperMenuOpen()
		{
			return message_upper_ui_ != null && message_upper_ui_.button_bg.is_open;
		}
		private	bool	isSkip()
		{
			bool	b = true;
			return message_upper_ui_ != null && message_upper_ui_.is_skip == b;
		}
		/// <summary>
		/// Marks the message ended and clears the coroutine handle; unlike stop, it does not touch
		/// the voice, the face or the invokes.
		/// </summary>
		private void execSkip()
		{
			is_play_ = false;
			is_end_ = true;

			label_message_.text = string.Empty;

			SetNextIconActive(false);

			playEnumerator_	= null;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void init()
		{
		}
		/// <summary>
		/// メッセージ窓を隠す
		/// </summary>
		public void	HideMessage()
		{
			body_.SetActive(false);
		}
		/// <summary>
		/// リセット
		/// </summary>
		public void	reset()
		{
			// Clears playback, icon, plate, text and tween state; with login_type_ 2 the body is
			// hidden too.
			is_play_		= false;
			SetNextIconActive(false);
			if(login_type_ == 2)
			{
				body_.SetActive(false);
			}
			showNamePlate(false);
			label_message_.text	= string.Empty;	
			scale_anime_.reset();
		}
		/// <summary>
		/// 終了
		/// </summary>
		public void	end()
		{
			// Same as reset.
			reset();
		}
        /// <summary>
        /// ログボタンプッシュ
        /// </summary>
        public void PushLog()
        {
            // Ignored while the message log is already showing.
            if (message_upper_ui_ != null)
            {
                if(message_upper_ui_.message_log != null && message_upper_ui_.message_log.is_log)
                    return;

                message_upper_ui_.PushLog();
            }
        }
        /// <summary>
        /// スクリーンプッシュ
        /// </summary>
        public void PushScreen()
        {
            // Blocked during the login wait or while the log is showing. A manual push turns off
            // upper-UI auto. With option parameter 2 at 1, voice and face stop. All invokes are
            // cancelled and is_auto_wait_ is set, so a waiting auto branch also moves on.
            if (is_login_wait_) return;

            if (message_upper_ui_ != null)
            {
                if (message_upper_ui_.message_log != null && message_upper_ui_.message_log.is_log)
                    return;

                if (message_upper_ui_.is_auto)
                {
                    message_upper_ui_.is_auto = false;
                }
            }

            if (MessageOptionUtility.GetParameter(2) == 1)
            {
                GameSystem.instance.cri_manager.StopVoice();
				stopFace();
            }

            CancelInvoke();
            is_auto_wait_ = true;
            // A visible window takes the push as an advance and plays the next sound when the icon
            // is in use. A hidden window is reopened, and its screen button stays disabled until
            // the reopen tween enables it again.
            if (is_hide_ == false)
            {
                is_push_ = true;
                if(is_next_icon_)
                    GameSystem.instance.cri_manager.PlaySE("common_se", "next");
            }
            else
            {
                reopen();
                screen_button_.SetEnable(false);
                GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
            }
        }

		public void		LoginBonusScreenPush()
		{
			// Same as PushScreen's visible-window branch, but without the login wait, log, auto or
			// hide checks.
			CancelInvoke();
			is_auto_wait_ = true;
			is_push_ = true;
			if(is_next_icon_)
				GameSystem.instance.cri_manager.PlaySE("common_se", "next");
		}

        // ---------	----------	----------	----------	----------	----------
        // ----- MonoBehaviour
		// ---------	----------	----------	----------	----------	----------
		// ----- Unity


		void Awake()
		{
			// The name plate starts hidden, and outside the Adventure scene the log button is
			// hidden as well.
			showNamePlate(false);
			if(GameSystem.instance.scene_manager.current != SceneName.Adventure)
			{
				if(log_button_ != null)
				{
					log_button_.gameObject.SetActive(false);
				}
			}
		}
    }
}
