/*
 * Runs a character viewer inside TrainingSelect. The player taps the model to trigger random
 * motions, face changes and voice lines, toggles eye and head locking, and leaves for the home
 * menu or the previous screen. Initialize clones the UI prefabs, loads the character's voice
 * sheet, keeps any MoveParamData scene parameter and sets LookUpInitState. That state wires up the
 * buttons, camera, model and tap motion list, then hands control to LookUpDispState, which runs
 * the auto-hide UI timer and the timed end of looping motions each frame. The nested states share
 * this class's fields through state_machine_, and Hide undoes what Initialize registered.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TrainingSelect_LookUp {
	public class LookUpState : Common.SubStateMachineBase<LookUpState,TrainingSelect> {
		#region staticParam

		#endregion

		#region public params
		#endregion

		#region serializeFields
		/// <summary>
		/// Seconds the UI may stay shown with no touch before AutoHideUIUpdate hides it.
		/// </summary>
		[SerializeField] private float _AoutHideTime = 3f;
		/// <summary>
		/// Seconds a looping motion (second '_'-separated part "s") plays before MotionEndUpdate
		/// plays its "_e" ending.
		/// </summary>
		[SerializeField] private float _AoutMotionEndTime = 3f;

		[SerializeField] private Transform		_LookUpRoot;
		[SerializeField] private LookUpAlertWindowCtrl	_AlertWindowCtrl;

		/// <summary>
		/// UI parts shown and hidden together by showUI and hideUI; Initialize appends each cloned
		/// object that has a MenuUIBase.
		/// </summary>
		[SerializeField] private List<Common.MenuUIBase> _MoveList;
        [SerializeField] private List<UIButton> _ButtonList;
		[SerializeField] private List<GameObject> _LoadObjList;
		[SerializeField] private List<string> _ModelActionList;
		[SerializeField] private List<int> _FaceActionList;
		/// <summary>
		/// CharaTouch reads this with the same random index it uses for _motionList and
		/// _FaceActionList; an index past the end or an empty entry skips the voice.
		/// </summary>
		[SerializeField] private List<string> _VoiceCommonCueName;
		#endregion

		#region private params

		/// <summary>
		/// Active state while the viewer is up: it polls touch and timers each frame and, on exit,
		/// resets timers and hides the UI, plus camera, tap handling and animator when a CharaCtr
		/// exists.
		/// </summary>
		public class LookUpDispState : Common.SubStateBase<LookUpState,TrainingSelect> {
			public override void OnEnter()
			{
				Debug.Log("LookUpState OnEnter");

				var home = state_machine_.objList["Home"].GetComponent<TrainingSelect_Common.HomeButtonCtrl>();
				var back = state_machine_.objList["Back"].GetComponent<TrainingSelect_Common.BackButtonCtrl>();
				state_machine_.main_state_machine_._CharaDetailModel.SetLookTarget(true);
				state_machine_.main_state_machine_._CharaDetailModel.SetTouch(true);

				state_machine_.objList["Home"].transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,90f));
				// Gives Home and Back the same coordinates LookUpInitState uses as their start
				// positions.
				home.SetLeanTweenMoveLocalBaseVec(new Vector3(-857f,285f));
				state_machine_.objList["Back"].transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,90f));
				back.SetLeanTweenMoveLocalBaseVec(new Vector3(-707f,285f));
				base.OnEnter();
			}
			public override void OnUpdate()
			{
				state_machine_.AutoHideUIUpdate();
				state_machine_.MotionEndUpdate();
				base.OnUpdate();
			}
			public override void OnExit()
			{
				state_machine_.auto_hide_timer_ = 0f;
				state_machine_.auto_motion_timer = 0f;
				Debug.Log("LookUpState OnExit");
				state_machine_.hideUI();
				GameSystem.instance.input_service.isInputEnable = false;
				// The camera goes back to 0 degrees from the -90 set on entry, and the animator
				// switches to "<alphabetName>_common", e.g. "abc" gives "abc_common".
				if(state_machine_.main_state_machine_._CharaDetailModel.CharaCtr != null) {
					MasterCharacters master_characters = GameSystem.instance.master_data_service.masterCharacters;
					state_machine_.main_state_machine_.CaracterCameraRotate(Quaternion.Euler(0f, 0f, 0f));
					state_machine_.main_state_machine_.TapReset();
					state_machine_.main_state_machine_.TapControll(false);
					state_machine_.main_state_machine_._CharaDetailModel.SetLookTarget(false);
					state_machine_.main_state_machine_._CharaDetailModel.SetTouch(false);

					state_machine_.main_state_machine_._CharaDetailModel.ChangeAnimator(master_characters[state_machine_.main_state_machine_.GetCharacterId()].alphabetName + "_common");
				}
				base.OnExit();
			}
		}
		/// <summary>
		/// Setup state: it configures the view and then switches to LookUpDispState, while the
		/// button and tap handlers it registers stay attached to the buttons and the tap event.
		/// </summary>
		public class LookUpInitState : Common.SubStateBase<LookUpState,TrainingSelect> {
			public override void OnEnter()
			{
				Debug.Log("LookUpState OnEnter");
				GameSystem.instance.input_service.isInputEnable = true;

				var home = state_machine_.objList["Home"].GetComponent<TrainingSelect_Common.HomeButtonCtrl>();
				var back = state_machine_.objList["Back"].GetComponent<TrainingSelect_Common.BackButtonCtrl>();
				state_machine_.main_state_machine_.SetCharaViewMode(true);
				home.Initialize();

				// Home and Back are rotated 90 degrees around z while the character camera is
				// turned -90 below; each slides 302 units along x, Home from -857 to -555 and Back
				// from -707 to -405.
				state_machine_.objList["Home"].transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,90f));
				home.SetLeanTweenMoveLocalTo(new Vector3(-555f,285f));
				// EventDelegate.Set replaces any earlier handler, so entering this state again
				// does not stack Home clicks.
				EventDelegate.Set(home.GetButtonCtrl.onClick, onHome);
				home.SetPosition(new Vector3(-857f,285f));
				state_machine_.objList["Back"].transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,90f));
				back.SetLeanTweenMoveLocalTo(new Vector3(-405f,285f));
				back.onPush(() => {
					GotoCostumeChange();
				}, false);
				back.SetPosition(new Vector3(-707f,285f));


				// Both locks start on, matching the label text set just below; EyeKeep and
				// HeadKeep flip them.
				state_machine_.is_headlock = true;
				state_machine_.is_eyelobk = true;

				state_machine_.buttonList["EyeKeep"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam("目線の固定");
				state_machine_.buttonList["FaceKeep"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam("顔の固定");

				EventDelegate.Set(state_machine_.buttonList["EyeKeep"].onClick, EyeKeep);
				EventDelegate.Set(state_machine_.buttonList["FaceKeep"].onClick, HeadKeep);
				EventDelegate.Set(state_machine_.buttonList["Reset"].onClick, CharacterReset);
				// Added with +=, so GotoCostumeChange removes it before leaving; without that a
				// later entry would add a second handler and one tap would run CharaTouch twice.
				state_machine_.main_state_machine_._CharaDetailModel.PatChara.OnTapSuccess += CharaTouch;


				state_machine_.main_state_machine_.isEnableCharaViewBG(true);
				if(state_machine_.main_state_machine_._CharaDetailModel != null) {
					state_machine_.main_state_machine_.TapControll(true);
					state_machine_.main_state_machine_.CaracterCameraRotate(Quaternion.Euler(0f, 0f, -90f));
					state_machine_.main_state_machine_._CharaDetailModel.SetPosition(new UnityEngine.Vector3(0.0f, 0.65f, 0.0f));
					state_machine_.main_state_machine_._CharaDetailModel.SetRotation(Quaternion.Euler(0f, 0f, 0f));
					state_machine_.main_state_machine_._CharaDetailModel.SetScale(new UnityEngine.Vector3(0.9f, 0.9f, 0.9f));
					state_machine_.main_state_machine_._CharaDetailModel.ResetSpring();
				}
				// Rebuilt on each entry from _ModelActionList, skipping the listed names so a tap
				// never picks them; the remaining order is kept.
				state_machine_._motionList = new List<string>();
				foreach(var map in state_machine_._ModelActionList) {
					if(map == "boss" || map == "walk" || map == "boss b" || map == "shy" || map == "wait_l" || map == "idle_nade_s" || map == "angry_s"){ continue;}
					state_machine_._motionList.Add(map);
				}
				state_machine_.main_state_machine_.LoadingObjEnable(false);

				state_machine_.SetState<LookUpState.LookUpDispState>();

				base.OnEnter();
			}

			public override void OnExit()
			{
				Debug.Log("CostumeChangeInitState OnExit");
				GameSystem.instance.fade_controller.FadeIn();
				state_machine_.showUI();
				base.OnExit();
				}

			/// <summary>
			/// With MoveParamData flagged both isLookUp and isEquipChange, the alert asks first:
			/// confirm goes to the home menu and cancel runs GotoCostumeChange. Otherwise the home
			/// menu loads directly, after resetting the back key and deleting the model.
			/// </summary>
			void onHome()
			{
				state_machine_.main_state_machine_.BackSE();
				if(state_machine_._moveParamData != null && state_machine_._moveParamData.isLookUp && state_machine_._moveParamData.isEquipChange) {
					state_machine_._AlertWindowCtrl.Show(() => {
										state_machine_.main_state_machine_.SelectSE();
					GameSystem.instance.android_backkey.Reset();
					state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null, null);
					} ,() => {
					state_machine_.main_state_machine_.BackSE();
					GotoCostumeChange();
					});
				} else {
					GameSystem.instance.android_backkey.Reset();
					state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null, null);
				}
			}

			/// <summary>
			/// Entered from another scene with isLookUp set, it clears the flag and hands the same
			/// MoveParamData to TeamEdit. Otherwise it tears the viewer down in place, releasing
			/// the tap handler, voice and the sheet Initialize loaded, returns the model to idle
			/// and shows CharaDetailState before hiding this state machine.
			/// </summary>
			void GotoCostumeChange()
			{
				if(state_machine_._moveParamData != null && state_machine_._moveParamData.isLookUp) {
					state_machine_.hideUI();
					state_machine_._moveParamData.isLookUp = false;
					state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
					GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, state_machine_._moveParamData);
				} else {
					state_machine_.hideUI();
					state_machine_.main_state_machine_._CharaDetailModel.PatChara.OnTapSuccess -= CharaTouch;
					state_machine_.main_state_machine_.TapControll(false);
					GameSystem.instance.cri_manager.StopVoice();
					GameSystem.instance.cri_manager.UnloadACB(state_machine_._voiceSheetName);
					state_machine_.main_state_machine_.isEnableCharaViewBG(false);
					state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle",null);
					state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("1000");
					state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("3002");
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CharaDetail.CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CharaDetail.CharaDetailState>().Show();
					state_machine_.Hide();
				}
			}

			/// <summary>
			/// Toggles is_eyelobk, sets the label to match and passes the new flag to LockEye;
			/// HeadKeep does the same with is_headlock and LockHead.
			/// </summary>
			void EyeKeep()
			{
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
				if(!state_machine_.is_eyelobk) {
					state_machine_.is_eyelobk = true;
					state_machine_.buttonList["EyeKeep"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam("目線の固定");
				} else {
					state_machine_.is_eyelobk = false;
					state_machine_.buttonList["EyeKeep"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam("目線の解除");
				}
				state_machine_.main_state_machine_._CharaDetailModel.LockEye(state_machine_.is_eyelobk);
			}


			void HeadKeep()
			{
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
				if(!state_machine_.is_headlock) {
					state_machine_.is_headlock = true;
					state_machine_.buttonList["FaceKeep"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam("顔の固定");
				} else {
					state_machine_.is_headlock = false;
					state_machine_.buttonList["FaceKeep"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam("顔の解除");
				}
				state_machine_.main_state_machine_._CharaDetailModel.LockHead(state_machine_.is_headlock);
			}

			void CharacterReset()
			{
				state_machine_.main_state_machine_.SelectSE();
				state_machine_.main_state_machine_.TapReset();
			}

			/// <summary>
			/// One random index val in [0, _motionList.Count) selects the motion, the face number
			/// and the optional voice cue together.
			/// </summary>
			void CharaTouch()
			{
				if(state_machine_._motionList == null){return;}
				int val = UnityEngine.Random.Range(0, state_machine_._motionList.Count);
				GameSystem.instance.cri_manager.StopVoice();
				// The cue is "<alphabetName>_<entry>" from the loaded voice sheet, with face
				// _faceMoionNo+3000 while speaking and +3002 when the voice ends.
				if(state_machine_._VoiceCommonCueName.Count > val && state_machine_._VoiceCommonCueName[val] != null && state_machine_._VoiceCommonCueName[val] != string.Empty) {
					state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation((state_machine_._faceMoionNo + 3000).ToString());
					GameSystem.instance.cri_manager.PlayVoice(state_machine_._voiceSheetName,
					                                          state_machine_.alphabetName + "_" + state_machine_._VoiceCommonCueName[val],
					                                          () => {state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation((state_machine_._faceMoionNo + 3002).ToString());});
				}


				// A new tap restarts the motion timer and clears any pending loop, so
				// MotionEndUpdate will not end the previous motion.
				state_machine_.is_motion = false;
				state_machine_.auto_motion_timer = 0f;
				// A name like "wave_s" splits into "wave" and "s", so _motionName becomes "wave"
				// and the motion loops until MotionEndUpdate; any other name plays once and the
				// callback returns to idle.
				var splite_map = state_machine_._motionList[val].Split('_');
				if (splite_map != null && splite_map.Length > 1 && splite_map[1] == "s")
				{
					state_machine_._motionName = splite_map[0];
					state_machine_.is_motion = true;
				}
				else
				{
					state_machine_.is_motion = false;
				}
				// Face numbers are offsets from the list value: a value of 20 plays "1021" here.
				state_machine_._faceMoionNo = state_machine_._FaceActionList[val];
				state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation((state_machine_._faceMoionNo + 1001).ToString());
				state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(
					state_machine_._motionList[val], 
					() => {
						// Looping motions skip this return to idle; MotionEndUpdate ends them
						// instead.
						if(!state_machine_.is_motion) {
					state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle",null);
					state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("1000");
						}
					});
				
				
			}	
		}

		/// <summary>
		/// Keyed by the source prefab's name, not the clone's, so Hide finds each entry from the
		/// same _LoadObjList item.
		/// </summary>
		private Dictionary<string, GameObject>	objList;
		/// <summary>
		/// Keyed by GameObject name; the states look up "EyeKeep", "FaceKeep" and "Reset", so
		/// _ButtonList must hold buttons with those names.
		/// </summary>
		private Dictionary<string, UIButton>	buttonList;

		List<string> _motionList;

		private int _faceMoionNo;

		private bool is_headlock;
		private bool is_eyelobk;
		private bool is_motion;

		private float auto_hide_timer_;
		private float auto_motion_timer;

		private string _motionName = string.Empty;
		private string _voiceSheetName;
		private string alphabetName;
		MoveParamData	_moveParamData;
		bool is_show = true;
		#endregion

		#region MonoBehaviour Functions
		public LookUpState() : base() {
		}
		#endregion

		#region public Functions
		public override void Show()
		{
			base.Show ();
		}
		/// <summary>
		/// Home and Back leave _MoveList first, because finding them still needs objList; then the
		/// button entries go and each clone is removed from objList and destroyed.
		/// </summary>
		public override void Hide()
		{
			_MoveList.Remove(objList["Home"].GetComponent<Common.MenuUIBase>());
			_MoveList.Remove(objList["Back"].GetComponent<Common.MenuUIBase>());
			foreach(var map in _ButtonList) {
				buttonList.Remove(map.gameObject.name);
			}
			foreach(var map in _LoadObjList) {
				GameObject obj = null;
				// TryGetValue leaves obj null for a missing key, so a second Hide destroys
				// nothing.
				objList.TryGetValue(map.name, out obj);
				objList.Remove(map.name);
				if(obj != null) {
					Destroy(obj);
				}
			}
			base.Hide ();
		}
		#endregion

		#region protected Functions
		/// <summary>
		/// 初期化時呼ばれる
		/// </summary>
		protected override void Initialize()
		{
			Debug.Log("LookUpState Start");

			// Each prefab is cloned under _LookUpRoot at zero position and unit scale, inactive,
			// and registered by prefab name.
			objList = new Dictionary<string, GameObject>();
			buttonList = new Dictionary<string, UIButton>();

			foreach(var map in _LoadObjList) {
				var obj = Instantiate(map);
				obj.transform.SetParent(_LookUpRoot);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.SetActive(false);
				objList[map.name] = obj;
				if(obj.GetComponent<Common.MenuUIBase>()) {
					_MoveList.Add(obj.GetComponent<Common.MenuUIBase>());
				}				
			}

			foreach(var map in _ButtonList) {
				buttonList[map.gameObject.name] = map;
			}


			// The voice sheet name comes from the master character, e.g. alphabetName "abc" loads
			// "abc_common_voice".
			int character_id = main_state_machine_.GetCharacterId();
			var master_chara = GameSystem.instance.master_data_service.masterCharacters[character_id];

			//キャラクター音声シートを読み込む
			alphabetName = master_chara.alphabetName;
			_voiceSheetName = alphabetName+"_common_voice";
			GameSystem.instance.cri_manager.LoadACB(_voiceSheetName);

			//（装備から帰ってきた時用）遷移パラメータが入っていれば保持する
			if(null!=GameSystem.instance.scene_manager.GetParameter<System.Object>())
			{
				var param=GameSystem.instance.scene_manager.GetParameter<System.Object>();
				if(param is MoveParamData)
				{
					_moveParamData = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();
				}
			}

			this.SetState<LookUpInitState>();
			base.Initialize();
		}
		/// <summary>
		/// OnEnable、状態初期化前に呼ばれる
		/// </summary>
		protected override void Start()
		{
			base.Start();
		}
		void showUI()
		{
			foreach(var map in _MoveList) {
				map.showUI();
			}
			is_show = true;
		}
		void hideUI()
		{
			foreach(var map in _MoveList) {
				map.hideUI();
			}
			is_show = false;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		protected override void Update()
		{
			base.Update();
		}
		/// <summary>
		/// While hidden, the first touch to begin shows the UI and restarts the timer. While shown,
		/// time builds only in frames with no touch; a held touch pauses it without reset, so with
		/// _AoutHideTime 3, two idle seconds, a touch, then one more idle second hides the UI.
		/// </summary>
		void AutoHideUIUpdate()
		{
			//UIを表示する処理
			if(!is_show) {
				if(Input.touchCount > 0) {
					if(Input.touches[0].phase == TouchPhase.Began) {
						showUI();
						auto_hide_timer_ = 0f;
					}
				}
			} else {
				//UI表示中に画面に触れなかった時に画面を非表示にする処理
				if(Input.touchCount <= 0) {
					auto_hide_timer_ += Time.deltaTime;
					if(auto_hide_timer_ >= _AoutHideTime) {
						hideUI();
						auto_hide_timer_ = 0f;
					}
				}
			}
		}

		/// <summary>
		/// After is_motion has been true for _AoutMotionEndTime seconds it clears the flag, so this
		/// fires once, and plays "&lt;_motionName&gt;_e" (e.g. "wave_e"), then idle with face
		/// "1000".
		/// </summary>
		void MotionEndUpdate()
		{
			if(is_motion) {
				auto_motion_timer += Time.deltaTime;
				if(auto_motion_timer >= _AoutMotionEndTime) {
					auto_motion_timer = 0f;
					is_motion = false;
					main_state_machine_._CharaDetailModel.PlayAnimation(_motionName + "_e",() => {
						main_state_machine_._CharaDetailModel.PlayAnimation("idle",null);
						main_state_machine_._CharaDetailModel.PlayFaceAnimation("1000");
					});
				}
			}
		}

		/// <summary>
		/// 解放処理
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		#endregion
	}
}
