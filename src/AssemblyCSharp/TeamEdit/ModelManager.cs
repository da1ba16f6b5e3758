/*
 * Loads character and doll models from asset bundles and places them in the scene with a
 * per-character position, rotation and camera target. initialize must run first, because it caches
 * the base prefab that _createModel and _createDoll clone. createCharacter and createModel start
 * coroutines that request several bundles, and the bundle callbacks fill shared fields. Those
 * coroutines poll the fields each frame until they are set, then build the model and invoke the
 * caller's callback. changeBody, changeWeapon and changeDoll reload one part, wait on the shared
 * is_load_finish_ flag, swap the part on the existing model and fire the stored callback once.
 * close destroys the models and clears the loaded parts.
 */
using System.Collections;
using System.Collections.Generic;


namespace TeamEdit
{
	public class ModelManager : UnityEngine.MonoBehaviour
	{
		//-----------------------------------------
		// Type定義:
		//-----------------------------------------
		public delegate void Callback();

		//-----------------------------------------
		// inspector field:
		//-----------------------------------------
		[UnityEngine.SerializeField]
		private UnityEngine.Transform			trans_ = null;
		[UnityEngine.SerializeField]
		private UnityEngine.Transform			tutorial_trans_ = null;
		[UnityEngine.SerializeField]
		private UnityEngine.Transform			doll_trans_ = null;

		[UnityEngine.SerializeField]
		private UnityEngine.Camera				camera_ = null;
		[UnityEngine.SerializeField]
		private LeanTweenMoveLocal				camera_tween_ = null;
		
		//-----------------------------------------
		// 変数:
		//-----------------------------------------
		private UnityEngine.GameObject				chara_base_ = null;
		/// <summary>
		/// Live character instance. Its CharaController and ModelController are cached at creation
		/// and used by the change methods.
		/// </summary>
		private UnityEngine.GameObject				chara_model_ = null;
		private UnityEngine.GameObject				doll_model_ = null;
		private AvatarEquipment						avater_face_ = null;
		private AvatarEquipment						avater_hair_ = null;
		private AvatarEquipment						avater_body_ = null;
		private AvatarEquipment						avater_weapon_ = null;
		private UnityEngine.RuntimeAnimatorController	animator_ = null;
		private UnityEngine.RuntimeAnimatorController	doll_animator_ = null;
		private CharaController						chara_controller_ = null;
		private ModelController						model_controller_ = null;
		/// <summary>
		/// A single slot shared by changeBody, changeWeapon and changeDoll, so a new change call
		/// replaces a callback still pending from an earlier one.
		/// </summary>
		private System.Action						change_complete_ = null;
		/// <summary>
		/// Reset to false when a load starts and set to true by every asset loader, so the change
		/// coroutines continue after whichever load completes first.
		/// </summary>
		private	bool								is_load_finish_ = false;
		private bool								is_tutorial_create_ = false;

		/// <summary>
		/// Camera tween targets that _createModel picks from substrings of the character name; the
		/// default applies when no listed name matches.
		/// </summary>
		private UnityEngine.Vector3					move_to_default_val_ = new UnityEngine.Vector3(0f, 0.2f, 1f);
		private UnityEngine.Vector3					move_to_rmc_val_ = new UnityEngine.Vector3(0f, 0f, 1f);
		private UnityEngine.Vector3					move_to_sylvia_val_ = new UnityEngine.Vector3(0f, -0.1f, 1f);
		private UnityEngine.Vector3					move_to_camilla_val_ = new UnityEngine.Vector3(-1.2f, 0.2f, 1f);

		/// <summary>
		/// Doll instance made from the last doll bundle; loading a new doll bundle destroys the
		/// previous instance before replacing it.
		/// </summary>
		private UnityEngine.GameObject				doll_obj_ = null;
	
