/*
 * Builds and holds character models under the centre pat target, and passes successful pats on to
 * a callback. LoadCharaModel is a coroutine. It loads the controller prefab from Resources, then
 * loads the body, hair, face, common animator and face animator asset bundles one after another,
 * waiting on each through a shared completion flag. It then assembles the model, parents it and
 * registers it by head model name. Allowing or banning pats switches dragging and the OnPatSuccess
 * subscription, which reaches StrokeEvent through OnStrokeEvent.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Quest
{
    public class QuestCharaModel : MonoBehaviour
    {
        /// <summary>
        /// The centre target is the parent of loaded models and the pat target; GetAnimator, pat
        /// permission and LoadCharaModel all use it.
        /// </summary>
        [SerializeField]
        private PatCharacter _CenterPatChara;
		[SerializeField]
		private PatCharacter _SpecialPatChara;

        /// <summary>
        /// Holds the most recently instantiated controller; each LoadCharaModel run overwrites it.
        /// </summary>
        private CharaController chara_ctr_;
		private List<KeyValuePair<int,CharaController>> chara_list_ = new List<KeyValuePair<int, CharaController>> ();					//	イベント発生時には 利用しないリストだが 作成時には利用する

		/// <summary>
		/// Keyed by modelHead; Dictionary.Add throws ArgumentException if the same head is
		/// registered twice.
		/// </summary>
		public Dictionary<string, CharaController> chara_ctr_dic_ = new Dictionary<string,CharaController>();

		//	チャラコントローラー取得処理	2016/09/16
		public CharaController CharaCtr(string c_name){
			CharaController temp = null;
			// TryGetValue leaves temp null when the name is missing, so callers get null instead
			// of an exception.
			chara_ctr_dic_.TryGetValue (c_name, out temp);
			return temp;
		}
		//	モデルが格納されているクラスを返す
		public PatCharacter PatChara
		{
			get {
				return this._CenterPatChara;
			}
		}
		//	撫でられた時のイベント
		public Action StrokeEvent{
			get;
			set;
		}
		//	生成時に生成したモデルのリストを取得する
		public List<KeyValuePair<int, CharaController>> CharaList{
			get {
				return chara_list_;
			}
		}

		//	現在アクティブなキャラモデルのアニメーションへのアクセス
		public Animator GetAnimator
		{
			get{
				// Finds the instance made by LoadCharaModel; Unity names an instantiated prefab
				// with a (Clone) suffix.
				var trans = _CenterPatChara.transform.FindChild ("CharacterCtrl(Clone)");
					var list = new List<Animator>(trans.GetComponentsInChildren<Animator> ());
					// Returns the first Animator whose object name contains "body", or null if
					// none matches.
					var anim_c = list.Find( c => 0 <= c.name.IndexOf("body"));
				return anim_c;
			}
		}

		//	撫でるターゲットを設定
		public void SetNadeTarget(CharaController c_ctr){
			this._CenterPatChara.SetTarget (c_ctr);
		}

		//	撫でる事を許可する
		public void PermitPatEvent(){
			this._CenterPatChara.DragEnable (true);
			// Each call adds one subscription, and each BanPatEvent call removes one.
			this._CenterPatChara.OnPatSuccess += OnStrokeEvent;
		}

		//	撫でる事を禁止する
		public void BanPatEvent(){
			this._CenterPatChara.DragEnable (false);
			this._CenterPatChara.OnPatSuccess -= OnStrokeEvent;
		}
        
        // モデルの読み込み
        private IEnumerator LoadCharaModel(MasterCharacterCostumeData m_cos_data, System.Action end_ev)
        {
            // コントローラーのロード
            var chara_ctr_req = Resources.LoadAsync("prefabs/Character/CharacterCtrl", typeof(GameObject));

			// 読み込みが終わるまで待つ
			while (!chara_ctr_req.isDone)
			{
				// Yielding null resumes on the next frame, so waiting does not block the main
				// thread.
				yield return null;
			}

				// If the prefab fails to load, chara_ctr_ keeps its previous value.
				if (chara_ctr_req.asset != null)
				{
					// 作成
					var obj = Instantiate(chara_ctr_req.asset) as GameObject;
					chara_ctr_ = obj.GetComponent<CharaController>();
				}

            // バンドルレーダー
            AvatarEquipment body_equ = null;
            AvatarEquipment hair_equ = null;
            AvatarEquipment face_equ = null;
            RuntimeAnimatorController common_anim_ctr = null;
            RuntimeAnimatorController face_anim_ctr = null;

            // One flag serves every bundle: the callback sets it, the loop waits on it, and it is
            // reset before the next request, so the loads run strictly in sequence.
            bool is_finish = false;

			// For example, modelBody 12 gives ch_12_00_body.
			string body_name = "ch_" + m_cos_data.modelBody + "_00_body";

            GameSystem.instance.assetbundle_loader
                .LoadAssetBundle(body_name, ab => 
                {
					Debug.Log(body_name + " の読み込みが完了");
                    // Takes the first asset name the bundle lists.
                    body_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
                    is_finish = true;
                });


            while (!is_finish)
            {
                yield return null;
            }
            is_finish = false;

            // Hair, face and both animators are keyed on modelHead; only the body uses modelBody.
            string hair_name = "ch_" + m_cos_data.modelHead + "_00_hair";
            GameSystem.instance.assetbundle_loader
                .LoadAssetBundle(hair_name, ab =>
                {
					Debug.Log(hair_name + " の読み込みが完了");				
                    hair_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
					is_finish = true;							
                });

            while (!is_finish)
            {
                yield return null;
            }
            is_finish = false;

            string face_name = "ch_" + m_cos_data.modelHead + "_00_face";
            GameSystem.instance.assetbundle_loader
                .LoadAssetBundle(face_name, ab =>
                {
					Debug.Log(face_name + " の読み込みが完了");
                    face_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
					is_finish = true;
                });

            while (!is_finish)
            {
                yield return null;
            }
            is_finish = false;

            string common_anim_name = "ch_" + m_cos_data.modelHead + "_common_animator";
            GameSystem.instance.assetbundle_loader
                .LoadAssetBundle(common_anim_name, ab =>
                {
					Debug.Log(common_anim_name + " の読み込みが完了");
					// A null bundle makes the code request a fixed fallback bundle, and is_finish
					// is then set only from that inner callback.
					if (ab != null)
					{
						common_anim_ctr = ab.LoadAsset<RuntimeAnimatorController>(ab.GetAllAssetNames()[0]);
						is_finish = true;
						}
						else
						{
						string common_name = "ch_" + "kirin" + "_common_animator";
						GameSystem.instance.assetbundle_loader
						.LoadAssetBundle(common_name, temp_ab =>
						{
							Debug.Log("<color=green> " + m_cos_data.modelHead + " の共通アニメーターが無かった為、綺凛のアニメーターを読み込みました。</color>");
							common_anim_ctr = temp_ab.LoadAsset<RuntimeAnimatorController>(temp_ab.GetAllAssetNames()[0]);
							is_finish = true;
						});
					}
				});

            while (!is_finish)
            {
                yield return null;
            }
            is_finish = false;

            string face_anim_name = "ch_" + m_cos_data.modelHead + "_face_animator";
            GameSystem.instance.assetbundle_loader
                .LoadAssetBundle(face_anim_name, ab =>
                {
					Debug.Log(face_anim_name + " の読み込みが完了");
					// The face animator is optional: is_finish is set either way, and
					// face_anim_ctr stays null when the bundle is missing.
					if (ab != null)
					{
						face_anim_ctr = ab.LoadAsset<RuntimeAnimatorController>(ab.GetAllAssetNames()[0]);
					}
					is_finish = true;

                });

            while (!is_finish)
            {
                yield return null;
            }

            // ターゲットを設定
            chara_ctr_.transform.SetParent(this._CenterPatChara.transform);
            chara_ctr_.transform.localPosition = Vector3.zero;
            // The model stays inactive after loading; nothing in this class activates it.
            chara_ctr_.gameObject.SetActive(false);
			// Every load adds key 0, so the list can hold several entries with the same key.
			chara_list_.Add (new KeyValuePair<int, CharaController>(0, chara_ctr_));
			// Rotates 180 degrees about Y, with X and Z rotation at zero.
			chara_ctr_.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);		// z回転を０に

            // デフォルトの髪の設定
			chara_ctr_.SetDefaultHairData(hair_equ);

			// モデルの生成
			chara_ctr_.CreateModel(body_equ, hair_equ, face_equ);

			// コモンアニメーターの設定
			if (common_anim_ctr != null)
				{
				chara_ctr_.SetAnimatorController(common_anim_ctr);
				}
			// 表情アニメーターの設定
			if (face_anim_ctr != null)
			{
				chara_ctr_.SetFaceAnimatorController(face_anim_ctr);
			}
			// ターゲットの設置		
			this._CenterPatChara.SetTarget(chara_ctr_);

			// キャラクターのモデルをレイヤー一致
			foreach (Transform t in chara_ctr_.transform)
			{
				t.gameObject.layer = chara_ctr_.gameObject.layer;
			}

			// Registration comes after the model is fully built, so CharaCtr never returns a
			// half-assembled controller.
			chara_ctr_dic_.Add (m_cos_data.modelHead, chara_ctr_);
			// end_ev runs last, after the model is built, targeted and registered.
			if (end_ev != null)
			{
				end_ev();
			}           
        }


		// デフォルト動作時の生成処理用の変形情報を取得
		private Transform SelectTransform(QuestCharaModelData.CreateTransType type){		
			// Any type other than TYPE_CENTER selects the special pat target.
			if ( type == QuestCharaModelData.CreateTransType.TYPE_CENTER )
			{
				return this._CenterPatChara.transform;
			}
			return this._SpecialPatChara.transform;
		}

			// 撫でられた時の内部イベント
		private void OnStrokeEvent(){
			// The null check covers the case where no StrokeEvent handler is assigned.
			if (StrokeEvent != null)
			{
				StrokeEvent();
			}
		}
	}
}
