/*
 * Builds and drives a 3D character model under a touchable center character. Initialize loads a
 * controller prefab from Resources, then loads body, hair, face and animator asset bundles one at
 * a time, builds the model and shows it. ChengeModel repeats the bundle steps on the existing
 * controller. The other methods forward animation, equipment, transform and look-target calls to
 * that controller, so they need a finished load first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CharaDetail
{
	/// <summary>
	/// キャラ外見データ駆動
	/// </summary>
	public class CharaDetailModel : MonoBehaviour
	{
		[SerializeField]
		private PatCharacter _CenterPatChara;

		[SerializeField]
		private Transform LookBase;

		/// <summary>
		/// Null until LoadCharaCtr instantiates the prefab, and set back to null by DeleteModel.
		/// </summary>
		private CharaController chara_ctr_;
		public CharaController CharaCtr { get { return chara_ctr_; } }
		public PatCharacter PatChara { get { return _CenterPatChara; } }

		/// <summary>
		/// Set true by ChangeCharaModel and SetLoadFlag, and cleared when either load coroutine
		/// ends.
		/// </summary>
		private bool is_load;

		// 撫ででイベント
		public Action StrokeEvent { get; set; }


		public void SetLoadFlag(bool flag)
		{
			is_load = flag;
		}

		public bool GetLoadFlag()
		{
			return is_load;
		}

		public Animator GetAnimator {
			get
			{
				// Looks for the default name Unity gives the Instantiate clone of the
				// CharacterCtrl prefab made in LoadCharaCtr.
				Transform root_tran = _CenterPatChara.transform.FindChild("CharacterCtrl(Clone)");
				List<Animator> list = new List<Animator>(root_tran.GetComponentsInChildren<Animator>());
				// Returns the first Animator whose object name contains body anywhere, or null if
				// none matches.
				Animator body_animator = list.Find( c => 0 <= c.name.IndexOf("body"));
				return body_animator;
			}
		}

		/// <summary>
		/// Starts the coroutine and returns at once; end_ev runs when the model is ready. With the
		/// defaults the body bundle requested is ch_seifuku_body, while ChengeModel's default
		/// requests ch_julis_seifuku_00_body.
		/// </summary>
		public void Initialize(string filename, string body = "seifuku", string head = "julis_00", Action end_ev = null)
		{
			StartCoroutine(LoadCharaCtr(filename, body, head, () =>
			{
				if (null != end_ev) end_ev();
			}));
		}
		public void ChengeModel(string filename, string body = "julis_seifuku_00", string head = "julis_00", Action end_ev = null)
		{
			StartCoroutine(ChangeCharaModel(filename, body, head, () =>
			{
				if (null != end_ev) end_ev();
			}));
		}
		public void DeleteModel()
		{
			// If no clone exists, nothing happens and chara_ctr_ keeps its value.
			Transform root_tran = _CenterPatChara.transform.FindChild("CharacterCtrl(Clone)");
			if (null != root_tran)
			{
				Destroy(root_tran.gameObject);
				chara_ctr_ = null;
			}
		}

		public void PlayAnimation(string anim_name , Action env = null )
		{ chara_ctr_.PlayAnimation(anim_name, Mathf.NegativeInfinity, env); }
		public void PlayFaceAnimation(string anim_name)
		{ chara_ctr_.ChangeFace(anim_name); }
		public void ChangeBody(string body_name)
		{
			// The first asset in the bundle is taken as the body equipment. The swap happens when
			// the bundle callback fires, not before this method returns.
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(body_name, (ab) =>
			{
				Debug.Log(body_name + " の読み込みが完了");
				chara_ctr_.ChangeBody(ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]));
			});
		}
		public void ChangeAnimator(string filename)
		{
			// For filename julis this requests ch_julis_animator, not the ch_julis_common_animator
			// bundle used during loads.
			GameSystem.instance.assetbundle_loader.LoadAssetBundle("ch_" + DebugChangeAnimator(filename) + "_animator", (ab) =>
			{
				Debug.Log(filename + " の読み込みが完了");
				chara_ctr_.SetAnimatorController( ab.LoadAsset<RuntimeAnimatorController>( ab.GetAllAssetNames()[ 0 ] ) );
			});
		}
		public void SetPosition(Vector3 vec)
		{ chara_ctr_.transform.localPosition = vec; }
		public void SetRotation(Quaternion vec)
		{ chara_ctr_.transform.localRotation = vec; }
		public void SetScale(Vector3 vec)
		{ chara_ctr_.transform.localScale = vec; }
		public void SetLookTarget(bool flag)
		{
			chara_ctr_.LookHeadTarget(flag);
			chara_ctr_.LookEyeTarget(flag);
			chara_ctr_.SetHeadLookOverrideAnim(flag);
			// Turning the look off still sets LookBase as head and eye target; LockHead and
			// LockEye clear targets by passing null.
			chara_ctr_.SetHeadTarget(LookBase);
			chara_ctr_.SetEyeTarget(LookBase);
		} 
		public void LockHead(bool flag)
		{
			if (flag) chara_ctr_.SetHeadTarget(LookBase);
			else chara_ctr_.SetHeadTarget(null);
		}
		public void LockEye(bool flag)
		{
			if (flag) chara_ctr_.SetEyeTarget(LookBase);
			else chara_ctr_.SetEyeTarget(null);
		}
		public void SetTouch(bool flag)
		{ _CenterPatChara.TouchEnable(flag); }


		private IEnumerator LoadCharaCtr(string filename, string body = "seifuku", string head = "julis_00", Action end_ev = null)
		{
			// Waits frame by frame for the async Resources load. If the asset is missing,
			// chara_ctr_ keeps its old value.
			var chara_ctr_req = Resources.LoadAsync("prefabs/Character/CharacterCtrl", typeof(GameObject));
			while (!chara_ctr_req.isDone)
			{ yield return null; }

			if (null != chara_ctr_req.asset)
			{
				var obj = (GameObject.Instantiate(chara_ctr_req.asset) as GameObject);
				chara_ctr_ = obj.GetComponent< CharaController >();
			}

			AvatarEquipment body_equ = null;
			AvatarEquipment hair_equ = null;
			AvatarEquipment face_equ = null;
			RuntimeAnimatorController anim_equ = null;
			// Shared by each bundle callback. It is reset before a request and polled every frame
			// until the callback sets it, so the bundles load strictly in order.
			bool is_finish = false;

			string body_name = "ch_" + body + "_body";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(body_name, (ab) =>
			{
				Debug.Log(body_name + " の読み込みが完了");
				body_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});

			while (!is_finish) { yield return null; }
			is_finish = false;

			// Hair and face both come from head: julis_00 gives ch_julis_00_hair and
			// ch_julis_00_face.
			string hair_name = "ch_" + head + "_hair";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(hair_name, (ab) =>
			{
				Debug.Log(hair_name + " の読み込みが完了");
				hair_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});
			
			while (!is_finish) { yield return null; }
			is_finish = false;

			string face_name = "ch_" + head + "_face";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(face_name, (ab) =>
			{
				Debug.Log(face_name + " の読み込みが完了");
				face_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});
			
			while (!is_finish) { yield return null; }

			// The controller stays inactive while the model is built and the animator attached,
			// and is shown only as the last step.
			chara_ctr_.gameObject.SetActive(false);
			chara_ctr_.transform.SetParent(_CenterPatChara.transform);
			chara_ctr_.transform.localPosition = Vector3.zero;
			chara_ctr_.transform.localRotation = Quaternion.Euler(0,180,0);
			chara_ctr_.SetDefaultHairData(hair_equ);
			chara_ctr_.CreateModel(body_equ, hair_equ, face_equ);

			is_finish = false;

			string anim_name = "ch_" + DebugChangeAnimator(filename) + "_common_animator";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(anim_name, (ab) =>
			{
				Debug.Log(anim_name + " の読み込みが完了");
				anim_equ = ab.LoadAsset<RuntimeAnimatorController>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});

			while (!is_finish) { yield return null; }

			chara_ctr_.SetAnimatorController(anim_equ);
			_CenterPatChara.SetTarget(chara_ctr_);
			// end_ev runs before is_load is cleared and before the object is activated, so the
			// callback still sees it inactive.
			if (null != end_ev) end_ev();
			is_load = false;
			chara_ctr_.gameObject.SetActive(true);
		}

		private IEnumerator ChangeCharaModel(string filename, string body = "seifuku", string head = "julis_00", Action end_ev = null)
		{
			// Hides the current model at once and marks loading. Unlike LoadCharaCtr it reuses
			// chara_ctr_, so a model must already be loaded.
			chara_ctr_.gameObject.SetActive(false);

			is_load = true;
			AvatarEquipment body_equ = null;
			AvatarEquipment hair_equ = null;
			AvatarEquipment face_equ = null;
			RuntimeAnimatorController anim_equ = null;
			bool is_finish = false;

			string body_name = "ch_" + body + "_body";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(body_name, (ab) =>
			{
				Debug.Log(body_name + " の読み込みが完了");
				body_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});

			while (!is_finish) { yield return null; }
			is_finish = false;

			string hair_name = "ch_" + head + "_hair";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(hair_name, (ab) =>
			{
				Debug.Log(hair_name + " の読み込みが完了");
				hair_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});

			while (!is_finish) { yield return null; }
			is_finish = false;

			string face_name = "ch_" + head + "_face";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(face_name, (ab) =>
			{
				Debug.Log(face_name + " の読み込みが完了");
				face_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});

			while (!is_finish) { yield return null; }

			chara_ctr_.transform.SetParent(_CenterPatChara.transform);
			chara_ctr_.transform.localPosition = Vector3.zero;
			chara_ctr_.transform.localRotation = Quaternion.Euler(0, 180, 0);
			chara_ctr_.SetDefaultHairData(hair_equ);
			chara_ctr_.CreateModel(body_equ, hair_equ, face_equ);

			is_finish = false;

			string anim_name = "ch_" + DebugChangeAnimator(filename) +"_common_animator";
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(anim_name, (ab) =>
			{
				Debug.Log(anim_name + " の読み込みが完了");
				anim_equ = ab.LoadAsset<RuntimeAnimatorController>(ab.GetAllAssetNames()[0]);
				is_finish = true;
			});

			while (!is_finish) { yield return null; }

			chara_ctr_.SetAnimatorController( anim_equ );
			_CenterPatChara.SetTarget(chara_ctr_);
			if (null != end_ev) end_ev();
			is_load = false;
			chara_ctr_.gameObject.SetActive(true);
		}

		private void OnStrokeEvent()
		{
			if (null != StrokeEvent)
			{
				StrokeEvent();
			}
		}

		/// <summary>
		/// Returns its input unchanged; every animator bundle name passes through it.
		/// </summary>
		private string DebugChangeAnimator(string name)
		{
			string anim_name = name;
			return anim_name;
		}
	}
}