		/// <summary>
		/// Bundle names are built from these pieces, for example "ch_" plus the base name plus
		/// "_face".
		/// </summary>
		private string							asset_chara_ = "ch_";
		private string							asset_name_face_ = "_face";
		private string							asset_name_hair_ = "_hair";
		private string							asset_name_body_ = "_body";
		private string							asset_common_animator_ = "_common_animator";
		private string							asset_doll_animator_ = "_doll_animator";

		//-----------------------------------------
		// アクセス関数:
		//-----------------------------------------
		public CharaController chara_controller { get { return this.chara_controller_; } }

		//-----------------------------------------
		// public function:
		//-----------------------------------------
		public void initialize()	{
			_loadCharaModelBase();
		}

		/// <summary>
		/// Nulling the parts and animators matters because _load and _loadDollModel wait until
		/// their fields are non-null. Parts left over from an earlier model would let them proceed
		/// before the new bundles arrive.
		/// </summary>
		public void close() {
			UnityEngine.Object.Destroy(chara_model_);
			if (doll_model_ != null)
			{
				UnityEngine.Object.Destroy(doll_model_);
			}
			avater_body_ = null;
			avater_face_ = null;
			avater_weapon_ = null;
			avater_hair_ = null;
			animator_ = null;
			doll_animator_ = null;
			chara_model_ = null;
		}

		public void zoomInCamera() {
			camera_tween_.play(null);
		}

		public void zoomOutCamera() {
			camera_tween_.reversePlay(null);
		}

		/// <summary>
		/// キャラクターモデル作成
		/// </summary>
		/// <param name="in_base_name">キャラクターのベース名</param>
		/// <param name="in_body_name">パートの名前</param>
		/// <param name="in_weapon_name">武器の名前</param>
		/// <param name="in_complete">完了コールバック</param>
		public void createCharacter(string in_base_name, string in_body_name, string in_weapon_name,bool in_tutorial, Callback in_complete)
		{
			// Read by _createModel to parent the model under the tutorial transform, and cleared
			// there after one use.
			is_tutorial_create_ = in_tutorial;
			// The camera stays off while parts load; _load turns it back on after the model is
			// built.
			_setCameraEnable(false);
			StartCoroutine(_load(in_base_name, in_body_name, in_weapon_name, in_complete));
		}

		public void createModel(string in_name,string in_weapon_name, Callback in_complete) {
			_setCameraEnable(false);
			StartCoroutine(_loadDollModel(in_name,in_weapon_name, in_complete));
		}

		/// <summary>
		/// ボディパーツの変更
		/// </summary>
		/// <param name="in_name">名称</param>
		/// <param name="in_complete"></param>
		public void changeBody(string in_name, System.Action in_complete) {
			// The body bundle name becomes "ch_" + in_name + "_body", and _changeBody runs once
			// the load flag is set.
			change_complete_ = in_complete;
			StartCoroutine(_loadBody( in_name, _changeBody ));
		}

		/// <summary>
		/// 武器の変更
		/// </summary>
		/// <param name="in_name">名称</param>
		public void changeWeapon(string in_name, System.Action in_complete) {
			change_complete_ = in_complete;
			StartCoroutine(_loadWeapon(in_name, _changeWeapon));
		}

		public void changeDoll(string in_name,System.Action in_complete) {
			change_complete_ = in_complete;
			StartCoroutine(_loadDoll(in_name,_changeDoll));
		}

