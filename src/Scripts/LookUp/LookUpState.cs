/*
 * Runs the character look-around view as a substate machine of PartnerDetail. Initialize enters
 * LookUpInitState, which wires the back, eye and face buttons and the character tap handler. It
 * also sets both locks on, rolls the camera and places the model, then hands over at once to
 * LookUpDispState. Leaving the init state shows the UI panels. LookUpDispState keeps look-target
 * and touch on while it is active; on exit it hides the panels and restores the camera, tap
 * control and the common animator. The back button hides this state and shows the CostumeChange
 * state.
 */
using UnityEngine;

namespace LookUp{
	public class LookUpState : Common.SubStateMachineBase<LookUpState, PartnerDetail>
	{

		/*----ステートクラス-------------*/	
		[SerializeField]
		private GameObject _InfoWindow;
		
		[SerializeField]
		private GameObject _ButtonList;
	
		[SerializeField]
		private GameObject _EyeKeep;
		
		[SerializeField]
		private GameObject _FaceKeep;
		
		[SerializeField]
		private GameObject _BackButton;
		
		/// <summary>
		/// Both lock flags are set true when the init state is entered and flipped by the eye and
		/// face buttons; each new value is passed straight to the model.
		/// </summary>
		private bool is_headlock;
		private bool is_eyelobk;

		/// <summary>
		/// Set before the base Show/Hide runs, so it already holds the new visibility during those
		/// calls.
		/// </summary>
		public bool is_show { get; private set;}
		
		public override void Show(){
			is_show = true;
			base.Show();
		}
		
		public override void Hide(){
			is_show = false;
			base.Hide();
		}


		/*---------------------
		意味:初期化メソッド
		---------------------*/
		protected override void Initialize()
		{
			Debug.Log("LookUpState Start");
			SetState<LookUpInitState>();
			base.Initialize();
		}


		/*---------------------
		意味:開始メソッド
		---------------------*/
		protected override void Start() {
			base.Start();
		}


		/*---------------------
		意味:更新メソッド
		---------------------*/
		protected override void Update(){
			base.Update ();
		}


		/*---------------------
		意味:終了メソッド
		---------------------*/
		protected override void OnDestroy(){
			base.OnDestroy ();
		}
		

		/*---------------------
		意味:ウィンドウ表示メソッド
		---------------------*/
		void showUI(){
			// Called from LookUpInitState.OnExit, so the three panels appear when the init state
			// hands over to the display state.
			_InfoWindow.GetComponent<Common.MenuUIBase>().showUI (null);
			_ButtonList.GetComponent<Common.MenuUIBase>().showUI (null);
			_BackButton.GetComponent<Common.MenuUIBase> ().showUI (null);
		}

		
		/*---------------------
		意味:ウィンドウ非表示メソッド
		---------------------*/
		void hideUI(){
			_InfoWindow.GetComponent<Common.MenuUIBase>().hideUI (null);
			_ButtonList.GetComponent<Common.MenuUIBase>().hideUI (null);
			_BackButton.GetComponent<Common.MenuUIBase> ().hideUI (null);
		}
		


		/*---------------------
		意味:表示ステートクラス
		---------------------*/
		public class LookUpDispState : Common.SubStateBase<LookUpState, PartnerDetail>{
			public override void OnEnter()
			{
				Debug.Log("LookUpState OnEnter");
				// Look-target and touch are enabled on entry and switched off again in OnExit.
				state_machine_.main_state_machine_._CharaDetailModel.SetLookTarget(true);
				state_machine_.main_state_machine_._CharaDetailModel.SetTouch(true);
				base.OnEnter();
			}
			public override void OnExit(){
				Debug.Log("LookUpState OnExit");


				// The panels are hidden before the model check, so they hide even when no model is
				// present.
				state_machine_.hideUI();
				
				if(state_machine_.main_state_machine_._CharaDetailModel !=null){
					MasterCharacters _ch = GameSystem.instance.master_data_service.masterCharacters;

					// Rotation goes back to zero, undoing the -90 degree roll applied by the init
					// state.
					state_machine_.main_state_machine_.CaracterCameraRotate( Quaternion.Euler (new Vector3 ( 0f, 0f, 0f)));
					state_machine_.main_state_machine_.TapReset();
					state_machine_.main_state_machine_.TapControll(false);
					state_machine_.main_state_machine_._CharaDetailModel.SetLookTarget(false);
					state_machine_.main_state_machine_._CharaDetailModel.SetTouch(false);
					// The animator name is the current character's alphabetName from the character
					// master with "_common" appended.
					state_machine_.main_state_machine_._CharaDetailModel.ChangeAnimator( _ch[state_machine_.main_state_machine_.GetCharacterId()].alphabetName+"_common");
				}
				base.OnExit();
			}
		}


