/*
 * Loads a character model under a PatCharacter and forwards animation, look-target, transform,
 * weapon and touch calls to it. Initialize and ChengeModel run LoadCharaCtr, which instantiates
 * the CharacterCtrl prefab and requests body, hair, face and animator bundles. The bundle
 * callbacks fill fields and set flags; the coroutine polls until all four are set, then
 * CharaLoadBaseCtrl assembles the model. LoadExtraCtr instead builds a single doll with its own
 * animator through DollCreate. _is_load is true while loading and turns false right after the end
 * callback. Most other methods expect chara_ctr_ to be loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace TrainingSelect_Common
{
	public class CharaDetailModel : MonoBehaviour {
	
		[SerializeField]
		private PatCharacter _CenterPatChara;
		[SerializeField]
		private Transform LookBase;
		[SerializeField]
		private SetWeaponModel _WeaponModel;

		private CharaController chara_ctr_;

		private Animator animator_;

		private bool _isBody = false;
		private bool _isHair = false;
		private bool _isFace = false;
		private bool _isAnim = false;
		private AvatarEquipment _bodyEqu = null;
		private AvatarEquipment _hairEqu = null;
		private AvatarEquipment _faceEqu = null;
		private RuntimeAnimatorController _animEqu = null;
		/// <summary>
		/// True from Init until the loaded model is about to be activated; exposed through
		/// GetLoadFlag and SetLoadFlag.
		/// </summary>
		private bool _is_load = true;

		public CharaController CharaCtr
		{
			get{return chara_ctr_;}
		}

		public PatCharacter PatChara
		{
			get{return _CenterPatChara;}
		}

		public System.Action StrokeEvent{ get; set;}

		public void SetLoadFlag(bool flag)
		{
			_is_load = flag;
		}

		public bool GetLoadFlag()
		{
			return _is_load;
		}

		#region アニメーター関連
		
		public Animator GetAnimator
		{
			get
			{
				// The instantiated prefab carries Unity's "(Clone)" suffix and is only found once
				// parented here; before a load this is null and the next line throws. Returns the
				// first animator whose name contains "body", or null.
				Transform charaTrans = _CenterPatChara.transform.FindChild("CharacterCtrl(Clone)");
				List<Animator>animators = new List<Animator>(charaTrans.GetComponentsInChildren<Animator>());
				Animator anim = animators.Find((Animator obj) => 0 <= obj.name.IndexOf("body"));
				return anim;
			}
		}
		#endregion

		#region キャラモデル取得・削除関連
		public void Initialize(string filename, string body = "seifuku", string head = "julis_00", System.Action end_ev = null)
		{
			StartCoroutine(LoadCharaCtr(filename, body, head, ()=>{
				if(end_ev != null) end_ev();
			}));
		}

		/// <summary>
		/// Destroys the current model first; with defaults the body bundle here is
		/// "ch_julis_seifuku_00_body" versus "ch_seifuku_body" from Initialize.
		/// </summary>
		public void ChengeModel(string filename, string body = "julis_seifuku_00", string head = "julis_00", System.Action end_ev = null)
		{
			DeleteModel();
			StartCoroutine(LoadCharaCtr(filename, body, head, ()=>{
				if(end_ev != null) end_ev();
			}));
		}
		
		public void DeleteModel()
		{
			Transform charaTrans = _CenterPatChara.transform.FindChild("CharacterCtrl(Clone)");
			if( charaTrans != null ){
				Destroy( charaTrans.gameObject );
				chara_ctr_ = null;
			}

		}

		#endregion

		#region 武器モデル関連
		public void WeaponModelAssetList(System.Action env)
		{
			// Weapon coroutines run on this component, so they stop if this object is disabled or
			// destroyed.
			StartCoroutine( _WeaponModel.LoadLocator(env) );
		}

		public void WeaponModelLoad(int in_weaponId, System.Action env)
		{
			StartCoroutine( _WeaponModel.LoadModel(in_weaponId, env) );
		}


		public void WeaponModelDelete()
		{
			_WeaponModel.DeleteModel();
		}
		#endregion

		#region Animation関連
		public void PlayAnimation(string anim_name, System.Action env = null, float nomarize = float.NegativeInfinity)
		{
			chara_ctr_.PlayAnimation( anim_name, nomarize, env );
		}
		public void StopAnimation(string anim_name)
		{
			// Jumps layer 0 to the end of the state (normalized time 1) and freezes it at speed 0;
			// animator_ is only set by DollCreate, so this needs the LoadExtraCtr path.
			animator_.Play(anim_name, 0, 1);
			animator_.speed = 0;
		}
		public void PlayFaceAnimation(string anim_name)
		{
			if( null != chara_ctr_ ) chara_ctr_.FacePlay(anim_name);
		}
		#endregion
		
		#region アタッチメント関連
		public void ChangeBody(string body_name){
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(body_name, delegate(AssetBundle ab) {
				Debug.Log(body_name+" の読み込みが完了");
				// Takes the bundle's first listed asset, so each bundle must hold the wanted asset
				// first; chara_ctr_ must exist when the callback runs.
				chara_ctr_.ChangeBody(ab.LoadAsset<AvatarEquipment>( ab.GetAllAssetNames()[0] ));
			});
		}
		#endregion
		
		#region アニメーター関連
		
		public void ChangeAnimator(string filename){
			GameSystem.instance.assetbundle_loader.LoadAssetBundle("ch_"+ filename +"_animator", delegate(AssetBundle ab) {
				Debug.Log(filename+" の読み込みが完了");
				chara_ctr_.SetAnimatorController(ab.LoadAsset<RuntimeAnimatorController>( ab.GetAllAssetNames()[0] ));
			});
		}
		#endregion
		
		#region キャラ配置関連
		public void SetPosition( Vector3 vec )
		{
			if( chara_ctr_ != null )
			{
				chara_ctr_.transform.localPosition = vec;
			}
		}
		
		public void SetRotation( Quaternion vec )
		{
			if( chara_ctr_ != null )
			{
				chara_ctr_.transform.localRotation = vec;
			}
		}

		public void PlayRotate()
		{
			if(CharaCtr != null)
			{
				// Enables the tween before playing it; StopRotate disables it again, leaving the
				// model at its current angle.
				CharaCtr.GetComponent<TweenRotation>().enabled = true;
				CharaCtr.GetComponent<TweenRotation>().PlayForward();
				CharaCtr.ResetSpring();
			}
		}

		public void StopRotate()
		{
			if(CharaCtr != null)
			{
				CharaCtr.GetComponent<TweenRotation>().enabled = false;
				CharaCtr.ResetSpring();
			}
		}
		
		public void SetScale( Vector3 vec )
		{
			if( chara_ctr_ != null )
			{
				chara_ctr_.transform.localScale = vec;
			}
		}
		
		public void ResetSpring()
		{
			if( chara_ctr_ != null )
			{
				chara_ctr_.ResetSpring();
			}
		}
		
		#endregion
		
		#region 目線追従ターゲット設定関連
		
		public void SetLookTarget( bool flag )
		{
			// Both targets are set to LookBase whatever the flag; the flag only switches head and
			// eye tracking and the animation override.
			chara_ctr_.LookHeadTarget(flag, false);
			chara_ctr_.LookEyeTarget(flag, false);
			chara_ctr_.SetHeadLookOverrideAnim(flag);
			chara_ctr_.SetHeadTarget( LookBase );
			chara_ctr_.SetEyeTarget( LookBase );
		}
		
		public void LockHead(bool flag)
		{
			if( flag ){
				chara_ctr_.SetHeadTarget( LookBase );
			}
			else{
				chara_ctr_.SetHeadTarget( null );
			}
		}
		
		public void LockEye(bool flag)
		{
			if( flag ){
				chara_ctr_.SetEyeTarget( LookBase );
			}
			else{
				chara_ctr_.SetEyeTarget( null );
			}
		}
		#endregion

		#region タッチ関連
		//タッチの有効化
		public void SetTouch( bool flag )
		{
			_CenterPatChara.TouchEnable( flag );
		}
		#endregion

		#region キャラ読込関連
		private IEnumerator LoadCharaCtr (string filename, string body = "seifuku", string head = "julis_00", System.Action end_ev = null){
			// The prefab must exist at this Resources path; otherwise chara_ctr_ keeps its
			// previous value and assembly works on that.
			ResourceRequest chara_ctr_req = Resources.LoadAsync("prefabs/Character/CharacterCtrl", typeof(GameObject));
			while (!chara_ctr_req.isDone){
				yield return null;
			}
			// Init runs here so the flags and equipment fields start fresh before the four bundle
			// requests below.
			Init();
			if (chara_ctr_req.asset != null){
				GameObject obj = Instantiate (chara_ctr_req.asset) as GameObject;
				chara_ctr_ = obj.GetComponent<CharaController>();
			}


			// With filename "a", body "b" and head "c" the bundles are "ch_b_body", "ch_c_hair",
			// "ch_c_face" and "ch_a_common_animator".
			LoadBody("ch_"+ body +"_body");
			LoadHair("ch_"+ head +"_hair");
			LoadFace("ch_"+ head +"_face");
			LoadAnim("ch_"+ filename +"_common_animator");
			
			// Checks once per frame until all four callbacks have run; if one never runs, this
			// loop does not end.
			while (!_isBody || !_isHair || !_isFace || !_isAnim){
				yield return null;
			}
			CharaLoadBaseCtrl (end_ev);
		}

		/// <summary>
		/// Returns the iterator unstarted, so the caller must run it with StartCoroutine. It skips
		/// Init, loads "ch_" plus in_body as the body and in_anime unchanged as the animator.
		/// </summary>
		public IEnumerator LoadExtraCtr (string in_filename, string in_body, string in_anime, System.Action in_end_ev = null){
			ResourceRequest chara_ctr_req = Resources.LoadAsync("prefabs/Character/CharacterCtrl", typeof(GameObject));
			while (!chara_ctr_req.isDone){
				yield return null;
			}

			if (chara_ctr_req.asset != null){
				GameObject obj = Instantiate (chara_ctr_req.asset) as GameObject;
				chara_ctr_ = obj.GetComponent<CharaController>();
			}

			RuntimeAnimatorController anim_equ = null;
			GameObject l_doll = null;
			bool is_Bodyfinish = false;
			bool is_AnimFinish = false;
			//身体の読み込み
			string body_name = "ch_"+ in_body;
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(body_name, delegate(AssetBundle ab) {
				Debug.Log(body_name+" の読み込みが完了");
				l_doll = ab.LoadAsset<GameObject>( ab.GetAllAssetNames()[0] );
				is_Bodyfinish = true;
			});

			//アニメーションの読み込み
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(in_anime, delegate(AssetBundle ab) {
				Debug.Log(in_anime+" の読み込みが完了");
				anim_equ = ab.LoadAsset<RuntimeAnimatorController>( ab.GetAllAssetNames()[0] );
				is_AnimFinish = true;
			});

			while ( !is_Bodyfinish || !is_AnimFinish ) {
				yield return null;
			}
			// Kept inactive while the doll is attached and placed, then activated after in_end_ev.
			chara_ctr_.gameObject.SetActive(false);

			DollCreate( l_doll, anim_equ );
			
			chara_ctr_.transform.SetParent( _CenterPatChara.transform );
			// Unlike CharaLoadBaseCtrl, which places the model at the origin, this path offsets it
			// and does not call SetTarget on the PatCharacter.
			chara_ctr_.transform.localPosition = new Vector3(-0.3f, 0.48f,0.0f);
			chara_ctr_.transform.localRotation = Quaternion.Euler( 0, 180, 0 );

			//一番最後に起動
			if (in_end_ev != null) in_end_ev ();
			_is_load = false;
			chara_ctr_.gameObject.SetActive(true);
		}

		public void DollCreate( GameObject in_asset, RuntimeAnimatorController in_animator_controller ){
			if( in_asset != null ){
				GameObject doll_base = Instantiate<GameObject>(in_asset);
				// Overwrites the name Instantiate gave, dropping the "(Clone)" suffix.
				doll_base.name = in_asset.name;

				Utility.FindSetShader( doll_base.transform );
				
				animator_ = doll_base.GetComponent<Animator>();
				if( animator_ != null )
				{
					animator_.runtimeAnimatorController = in_animator_controller;
					animator_.applyRootMotion = false;
					// Root motion is off so only chara_ctr_'s transform positions the doll;
					// CullCompletely stops animation while it is off screen.
					animator_.cullingMode = AnimatorCullingMode.CullCompletely;
					
					//コンポーネントを有効に
					animator_.enabled = true;
				}
				doll_base.transform.SetParent( chara_ctr_.transform, false );
				chara_ctr_.GetComponent<MotionController>().SetAnimator( animator_ );
			}
		}

		private IEnumerator ChangeCharaModel (string filename, string body = "seifuku", string head = "julis_00", System.Action end_ev = null){
			chara_ctr_.gameObject.SetActive(false);
			Init();

			LoadBody("ch_"+ body +"_body");
			LoadHair("ch_"+ head +"_hair");
			LoadFace("ch_"+ head +"_face");
			LoadAnim("ch_"+ filename +"_common_animator");
			
			while (!_isBody || !_isHair || !_isFace || !_isAnim){
				yield return null;
			}
			CharaLoadBaseCtrl (end_ev);
		}

		#region イベント通知 
		private void OnStrokeEvent()
		{
			if( StrokeEvent != null ) StrokeEvent();
		}
		#endregion
		
		private void CharaLoadBaseCtrl(System.Action end_ev = null) {
			// Stays inactive through assembly and the end callback, so end_ev runs while
			// GetLoadFlag is still true.
			chara_ctr_.gameObject.SetActive(false);

			chara_ctr_.transform.SetParent( _CenterPatChara.transform );
			chara_ctr_.transform.localPosition = Vector3.zero;
			chara_ctr_.transform.localRotation = Quaternion.Euler( 0, 180, 0 );

			chara_ctr_.SetDefaultHairData(_hairEqu);
			chara_ctr_.CreateModel(_bodyEqu, _hairEqu, _faceEqu);
			chara_ctr_.SetAnimatorController(_animEqu);

			// Hands the controller to the PatCharacter only after the model and animator are set.
			_CenterPatChara.SetTarget( chara_ctr_ );

			//一番最後に起動
			if (end_ev != null) end_ev ();
			_is_load = false;
			chara_ctr_.gameObject.SetActive(true);
		}

		/// <summary>
		/// Clearing the flags makes the wait loop wait for the new requests instead of passing on
		/// an earlier load's results.
		/// </summary>
		private void Init(){
			//初期化
			_isBody = false;
			_isHair = false;
			_isFace = false;
			_isAnim = false;
			_is_load = true;
			_bodyEqu = null;
			_hairEqu = null;
			_faceEqu = null;
			_animEqu = null;
		}
		
		private void LoadBody(string in_bodyName){
			GameSystem.instance.assetbundle_loader.LoadAssetBundle (in_bodyName, delegate (AssetBundle ab) {
				Debug.Log (in_bodyName + " の読み込みが完了");
				// The asset is stored before the flag is raised, so the wait loop only continues
				// after this field is written.
				_bodyEqu = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				_isBody = true;
			});
		}
		
		private void LoadHair(string in_hairName){
			GameSystem.instance.assetbundle_loader.LoadAssetBundle (in_hairName, delegate (AssetBundle ab) {
				Debug.Log (in_hairName + " の読み込みが完了");
				_hairEqu = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				_isHair = true;
			});
		}
		
		private void LoadFace(string in_faceName){
			GameSystem.instance.assetbundle_loader.LoadAssetBundle (in_faceName, delegate (AssetBundle ab) {
				Debug.Log (in_faceName + " の読み込みが完了");
				_faceEqu = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				_isFace = true;
			});
		}
		
		private void LoadAnim(string in_animName){
			GameSystem.instance.assetbundle_loader.LoadAssetBundle (in_animName, delegate (AssetBundle ab) {
				Debug.Log (in_animName + " の読み込みが完了");
				_animEqu = ab.LoadAsset<RuntimeAnimatorController>(ab.GetAllAssetNames()[0]);
				_isAnim = true;
			});
		}
		#endregion
	}

}
