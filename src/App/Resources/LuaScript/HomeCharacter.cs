/*
 * Drives one character on the home menu by tying the pat and tap events of the HomePatCharacter
 * base to a stroke controller, to a HomeCharacterManager that plays touch and speech actions, and
 * to a per-character Lua script thread. The setters must run before use, and setCharaController
 * must run before setup, because setup places the head look target under the controller. Moving,
 * waiting and scaling each run as one tracked coroutine, so a new request stops the previous one,
 * and moving also stops the character's Lua thread. The status field decides what a tap does: Idle
 * starts a touch action, Speaker starts a speak action, and any other status does nothing. Drag
 * events from the touch manager are rerouted so that an open common popup ends a drag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HomeMenu
{
	public class HomeCharacter : HomePatCharacter
	{
		#region STATE_DELEGATE
		/// <summary>
		/// Parameterless delegate that runs when a wait, move or scale has finished.
		/// </summary>
		public delegate void Callback();
		#endregion

		#region CONST
		const float RETURN_IDLE_TIME = 2.5f;
		/// <summary>
		/// Marker for "no specific message index": TouchAction sees this value and calls the
		/// manager overloads that take no index.
		/// </summary>
		const int DEFAULT_MSG_IDX = 99;
		#endregion

		#region STATE_ENUM
		/// <summary>
		/// Idle lets taps start touch actions and lets startMove run the Lua script; Speaker sends
		/// taps to speakAction; Leave stops touch callbacks from crossfading back to idle.
		/// </summary>
		public enum CharaStatus
		{
			Idle,
			Speaker,
			Leave,
		};
		#endregion

		#region SERIALIZE_FILEDS
		/// <summary>
		/// Placed just in front of the head by setup, and used as the look target when another
		/// character calls SetLookTransition with this one.
		/// </summary>
		[SerializeField] private Transform look_at_head_trans_;
		#endregion

		#region MEMBER_FILEDS
		private CharaStatus		chara_status_;
		private HomeCharacterManager	chara_manager_;
		private CharaController		chara_ctrl_;
		private MotionController	motion_ctrl_;
		/// <summary>
		/// Running Lua thread, kept so scriptStop knows there is something to stop.
		/// </summary>
		private ScriptThread		thread_;
		/// <summary>
		/// Shared by _move and wait, so starting either one cancels the pending callback of the
		/// other.
		/// </summary>
		private IEnumerator		move_work_;
		private IEnumerator		scale_work_;
		private IEnumerator		look_work_;
		private int			character_id_;
		private bool			is_partner_;
		private HomeNadeControler		nade_controler_;
		private HomeCharacterSystem	lua_system_;
		private string			character_name_ = string.Empty;
		/// <summary>
		/// Counts completed body touches; it only increases inside the speak callback of
		/// OnBodyTouch.
		/// </summary>
		private int 			body_touch_counter_ = 0;
		private string			body_touch_script_name_ = string.Empty;
		private string			nadenade_script_name_ = string.Empty;
		private List<string>			touch_script_name_list_ = new List<string>();
		#endregion

		#region PROPERTY
		public int	character_id	{ get { return character_id_; } set{ character_id_ = value; } }
		public bool	is_partner		{ get { return is_partner_; } set{ is_partner_ = value; } }
		public CharaStatus status { set { chara_status_ = value; } }
		public CharaController controller { get { return chara_ctrl_; } }
		public Transform look_at_head_transform { get { return look_at_head_trans_; } }
		#endregion

		public void setMediator(HomeCharacterManager in_manager) { chara_manager_ = in_manager; }
		public void setNadeController(HomeNadeControler in_nade_controler){ nade_controler_ = in_nade_controler; }
		public void setHomeCharacterSystem(HomeCharacterSystem in_lua_sys) { lua_system_ = in_lua_sys; }

		public void setCharacterName(string in_character_name){ character_name_ = in_character_name; }
		public void addTouchScript(string in_script_name){ touch_script_name_list_.Add(in_script_name); }
		public void addBodyTouchScript(string in_script_name){ body_touch_script_name_ = in_script_name; }
		public void addNadeNadeScript(string in_script_name){ nadenade_script_name_ = in_script_name; }

		/// <summary>
		/// Call once per character, because each call adds the event handlers again and they would
		/// then fire more than once.
		/// </summary>
		public void setCharaController(CharaController in_controller)
		{
			chara_ctrl_ = in_controller;

			SetTarget(in_controller);
			OnPatUpdate      += _nadenadeUpdate;
			OnNotPatUpdate   += _notNadenadeUpdate;
			OnPatDragEnd     += _nadenadeEnd;
			OnPatSuccess     += _nadenade;
			OnTapHeadSuccess += _touch;
			OnTapBodySuccess += _touchBody;

			// During the tutorial touch is left in its current state; outside it, head and body
			// taps are switched on.
			if( !GameSystem.instance.user_parameter_.user_data_.isTutorial() )
			{
				TouchEnable(true);
			}
		}
		public void setMotionController(MotionController in_controller)
		{
			motion_ctrl_ = in_controller;
		}
		/// <summary>
		/// Needs chara_ctrl_ to be set first; moves the look target to the head's world position,
		/// clears its local rotation and scale, then pushes it one unit along the controller's
		/// local forward axis so it sits in front of the face.
		/// </summary>
		public void setup(){
			look_at_head_trans_.parent = chara_ctrl_.transform;
			look_at_head_trans_.position = chara_ctrl_.GetHead().transform.position;
			look_at_head_trans_.localRotation = Quaternion.identity;
			look_at_head_trans_.localScale = Vector3.one;
			look_at_head_trans_.localPosition += Vector3.forward * 1f;
			// A partner can be both patted (dragged) and tapped, except during the tutorial, when
			// both are off; any other character can only be tapped.
			if(is_partner_)
			{
				if( GameSystem.instance.user_parameter_.user_data_.isTutorial() )
				{
					DragEnable(false);
					TouchEnable(false);
				}
				else
				{
					DragEnable(true);
					TouchEnable(true);
				}
			}
			else
			{
				DragEnable(false);
				TouchEnable(true);
			}
		}

		public void playAnimation(string in_anim_name)
		{
			chara_ctrl_.PlayAnimation(in_anim_name);
		}

		public void createModel(AvatarEquipment in_body, AvatarEquipment in_hair, AvatarEquipment in_face, RuntimeAnimatorController in_animation_controller)
		{
			chara_ctrl_.SetDefaultHairData(in_hair);
			chara_ctrl_.CreateModel(in_body, in_hair, in_face);
			chara_ctrl_.SetAnimatorController(in_animation_controller);
			chara_ctrl_.PlayAnimation("idle");
		}

		/// <summary>
		/// Only an Idle character starts Lua function 0; taps stay enabled and dragging is turned
		/// off while the script runs.
		/// </summary>
		public void startMove()
		{
			if(chara_status_ == CharaStatus.Idle)
			{
				TouchEnable(true);
				DragEnable(false);
				scriptMove(0);
			}
		}

		/// <summary>
		/// Restarts the look coroutine so only one transition is active at a time; a null target
		/// turns eye and head tracking off.
		/// </summary>
		public void SetLookTransition(Transform in_to_trans, bool force_idle = true, bool immediate = false)
		{
			if( look_work_ != null )
			{
				StopCoroutine(look_work_);
				look_work_ = null;
			}
			look_work_ = LookTransitionCoroutine(in_to_trans, force_idle, immediate);
			StartCoroutine(look_work_);
		}
		public void SetLookTransition(HomeCharacter in_to_chara, bool force_idle = true, bool immediate = false)
		{
			SetLookTransition(in_to_chara.look_at_head_transform, force_idle, immediate);
		}
		public void NotLookTransition(bool force_idle = true, bool immediate = false)
		{
			SetLookTransition((Transform)null, force_idle, immediate);
		}

		/// <summary>
		/// Plays walk, turns toward the target over 0.2s, waits 0.2s, moves with status Speaker,
		/// crossfades to idle, turns to the target's euler angles, and runs the callback 0.2s
		/// later. Vector3.Angle gives an unsigned 0–180 value, so the sign comes from the x offset;
		/// for example, facing +z with an offset of (-1,0,1) gives 45 and a y angle of -45.
		/// </summary>
		public void moveTo(Transform in_to_trans, float in_move_time, Callback in_callback = null)
		{
			Transform l_trans = chara_ctrl_.transform;

			playAnimation("walk");
			var l_direction = l_trans.TransformDirection(Vector3.forward);
			var l_rotaeVec = in_to_trans.localPosition - l_trans.localPosition;
			var l_rotae = Vector3.Angle(l_direction, l_rotaeVec);
			rotate(new Vector3(0, l_rotae * Mathf.Sign(l_rotaeVec.x), 0), 0.2f);
			wait(0.2f, delegate(){
				move(CharaStatus.Speaker, in_to_trans, in_move_time, delegate(){
					chara_ctrl_.CrossFade("idle", 0.2f);
					rotate(in_to_trans.eulerAngles, 0.2f);
					if(in_callback != null)
					{
						wait(0.2f, in_callback);
					}
				});
			});
		}

		/// <summary>
		/// 指定した場所までのキャラの移動動作.
		/// キャラの状態を指定した移動用のステートに変更します.
		/// 状態を返す場合は status メソッドで.
		/// </summary>
		/// <param name="in_trans">
		/// 移動先のTransform.
		/// </param>
		/// <param name="in_time">
		/// 移動時間.
		/// </param>
		public void move(CharaStatus in_status, Transform in_trans, float in_time, Callback in_callback = null)
		{
			// Status is set before moving starts, so taps during the move already follow the new
			// status.
			chara_status_ = in_status;
			_move(in_trans, in_time, in_callback);
		}

		/// <summary>
		/// 特殊(スピーカー位置)までのキャラの移動動作.
		/// キャラの状態を指定した移動用のステートに変更します.
		/// 状態を返す場合は status メソッドで.
		/// </summary>
		/// <param name="in_trans">
		/// 移動先のTransform.
		/// </param>
		/// <param name="in_time">
		/// 移動時間.
		/// </param>
		public void moveSpeaker(CharaStatus in_status, Transform in_trans, float in_time, Callback in_callback)
		{
			chara_status_ = in_status;
			chara_ctrl_.PlayAnimation("walk");
			// Height type comes from master data for this character_id; type 4 gets the y
			// adjustments below.
			int l_height_type = GameSystem.instance.master_data_service.masterCharacters[character_id_].characterHeightType;
			_lookTarget(in_trans);
			// This changes the caller's transform: its local y becomes -0.2 for height type 4 and
			// 0 for every other type.
			Transform l_trans = in_trans;
			var l_vec = l_trans.localPosition;
			if( l_height_type == 4 )
			{
				l_vec.y = -0.2f;
			}
			else
			{
				l_vec.y = 0.0f;
			}
			l_trans.localPosition = l_vec;
			// After arrival a height-type-4 character's local y is reset to 0; in_callback is
			// called without a null check, so it must not be null.
			_move(l_trans, in_time, delegate(){
				Vector3 l_tmp = chara_ctrl_.transform.localPosition;
				if( l_height_type == 4 )
				{
					l_tmp.y = 0.0f;
				}
				chara_ctrl_.transform.localPosition = l_tmp;
				in_callback();
			});
		}

		/// <summary>
		/// 強制的に指を離したことにする
		/// </summary>
		public void forceDragEnd()
		{
			OnDragEnd(gameObject);
		}

		/// <summary>
		/// Uses move_work_ too, so a wait replaces any pending move callback, and it also stops the
		/// Lua thread.
		/// </summary>
		private void wait(float in_time, Callback in_callback)
		{
			if(move_work_ != null)
			{
				StopCoroutine(move_work_);
				move_work_ = null;
			}

			scriptStop();
			move_work_ = _wait(in_time, in_callback);
			StartCoroutine(move_work_);
		}

		/// <summary>
		/// 拡大・縮小動作.
		/// </summary>
		/// <param name="in_to">
		/// 目標の大きさ.
		/// </param>
		/// <param name="in_time">
		/// かかる時間.
		/// </param>
		public void scale(Vector3 in_to, float in_time, Callback in_callback = null)
		{
			_scale(in_to, in_time, in_callback);
		}

		public void rotate(Vector3 in_rot, float time)
		{
			chara_ctrl_.Rotate(in_rot, time);
		}

		public void playTalk()
		{
		}
		public void endTalk()
		{
		}

		/// <summary>
		/// Turns the character to face the target; for height type 4 the world y of the look point
		/// is forced to -0.7, which changes the tilt.
		/// </summary>
		private void _lookTarget(Transform in_trans)
		{
		    Vector3 l_trans  = in_trans.position;
		    int l_height_type = GameSystem.instance.master_data_service.masterCharacters[character_id_].characterHeightType;
		    if( l_height_type == 4 )
		    {
				l_trans.y = -0.7f;
		    }

			chara_ctrl_.transform.LookAt(l_trans);
		}

		/// <summary>
		/// A body tap with counter 0 uses the body script with message 0, and counter 3 uses it
		/// with message 1; any other count uses a random touch script and the default index. For
		/// example, the first tap gives message 0, the fourth gives message 1, and the fifth onward
		/// is random.
		/// </summary>
		private void _touchBody()
		{
			int l_msgIdx = DEFAULT_MSG_IDX;
			// A random name is drawn before the branch, so the touch script list must not be
			// empty, even for taps that then use the body script.
			string l_scriptName = touch_script_name_list_[UnityEngine.Random.Range(0, touch_script_name_list_.Count)];
			if( body_touch_counter_ == 0 || body_touch_counter_ == 3 )
			{
				if     ( body_touch_counter_ == 0 ){ l_msgIdx = 0; }
				else if( body_touch_counter_ == 3 ){ l_msgIdx = 1; }
				l_scriptName = body_touch_script_name_;
			}

			Debug.Log("name : " + this.name + " body_touch_counter_ : " + body_touch_counter_);
			OnBodyTouch(l_scriptName, l_msgIdx);
		}

		private void _touch()
		{
			string l_scriptName = touch_script_name_list_[UnityEngine.Random.Range(0, touch_script_name_list_.Count)];
			OnTouch( l_scriptName );
		}

		private void OnTouch( string in_touch_script_name )
		{
			// Afterwards the character crossfades to idle unless it is already idle or walking, or
			// is leaving.
			TouchAction( in_touch_script_name, HomeCharacter.DEFAULT_MSG_IDX, ()=>{
				if( !motion_ctrl_.IsState("idle") && !motion_ctrl_.IsState("walk") && chara_status_ != CharaStatus.Leave )
				{
					chara_ctrl_.CrossFade("idle", 0.15f);
				}
			});
		}

		private void OnBodyTouch( string in_touch_script_name, int in_msg_idx )
		{
			TouchAction( in_touch_script_name, in_msg_idx, ()=>{
				if( !motion_ctrl_.IsState("idle") && !motion_ctrl_.IsState("walk") && chara_status_ != CharaStatus.Leave )
				{
					chara_ctrl_.CrossFade("idle", 0.15f);
				}
				body_touch_counter_++;
			});
		}

		/// <summary>
		/// When Idle, it cancels the move coroutine, the Lua thread and any tweens before the
		/// manager acts, then turns touch and drag off. When Speaker, it only asks for speech. With
		/// any other status nothing happens and the callback never runs, so the body touch counter
		/// does not advance.
		/// </summary>
		private void TouchAction(string in_touch_script_name,int in_msg_idx, System.Action in_speak_callback)
		{
			if(chara_status_ == CharaStatus.Idle)
			{
				if(move_work_ != null)
				{
					StopCoroutine(move_work_);
					move_work_ = null;
				}

				scriptStop();
				chara_ctrl_.TweenCancel(chara_ctrl_.gameObject);
				if( in_msg_idx != HomeCharacter.DEFAULT_MSG_IDX )
				{
					chara_manager_.touchAction(this, in_touch_script_name, in_msg_idx, character_name_, in_speak_callback);
				}
				else
				{
					chara_manager_.touchAction(this, in_touch_script_name, character_name_, in_speak_callback);
				}
				TouchEnable(false);
				DragEnable(false);
			}
			else if(chara_status_ == CharaStatus.Speaker)
			{
				if( in_msg_idx != HomeCharacter.DEFAULT_MSG_IDX )
				{
					chara_manager_.speakAction(in_msg_idx, in_touch_script_name, character_name_, true, this, controller, in_speak_callback);
				}
				else
				{
					chara_manager_.speakAction(in_touch_script_name, character_name_, this, in_speak_callback);
				}
			}
		}


		/// <summary>
		/// Runs on each pat update; current_time is not used here.
		/// </summary>
		private void _nadenadeUpdate(float current_time)
		{
			InitializeNadeSE();
			nade_controler_.activeTouchUpdate();
		}
		private void _notNadenadeUpdate()
		{
			nade_controler_.deactiveTouch();
		}
		private void _nadenadeEnd()
		{
			ReleaseNadeSE();
			nade_controler_.deactiveTouch();
		}
		/// <summary>
		/// On a successful pat the success indicator is shown until the manager's action callback
		/// hides it again.
		/// </summary>
		private void _nadenade()
		{
			ReleaseNadeSE();
			nade_controler_.deactiveTouch();
			nade_controler_.setVisibleNadeSucsess(true);
			chara_manager_.nadenadeAction(nadenade_script_name_, character_name_, this,chara_ctrl_,()=>{
				if(chara_status_ != CharaStatus.Leave && !motion_ctrl_.IsState("idle"))
				{
					chara_ctrl_.CrossFade("idle", 0.15f);
				}
				nade_controler_.setVisibleNadeSucsess(false);
			});
		}

		/// <summary>
		/// Starts the controller's Move for in_time, and the callback waits the same length of time
		/// instead of waiting for the move itself to finish.
		/// </summary>
		private void _move(Transform in_trans, float in_time, Callback in_callback)
		{
			if(move_work_ != null)
			{
				StopCoroutine(move_work_);
				move_work_ = null;
			}

			scriptStop();
			chara_ctrl_.Move(in_trans.localPosition, in_time);
			move_work_ = _wait(in_time, in_callback);
			StartCoroutine(move_work_);
		}

		/// <summary>
		/// LeanTween tweens the scale; it has its own coroutine, so scaling and moving can run at
		/// the same time.
		/// </summary>
		private void _scale(Vector3 in_to, float in_time, Callback in_callback)
		{
			if(scale_work_ != null)
			{
				StopCoroutine(scale_work_);
				scale_work_ = null;
			}

			LeanTween.scale(chara_ctrl_.gameObject, in_to, in_time);
			scale_work_ = _wait(in_time, in_callback);
			StartCoroutine(scale_work_);
		}

		/// <summary>
		/// Skips one frame, then adds up deltaTime until the total is strictly greater than
		/// in_time. At a steady 60fps with in_time 0.2, the callback fires about 13 frames after
		/// the skip; with in_time 0 it fires on the second frame.
		/// </summary>
		private IEnumerator _wait(float in_time, Callback in_callback)
		{
			float l_time = 0;
			yield return null;
			while(true)
			{
				l_time += Time.deltaTime;

				if(l_time > in_time)
				{
					if(in_callback != null)
					{
						in_callback();
					}
					break;
				}
				yield return null;
			}
			yield return null;
		}

		/// <summary>
		/// With force_idle and a non-idle motion, it crossfades for 0.15s and waits 0.25s first;
		/// the eyes turn to the target 0.05s before the head does.
		/// </summary>
		private IEnumerator LookTransitionCoroutine(Transform in_to_trans, bool force_idle, bool immediate)
		{
			if( force_idle && !motion_ctrl_.IsState("idle") )
			{
				chara_ctrl_.CrossFade("idle", 0.15f);
				yield return new WaitForSeconds(0.25f);
			}

			chara_ctrl_.SetEyeTarget(in_to_trans);
			chara_ctrl_.LookEyeTarget(in_to_trans != null, immediate);

			yield return new WaitForSeconds(0.05f);

			chara_ctrl_.SetHeadTarget(in_to_trans);
			chara_ctrl_.LookHeadTarget(in_to_trans != null, immediate);
		}

		private void scriptMove(int script_id)
		{
			scriptStop();
			
			// Assumes the manager's character_list and lua_system_.characters hold the same
			// characters in the same order.
			int index = chara_manager_.character_list.IndexOf(this);
			Character character = lua_system_.characters[index];
			
			Dictionary<string,object> parameter = new Dictionary<string,object>();
			parameter.Add("target", character.lua_table);

			// The thread is kept in thread_ and also in the Lua character, so either side can stop
			// it.
			this.thread_ = lua_system_.StartScript(character.lua_function[script_id], parameter);

			character.SetThread(this.thread_);
		}

		private void scriptStop()
		{
			int index = chara_manager_.character_list.IndexOf(this);
			// Does nothing when this character is not in the list, the index is past the Lua list,
			// or no thread is running.
			if( index > -1 && index < lua_system_.characters.Count && thread_ != null )
			{
				Character character = lua_system_.characters[index];
				character.StopThread();
				this.thread_ = null;
			}
		}

		/// <summary>
		/// While the common popup is open, a drag is treated as ended so patting cannot go on
		/// behind the popup.
		/// </summary>
		private void OnOverrideDrag(GameObject obj)
		{
			if( GameSystem.instance.common_popup_window.IsOpen == true )
			{
				OnOverrideDragEnd(obj);
				return;
			}

			OnDrag( obj );
		}
		private void OnOverrideDragEnd(GameObject obj)
		{
			OnDragEnd( obj );
		}

		/// <summary>
		/// Detaches the pat handlers that setCharaController attached.
		/// </summary>
		void OnDestroy()
		{
			OnTouchSuccess -= _touch;
			OnPatUpdate    -= _nadenadeUpdate;
			OnNotPatUpdate -= _notNadenadeUpdate;
			OnPatDragEnd   -= _nadenadeEnd;
			OnPatSuccess   -= _nadenade;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Removes the base drag handlers before adding the overrides, so only the overrides
			// receive drag events.
			if (null != touch_manager_)
			{
				touch_manager_.OnDragEvent -= OnDrag;
				touch_manager_.OnDragEvent += OnOverrideDrag;
				touch_manager_.OnDragEndEvent -= OnDragEnd;
				touch_manager_.OnDragEndEvent += OnOverrideDragEnd;
			}
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			if (null != touch_manager_)
			{
				touch_manager_.OnDragEvent -= OnOverrideDrag;
			}
		}
	}
}