		//-----------------------------------------
		// private function:
		//-----------------------------------------
		/// <summary>
		/// キャラクターモデルのベース読込（ResourcesフォルダからのLoad）
		/// </summary>
		private void _loadCharaModelBase() {
			// Loaded from Resources only once and then kept, so later creations reuse the same
			// prefab.
			if(chara_base_ == null)	{
				chara_base_ = UnityEngine.Resources.Load("prefabs/Character/CharacterCtrl" , typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
			}
		}
		
		/// <summary>
		/// キャラクター生成
		/// </summary>
		/// <param name="in_name">キャラクターのベース名</param>
		/// <param name="in_body_name">パートの名前</param>
		/// <param name="in_weapon_name">武器の名前</param>
		/// <param name="in_complete">完了コールバック</param>
		private IEnumerator _load(string in_name, string in_body_name, string in_weapon_name, Callback in_complete ) {
		
			// Example: in_name "abc_00" requests "ch_abc_00_face" and "ch_abc_00_hair". The body
			// comes from "ch_" + in_body_name + "_body", and the weapon bundle is requested by its
			// name unchanged.
			string		l_asset_name = asset_chara_ + in_name;

			is_load_finish_ = false;
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_asset_name + asset_name_face_, _loadFaceAsset);
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_asset_name + asset_name_hair_, _loadHairAsset);
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(asset_chara_ + in_body_name + asset_name_body_, _loadBodyAsset);
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(in_weapon_name, _loadWeaponAsset);

			// Every "_00" is removed before the animator request, so "ch_abc_00" asks for
			// "ch_abc_common_animator".
			l_asset_name = l_asset_name.Replace("_00", string.Empty);
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_asset_name + asset_common_animator_, _loadCommonAnimatorAsset);

			yield return null;

			// Waits for all five parts. A bundle that comes back null only logs an error and
			// leaves its field null, so this loop keeps waiting.
			while (avater_face_ == null || avater_hair_ == null || avater_body_ == null || avater_weapon_ == null || animator_ == null)
			{
				yield return null;
			}

			yield return null;
			_createModel(in_name);
			// A short delay after building the model, before the camera is re-enabled and the
			// caller is notified.
			yield return new UnityEngine.WaitForSeconds(0.15f);
			_setCameraEnable(true);