		/*---------------------
		意味:初期化ステートクラス
		---------------------*/
		public class LookUpInitState : Common.SubStateBase<LookUpState, PartnerDetail>{
			public override void OnEnter()
			{
				Debug.Log("LookUpState OnEnter");
				// EventDelegate.Set replaces the existing onClick list, so entering this state
				// again does not stack button handlers.
				EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick, GotoCostumeChange); 
				EventDelegate.Set (state_machine_._EyeKeep.GetComponent<UIButton> ().onClick, EyeKeep);
				EventDelegate.Set (state_machine_._FaceKeep.GetComponent<UIButton> ().onClick, HeadKeep);
				state_machine_.main_state_machine_._CharaDetailModel.PatChara.OnTapSuccess += CharaTouch;
				// Both locks start on; the first click on either button switches its lock off.
				state_machine_.is_headlock = true;
				state_machine_.is_eyelobk = true;

				state_machine_.main_state_machine_.isEnableCharaViewBG(true);
				
				if(state_machine_.main_state_machine_._CharaDetailModel !=null){
					state_machine_.main_state_machine_.TapControll(true);
					
					// The camera is rolled -90 degrees about z, and the model is raised to 0.65,
					// unrotated and scaled to 0.9.
					state_machine_.main_state_machine_.CaracterCameraRotate( Quaternion.Euler (new Vector3 ( 0f, 0f, -90f)));
					
					state_machine_.main_state_machine_._CharaDetailModel.SetPosition(new Vector3 ( 0f, 0.65f, 0f));
					state_machine_.main_state_machine_._CharaDetailModel.SetRotation(Quaternion.Euler (new Vector3 ( 0f, 0f, 0f)));
					state_machine_.main_state_machine_._CharaDetailModel.SetScale (new Vector3(0.9f,0.9f,0.9f));
				}




				// The init state only does setup and hands over to the display state within this
				// same OnEnter.
				state_machine_.SetState<LookUpDispState>();


				base.OnEnter();
			}
			
			public override void OnUpdate()
			{
				base.OnUpdate ();
			}
			
			
			public override void OnExit()
			{
				Debug.Log("CostumeChangeInitState OnExit");
				// Showing the UI here means the panels appear only once setup is complete and the
				// display state takes over.
				state_machine_.showUI();
				base.OnExit();
			}
			

			/// <summary>
			/// Hides this view's panels, plays the select sound and turns off the character
			/// background before switching to the costume-change state.
			/// </summary>
			void GotoCostumeChange(){
				state_machine_.hideUI();
				GameSystem.instance.cri_manager.PlaySE("common_se","select");
				state_machine_.main_state_machine_.isEnableCharaViewBG(false);
				
				// The costume state receives the main state machine before Show, so it has its
				// owner when it starts showing.
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumeChange.CostumeChangeState>().SetMainStateMachine(state_machine_.main_state_machine_);
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CostumeChange.CostumeChangeState>().Show();
				
				// Hide also clears is_show.
				state_machine_.Hide();
			}

			void EyeKeep(){
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
				// Each click flips the eye lock, rewrites the button label to match the new value,
				// and passes that value to LockEye.
				if (!state_machine_.is_eyelobk) {
					state_machine_.is_eyelobk =true;
					state_machine_._EyeKeep.transform.FindChild ("Label").GetComponent<UILabel>().text = "目線の固定";

				}else{
					state_machine_.is_eyelobk =false;
					state_machine_._EyeKeep.transform.FindChild ("Label").GetComponent<UILabel>().text = "目線の解除";
				}
				state_machine_.main_state_machine_._CharaDetailModel.LockEye(state_machine_.is_eyelobk);
			}

			
			void HeadKeep(){
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
				// Same toggle pattern as EyeKeep, applied to the head lock and the face button
				// label.
				if (!state_machine_.is_headlock) {
					state_machine_.is_headlock =true;
					state_machine_._FaceKeep.transform.FindChild("Label").GetComponent<UILabel>().text = "顔の固定";
				}else{
					state_machine_.is_headlock =false;
					state_machine_._FaceKeep.transform.FindChild("Label").GetComponent<UILabel>().text = "顔の解除";
				}
				state_machine_.main_state_machine_._CharaDetailModel.LockHead(state_machine_.is_headlock);
			}

			/// <summary>
			/// Random.Range with int bounds excludes the upper bound, so one of the four names is
			/// picked with index 0 to 3; the completion callback returns the model to idle.
			/// </summary>
			void CharaTouch(){
				string[] patName = new string[]{"action_01","action_02","greeting","boss"};
				int rnd = UnityEngine.Random.Range(0,patName.Length);
				state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(patName[rnd],()=>{
					state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle",null);
				});
			}
			
		}
		
	}
}