			in_complete();
		}

		private IEnumerator _loadDollModel(string in_name, string in_weapon_name, Callback in_complete) {
			string l_asset_name = asset_chara_ + in_name;

			is_load_finish_ = false;

			// Doll bundles are named "ch_camilla_doll_" plus the given name. The callback is the
			// AssetBundle overload of _loadDoll, which instances the doll.
			in_weapon_name = asset_chara_ + "camilla_doll_" + in_weapon_name;
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(in_weapon_name, _loadDoll);

			l_asset_name = l_asset_name.Replace("_00", string.Empty);
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_asset_name + asset_doll_animator_, _loadDollAnimatorAsset);
			
			 // Resumes only when both the doll animator and the doll instance are set.
			 while (doll_animator_ == null || doll_obj_ == null )
			{
				yield return null;
			}

			yield return null;
			_createDoll();
			yield return new UnityEngine.WaitForSeconds(0.15f);

			in_complete();
		}

		/// <summary>
		/// 武器パーツの変更ロード処理
		/// </summary>
		/// <param name="in_name">バンドル名</param>
		/// <param name="in_complete">完了コールバック</param>
		/// <returns></returns>
		private IEnumerator _loadWeapon(string in_name, System.Action in_complete) {
			// The flag is reset before the request so the wait below cannot pass on a flag left
			// true by an earlier load.
			is_load_finish_ = false;
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(in_name, _loadWeaponAsset);
			
			yield return null;

			while (!is_load_finish_)
			{
				yield return null;
			}

			in_complete();
		}

		/// <summary>
		/// ボディパーツの変更ロード処理
		/// </summary>
		/// <param name="in_name">バンドル名</param>
		/// <param name="in_complete">完了コールバック</param>
		/// <returns></returns>
		private IEnumerator _loadBody(string in_name, System.Action in_complete) {
			string l_asset_name = asset_chara_ + in_name;

			is_load_finish_ = false;
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_asset_name + asset_name_body_, _loadBodyAsset);
			
			yield return null;

			while (!is_load_finish_)
			{
				yield return null;
			}

			in_complete();
		}

		private IEnumerator _loadDoll(string in_name,System.Action in_complete) {
			string l_asset_name = asset_chara_ + "camilla_doll_" + in_name;

			is_load_finish_ = false;
			// Uses the same naming as _loadDollModel. The new instance replaces doll_obj_, and
			// _changeDoll then rebuilds the holder around it.
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_asset_name, _loadDoll);

			yield return null;

			while (!is_load_finish_)
			{
				yield return null;
			}

			in_complete();
		}

		/// <summary>
		/// Assetのロード成功時にコールされる（Face）
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		private void _loadFaceAsset(UnityEngine.AssetBundle in_asset) {
			// A null bundle is only logged, and the part field keeps its previous value.
			if(in_asset != null) {
				avater_face_ = _loadAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadFaceAsset in in_asset is null ");
			}
			

		}

		/// <summary>
		/// Assetのロード成功時にコールされる（Hair）
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		private void _loadHairAsset(UnityEngine.AssetBundle in_asset) {
			if (in_asset != null) {
				avater_hair_ = _loadAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadHairAsset in in_asset is null ");
			}

		}

		/// <summary>
		/// Assetのロード成功時にコールされる（Body）
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		private void _loadBodyAsset(UnityEngine.AssetBundle in_asset) {
			if(in_asset != null) {
				avater_body_ = _loadAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadBodyAsset in in_asset is null ");
			}
		}

		/// <summary>
		/// Assetのロード成功時にコールされる（Weapon）
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		private void _loadWeaponAsset(UnityEngine.AssetBundle in_asset) {
			if (in_asset != null) {
				avater_weapon_ = _loadAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadWeaponAsset in in_asset is null ");
			}
		}

		/// <summary>
		/// Assetのロード成功時にコールされる（CommonAnimator）
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		private void _loadCommonAnimatorAsset(UnityEngine.AssetBundle in_asset) {
			if(in_asset != null) {
				animator_ = _loadAnimatorAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadCommonAnimatorAsset in in_asset is null ");
			}

		}

		private void _loadDoll(UnityEngine.AssetBundle in_asset) {
			if(in_asset != null) {
				 _loadDollAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadDoll in in_asset is null ");
			}
		}

		private void _loadDollAnimatorAsset(UnityEngine.AssetBundle in_asset) {
			if (in_asset != null) {
				doll_animator_ = _loadAnimatorAsset(in_asset);
			} else {
				UnityEngine.Debug.LogError(" _loadCommonAnimatorAsset in in_asset is null ");
			}
		}

		/// <summary>
		/// アセットのロード
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		/// <returns>AvatarEquipment</returns>
		private AvatarEquipment _loadAsset(UnityEngine.AssetBundle in_asset) {
			if (in_asset == null) {
				return null;
			}

			AvatarEquipment	l_avater = null;

			// Takes the first asset name the bundle reports, so the part must be the asset at
			// index 0; an empty bundle makes this index throw.
			var l_all_name = in_asset.GetAllAssetNames();
			l_avater = in_asset.LoadAsset<AvatarEquipment>( l_all_name[0] );
			
			// Setting the flag here is what releases the waiting change coroutines.
			is_load_finish_ = true;
			
			return l_avater;
		}

		private void _loadDollAsset(UnityEngine.AssetBundle in_asset) {
			if (in_asset == null) {
				return;
			}

			if (doll_obj_ != null) {
				UnityEngine.Object.Destroy(doll_obj_);
				doll_obj_ = null;
			}

			var l_all_name = in_asset.GetAllAssetNames();
			// Instanced immediately so the doll exists before _createDoll parents it, then passed
			// to Utility.FindSetShader with its transform.
			doll_obj_ = UnityEngine.Object.Instantiate(in_asset.LoadAsset<UnityEngine.GameObject>( l_all_name[0]));
			Utility.FindSetShader(doll_obj_.transform);

			is_load_finish_ = true;
		}

		/// <summary>
		/// アニメーション情報のロード
		/// </summary>
		/// <param name="in_asset">AssetBundle</param>
		/// <returns>AnimatorController</returns>
		private UnityEngine.RuntimeAnimatorController _loadAnimatorAsset(UnityEngine.AssetBundle in_asset) {
			if (in_asset == null) {
				return null;
			}

			UnityEngine.RuntimeAnimatorController l_animator = null;

			var l_all_name = in_asset.GetAllAssetNames();
			l_animator = in_asset.LoadAsset<UnityEngine.RuntimeAnimatorController>(l_all_name[0]);
			
			is_load_finish_ = true;
			
			return l_animator;
		}

		/// <summary>
		/// モデルを作成
		/// </summary>
		/// <param name="in_name">キャラクターのベース名</param>
		private void _createModel(string in_name) {
			// Each call clones a new instance from the cached base. The previous chara_model_ is
			// replaced in the field and is destroyed only by close.
			chara_model_ = UnityEngine.Object.Instantiate(chara_base_);
			chara_controller_ = chara_model_.GetComponent<CharaController>();
			model_controller_ = chara_model_.GetComponent<ModelController>();
			
			// Parent choice in priority order: the tutorial flag first, then names containing
			// "camilla" go under doll_trans_, and anything else goes under trans_.
			if (is_tutorial_create_) {
				chara_model_.transform.SetParent(this.tutorial_trans_);
				is_tutorial_create_ = false;
			} else if (in_name.IndexOf("camilla") >= 0) {
				chara_model_.transform.SetParent(doll_trans_);
			}else {
				chara_model_.transform.SetParent(this.trans_);
			}
			
			

			// Offsets, rotation and camera target apply only for a non-empty name. The checks are
			// case-sensitive substring tests, which is why both "RMC" and "rmc" are tested. The
			// first match wins, so "ch_rmc_x" sits at (0, -0.7, 0).
			if (!string.IsNullOrEmpty(in_name)) {
				chara_model_.transform.localPosition = UnityEngine.Vector3.zero;
				if (in_name.IndexOf("RMC") >= 0 || in_name.IndexOf("rmc") >= 0) {
					chara_model_.transform.localPosition = new UnityEngine.Vector3(0f, -0.7f);
				} else if (in_name.IndexOf("ernesta") >= 0) {
					chara_model_.transform.localPosition = new UnityEngine.Vector3(0f, -0.4f);
				} else if (in_name.IndexOf("xinglou") >= 0) {
					chara_model_.transform.localPosition = new UnityEngine.Vector3(0f, 0.2f);
				} else if (in_name.IndexOf( "sylvia" ) >= 0) {
					chara_model_.transform.localPosition = new UnityEngine.Vector3( 0f, -0.2f );
				} else if (in_name.IndexOf("violet") >= 0) {
					chara_model_.transform.localPosition = new UnityEngine.Vector3( 0f, 0.05f );
				}

				// Default yaw is 180 degrees. Names containing "laetitia" or "shenhua" use -145,
				// and "camilla" uses -165.
				chara_model_.transform.localRotation = UnityEngine.Quaternion.Euler(0f, 180f, 0f);
				if (in_name.IndexOf("laetitia") >= 0 || in_name.IndexOf("shenhua") >= 0) {
					chara_model_.transform.localRotation = UnityEngine.Quaternion.Euler(0f, -145f, 0f);
				} else if (in_name.IndexOf("camilla") >= 0) {
					chara_model_.transform.localRotation = UnityEngine.Quaternion.Euler(0f, -165f, 0f);
				}

				// Sets where the zoom-in tween moves the camera. "sylvia" is checked before "rmc"
				// and "camilla", so a name containing several of these gets the first.
				camera_tween_.to = move_to_default_val_;
				if (in_name.IndexOf("sylvia") >= 0) {
					camera_tween_.to = move_to_sylvia_val_;
				} else if (in_name.IndexOf("RMC") >= 0 || in_name.IndexOf("rmc") >= 0) {
					camera_tween_.to = move_to_rmc_val_;
				} else if (in_name.IndexOf("camilla") >= 0) {
					camera_tween_.to = move_to_camilla_val_;
				}
			}

			//---------------------------------------------------------------
			// setup data
			//---------------------------------------------------------------
			chara_controller_.SetDefaultHairData(avater_hair_);
			// The character is built from body, hair and face, then given the animator and started
			// on "battle_idle". The weapon is attached through ModelController and made visible.
			chara_controller_.CreateModel(avater_body_, avater_hair_, avater_face_);
			chara_controller_.SetAnimatorController(animator_);
			chara_controller_.PlayAnimation("battle_idle");
			
			model_controller_.SetParts(avater_weapon_);
			chara_controller_.ShowWeapon(true);

		}

		private void _createDoll() {
			if (doll_model_ != null)
			{
				UnityEngine.Object.Destroy(doll_model_);
				doll_model_ = null;
			}

			// Rebuilds the holder from scratch each time and puts the current doll_obj_ under it,
			// parented to trans_ at local zero.
			doll_model_ = UnityEngine.Object.Instantiate(chara_base_);
			doll_model_.transform.SetParent(trans_);
			doll_obj_.transform.SetParent(doll_model_.transform);
			doll_obj_.transform.localRotation = UnityEngine.Quaternion.Euler(0f, 180f, 0f);

			var l_animator = doll_obj_.GetComponent<UnityEngine.Animator>();

			if (l_animator != null) {
				l_animator.runtimeAnimatorController = doll_animator_;
				// Root motion is off so the idle animation cannot move the doll from its set
				// position. CullUpdateTransforms stops transform updates while the doll is
				// offscreen.
				l_animator.applyRootMotion = false;
				l_animator.cullingMode = UnityEngine.AnimatorCullingMode.CullUpdateTransforms;
				l_animator.enabled = true;
				l_animator.Play("idle");
			}

			doll_model_.transform.localPosition = UnityEngine.Vector3.zero;
		}

		/// <summary>
		/// ボディパーツを変更する
		/// </summary>
		private void _changeBody() {

			// The model is hidden while the body is swapped and shown again afterwards, then idle
			// restarts on "battle_idle".
			chara_model_.SetActive(false);
			model_controller_.ChangeBody(avater_body_);
			chara_model_.SetActive(true);
			chara_controller_.PlayAnimation("battle_idle");

			//!< コールバック処理
			if (change_complete_ != null)
			{
				// Cleared after the call so the callback fires only once.
				change_complete_();
				change_complete_ = null;
			}
		}

		/// <summary>
		/// 武器を変更する
		/// </summary>
		private void _changeWeapon()  {
			chara_model_.SetActive(false);
			model_controller_.SetParts(avater_weapon_);
			chara_model_.SetActive(true);
			chara_controller_.PlayAnimation("battle_idle");

			//!< コールバック処理
			if (change_complete_ != null)
			{
				change_complete_();
				change_complete_ = null;
			}
		}

		private void _changeDoll() {
			// Needs a doll from createModel first. _createDoll destroys this holder and makes a
			// new one, and the new holder is the one activated below.
			doll_model_.SetActive(false);

			_createDoll();

			doll_model_.SetActive(true);

			//!< コールバック処理
			if (change_complete_ != null) {
				change_complete_();
				change_complete_ = null;
			}
		}

		//-----------------------------------------
		/// <summary>
		/// カメラのアクティブ処理
		/// </summary>
		private void _setActiveCamera() {
			_setCameraEnable(true);
		}
		/// <summary>
		/// Switches only the camera component; its GameObject stays active.
		/// </summary>
		private void _setCameraEnable(bool in_enable) {
			camera_.enabled = in_enable;
		}
	}
}
