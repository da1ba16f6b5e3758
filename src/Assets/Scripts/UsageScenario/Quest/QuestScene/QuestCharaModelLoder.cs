/*
 * Loads character and weapon models from asset bundles, places them under scene pivot transforms,
 * and moves a camera and the pivots to frame them. LoadCharaModel and LoadCharaWeaponModel start
 * coroutines that request bundles back to back, wait until every callback has run, build the
 * result, and then invoke the callback held in the shared end_event_ field. Loaded models are kept
 * in keyed lists by costume id: partner models go into both the user list and the general list,
 * and all others go into the other list. The lookup, enable, delete and camera methods all read
 * these lists. Pat input goes through the PatCharacter taken from the partner pivot in Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Quest
{
    public class QuestCharaModelLoder : MonoBehaviour
    {
        //++++++++++++++++++++++++++++++++++++++
        // プロパティ
        //++++++++++++++++++++++++++++++++++++++
        //--------------------------------------
        // パット関連
        //--------------------------------------
        /// <summary>
        /// なでるイベント
        /// </summary>
        public System.Action StrokeEvent { set; get; }

        /// <summary>
        /// パットキャラクター取得
        /// </summary>
        public PatCharacter GetPatChara
        {
            get { return pat_char_; }
        }

        //++++++++++++++++++++++++++++++++++++++
        // パブリック関数
        //++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Nadeのターゲット設定
        /// </summary>
        /// <param name="id"> キャラクターID </param>
        public void SetNadeTarget(int id)
        {
            // If no model has this id, Find returns a default pair and null is passed as the
            // target.
            pat_char_.SetTarget(chara_pair_list_.Find(c => c.Key == id).Value);
        }

        /// <summary>
        /// なでるイベント許可
        /// </summary>
        public void PermitPatEvent()
        {
            // Each call adds StrokeEvent again, so two permits without a ban fire it twice per
            // successful pat. BanPatEvent removes the value StrokeEvent holds at that moment, so
            // reassigning StrokeEvent in between leaves the earlier handler attached.
            pat_char_.DragEnable(true);
            pat_char_.OnPatSuccess += StrokeEvent;
        }

        /// <summary>
        /// なでるイベント取り消し
        /// </summary>
        public void BanPatEvent()
        {
            pat_char_.DragEnable(false);
            pat_char_.OnPatSuccess -= StrokeEvent;
        }

        /// <summary>
        /// CharaControllerの取得
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <returns></returns>
        public CharaController GetCharaController(int id)
        {
            // Returns null when the id is absent, because Find yields a default pair; with
            // duplicate ids, the earliest loaded model is returned.
            return chara_pair_list_.Find(c => c.Key == id).Value;
        }

        /// <summary>
        /// CharaControllerの取得
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <returns></returns>
        public CharaController GetUserCharaController(int id)
        {
            return user_chara_pair_list_.Find(c => c.Key == id).Value;
        }

        /// <summary>
        /// CharaControllerの取得
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <returns></returns>
        public CharaController GetOtherCharaController(int id)
        {
            return other_chara_pair_list_.Find(c => c.Key == id).Value;
        }

        /// <summary>
        /// 装備データの取得
        /// </summary>
        /// <returns></returns>
        public AvatarEquipment GetWeaponData()
        {
            // Stays null until a LoadCharaWeaponModel coroutine finishes, and is null if its
            // bundle produced no asset.
            return weapon_data_;
        }

        /// <summary>
        /// アニメーターの取得
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <returns></returns>
        public Animator GetAnimator(int id)
        {
            // Picks the first child Animator whose object name contains "body". An absent id makes
            // Value null and the transform access throws, and a model with no such Animator
            // returns null.
            Transform t = chara_pair_list_.Find(c => c.Key == id).Value.transform;
            List<Animator> list = new List<Animator>(t.GetComponentsInChildren<Animator>());
            return list.Find(c => 0 <= c.name.IndexOf("body"));
        }

        /// <summary>
        /// アニメーターの取得
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <returns></returns>
        public Animator GetOtherAnimator(int id)
        {
            Transform t = other_chara_pair_list_.Find(c => c.Key == id).Value.transform;
            List<Animator> list = new List<Animator>(t.GetComponentsInChildren<Animator>());
            return list.Find(c => 0 <= c.name.IndexOf("body"));
        }

        /// <summary>
        /// ユーザーキャラのモデルを表示するかどうか
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <param name="enable">trueなら表示</param>
        public void EnableUserCharaModel(int id, bool enable)
        {
            user_chara_pair_list_.Find(c => c.Key == id).Value.gameObject.SetActive(enable);
        }

        /// <summary>
        /// その他のキャラのモデルを表示するかどうか
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <param name="type">どの位置か</param>
        /// <param name="enable">trueなら表示</param>
        public void EnableOtherCharaModel(int id, PivotType type, bool enable)
        {
            // Matches both the id and a parent pivot whose name contains the enum name, such as
            // "OtherCenter" for PivotType.OtherCenter, so the same costume on two pivots can be
            // toggled separately. No match throws when the empty list is indexed.
            other_chara_pair_list_.Where(c => c.Key == id && 0 <= c.Value.transform.parent.name.IndexOf(type.ToString())).ToList()[0].Value.gameObject.SetActive(enable);
        }

        /// <summary>
        /// キャラモデルのロード
        /// </summary>
        /// <param name="m_cos_data">マスターキャラクターデータ</param>
        /// <param name="end_ev">終わった後のイベント</param>
        public void LoadCharaModel(MasterCharacterCostumeData m_cos_data, System.Action end_ev)
        {
            // end_event_ is one shared field, so starting another load before this one finishes
            // makes both coroutines call the newer callback.
            end_event_ = end_ev;
            // pivot_type_ keeps its last value here (UserPartner on a fresh component), so this
            // overload places the model wherever the previous typed load did.
            StartCoroutine(Load(m_cos_data));
        }

        /// <summary>
        /// キャラモデルのロード
        /// </summary>
        /// <param name="m_cos_data">マスターキャラクターデータ</param>
        /// <param name="end_ev">終わった後のイベント</param>
        /// <param name="type">どの位置に置くか</param>
        public void LoadCharaModel(MasterCharacterCostumeData m_cos_data, PivotType type, System.Action end_ev)
        {
            // The pivot is read only after the bundles load, so an overlapping load with another
            // type changes where this model gets parented.
            end_event_ = end_ev;
            pivot_type_ = type;
            StartCoroutine(Load(m_cos_data));
        }

        /// <summary>
        /// 装備モデルのロード
        /// </summary>
        /// <param name="m_weapon_data">マスターデータ</param>
        /// <param name="end_ev">終わった後のイベント</param>
        public void LoadCharaWeaponModel(MasterCharacterWeaponsData m_weapon_data, System.Action end_ev)
        {
            end_event_ = end_ev;
            StartCoroutine(LoadWeapon(m_weapon_data));
        }

        /// <summary>
        /// 全キャラクターモデルの削除
        /// </summary>
        public void DeleteAllCharaModel()
        {
            // Only chara_pair_list_ entries are destroyed. Load puts partner models in both this
            // list and the user list, so clearing both drops the same models, while the other list
            // is left untouched.
            chara_pair_list_.ForEach(c =>
            {
                Destroy(c.Value.gameObject);
            });
            chara_pair_list_.Clear();
            user_chara_pair_list_.Clear();
        }

        /// <summary>
        /// ユーザーであれ、その他であれモデルの削除
        /// </summary>
        /// <param name="id">キャラクターID</param>
        public void DeleteCharaModel(int id)
        {
            // Requires a partner model with this id under a parent whose name contains "User";
            // otherwise indexing the empty result throws. The pair is removed from both lists
            // because Load adds equal pairs to each.
            KeyValuePair<int, CharaController> kv = chara_pair_list_.Where(c => c.Key == id && 0 <= c.Value.transform.parent.name.IndexOf("User")).ToList()[0];
            Destroy(kv.Value.gameObject);
            chara_pair_list_.Remove(kv);
            user_chara_pair_list_.Remove(kv);
        }

        /// <summary>
        /// ユーザーキャラモデルの削除
        /// </summary>
        /// <param name="id">キャラクターID</param>
        public void DeleteUserCharaModel(int id)
        {
            // An absent id gives a default pair whose null Value throws on the gameObject access.
            KeyValuePair<int, CharaController> kv = user_chara_pair_list_.Find(c => c.Key == id);
            Destroy(kv.Value.gameObject);
            user_chara_pair_list_.Remove(kv);
            chara_pair_list_.Remove(kv);
        }

        /// <summary>
        /// その他キャラモデルの削除
        /// </summary>
        /// <param name="id">キャラクターID</param>
        public void DeleteOtherCharaModel(int id)
        {
            KeyValuePair<int, CharaController> kv = other_chara_pair_list_.Find(c => c.Key == id);
            // A default pair from Find means the id is absent, so nothing is destroyed.
            if (kv.Value == null)
            {
                return;
            }
            Destroy(kv.Value.gameObject);
            other_chara_pair_list_.Remove(kv);
        }

        /// <summary>
        /// カメラ位置の変更と移動
        /// </summary>
        /// <param name="id">キャラクターID</param>
        public void ChangeModelPos(int id)
        {
            CharaController cc = other_chara_pair_list_.Find(c => c.Key == id).Value;

            // カメラを顔に合わせる
            _Camera.transform.localPosition = _Camera.WorldToViewportPoint(cc.GetHead().transform.parent.position);
            _Camera.transform.localPosition = new Vector3(0f, _Camera.transform.localPosition.y, 0f);
        }

        /// <summary>
        /// 人間と操り人形の位置変更と移動
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <param name="w_id">装備ID</param>
        public void ChangePuppetModelPos(int id, int w_id)
        {
            CharaController cc = other_chara_pair_list_.Find(c => c.Key == id).Value;
            // For this w_id the camera drops by the head parent's local height, so a head parent
            // at local y 1.4 moves the camera to (0, -1.4, 0).
            if (w_id == 100001)
            {
                // カメラを顔に合わせる
                float head_pos = cc.GetHead().transform.parent.localPosition.y;
                _Camera.transform.localPosition = new Vector3(0f, head_pos * -1f, 0f);
            }
            else
            {
                // カメラを顔に合わせる
                float head_pos = cc.GetHead().transform.parent.position.y;
                _Camera.transform.localPosition = new Vector3(_Camera.transform.localPosition.x, head_pos * -1f, _Camera.transform.localPosition.z);
                _Camera.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// 二体用の位置変更と移動
        /// </summary>
        /// <param name="a_id"></param>
        /// <param name="b_id"></param>
        public void ChangeModelPos(int a_id, int b_id)
        {
            // 2Dと3Dのベース調整
            int a_chara_id = GameSystem.instance.master_data_service.masterCharacterCostumes[a_id].characterId;
            int b_chara_id = GameSystem.instance.master_data_service.masterCharacterCostumes[b_id].characterId;
            // If the character behind a_id matches, only the right pivot is lowered to y -0.7. The
            // b check runs only when the a check fails.
            if (a_chara_id == 5)
            {
                _OtherRightPivot.localPosition = new Vector3(_OtherRightPivot.localPosition.x, -0.7f, _OtherRightPivot.localPosition.z);
            }
            else if (b_chara_id == 5)
            {
                _OtherLeftPivot.localPosition = new Vector3(_OtherLeftPivot.localPosition.x, -0.7f, _OtherLeftPivot.localPosition.z);
            }

            // Both ids must already be loaded into the other list; an absent one gives a null
            // controller that throws at GetHead.
            var a_cc = other_chara_pair_list_.Find(c => c.Key == a_id).Value;
            var b_cc = other_chara_pair_list_.Find(c => c.Key == b_id).Value;

            // カメラを顔に合わせる
            float a_head_pos = a_cc.GetHead().transform.parent.localPosition.y;
            float b_head_pos = b_cc.GetHead().transform.parent.localPosition.y;
            // Camera height is b's head-parent local height minus a's, with x and z kept. For
            // example, heads at 1.2 and 1.5 give a camera y of 0.3.
            float ab_head_pos = b_head_pos - a_head_pos;
            _Camera.transform.localPosition = new Vector3(_Camera.transform.localPosition.x, ab_head_pos, _Camera.transform.localPosition.z);
        }

        /// <summary>
        /// ピボットのリセット
        /// </summary>
        public void ResetOtherPivotPosition()
        {
            // Restores fixed defaults: all three pivots at y -0.35, with left and right mirrored
            // at x 0.45 and -0.45 and both at z 0.45.
            _OtherCenterPivot.localPosition = new Vector3(0f, -0.35f, 0f);
            _OtherLeftPivot.localPosition = new Vector3(0.45f, -0.35f, 0.45f);
            _OtherRightPivot.localPosition = new Vector3(-0.45f, -0.35f, 0.45f);
        }

        /// <summary>
        /// Returns the camera to the local origin of its parent.
        /// </summary>
        public void ResetChameraPosition()
        {
            _Camera.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// カメラのポジションを調整
        /// </summary>
        /// <param name="chara_id"></param>
        public void SettingCameraPosition(int chara_id)
        {
            // chara_id is 1-based, so chara_id 1 reads data[0]; an id of 0, or one above the list
            // count, throws.
            _Camera.transform.localPosition = _CharaPosData.data[chara_id - 1].cameraPos;
            _OtherCenterPivot.localPosition = _CharaPosData.data[chara_id - 1].centerPos;
        }

        /// <summary>
        /// カメラのポジションを調整
        /// </summary>
        /// <param name="chara_1_id"></param>
        /// <param name="chara_2_id"></param>
        public void SettingCameraPosition(int chara_1_id, int chara_2_id)
        {
            // Uses a fixed camera offset for two characters. The first id's rightPos drives the
            // right pivot and the second id's leftPos drives the left pivot, and both ids are
            // 1-based.
            _Camera.transform.localPosition = new Vector3(0f, -0.1f, -2f);
            _OtherRightPivot.transform.localPosition = _CharaPosData.data[chara_1_id - 1].rightPos;
            _OtherLeftPivot.transform.localPosition = _CharaPosData.data[chara_2_id - 1].leftPos;
        }

        /// <summary>
        /// 頭のコライダーのオンオフ
        /// </summary>
        /// <param name="id"></param>
        /// <param name="is_enable"></param>
        public void EnableUserCharaHeadCollider(int id, bool is_enable)
        {
            // The head must carry a BoxCollider, or GetComponent returns null and the enabled
            // assignment throws.
            user_chara_pair_list_.Find(c => c.Key == id).Value.GetHead().GetComponent<BoxCollider>().enabled = is_enable;
        }

        //+++++++++++++++++++++++++++++++++++++
        // プライベート関数
        //+++++++++++++++++++++++++++++++++++++
        private IEnumerator Load(MasterCharacterCostumeData data)
        {
            // The costume's characterId indexes the character master, which supplies the animator
            // bundle name and the height type.
            var m_c_data = GameSystem.instance.master_data_service.masterCharacters[data.characterId];

            // キャラ制御スクリプトのロード
            CharaController chara_ctr = null;
            // The controller prefab comes from Resources first; if the asset is not found,
            // chara_ctr stays null.
            ResourceRequest chara_ctr_req = Resources.LoadAsync("prefabs/Character/CharacterCtrl", typeof(GameObject));
            // WaitWhile re-checks isDone once per frame until the request completes.
            yield return new WaitWhile(() => !chara_ctr_req.isDone);
            if(chara_ctr_req.asset != null)
            {
                GameObject obj = Instantiate(chara_ctr_req.asset) as GameObject;
                chara_ctr = obj.GetComponent<CharaController>();
            }

            // 装備データのロード
            AvatarEquipment body_ava_equ = null;
            AvatarEquipment hair_ava_equ = null;
            AvatarEquipment face_ava_equ = null;
            RuntimeAnimatorController c_anim_ctr = null;
            // Each flag is set inside its bundle callback whether or not the bundle loaded, so the
            // single wait below ends once all four callbacks have run.
            bool is_body_finish = false;
            bool is_hair_finish = false;
            bool is_face_finish = false;
            bool is_anim_finish = false;

            //++++++++++++++++++++
            // BODY
            //++++++++++++++++++++
            string body_name = "ch_" + data.modelBody + "_body";
            // The four bundle requests are issued one after another without waiting, and their
            // results are read only after the combined wait. Each callback takes the first asset
            // name in its bundle.
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(body_name,
                (AssetBundle ab) =>
                {
                    if (ab != null)
                    {
                        body_ava_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
                    }
                    is_body_finish = true;
                }
            );

            //++++++++++++++++++++
            // HAIR
            //++++++++++++++++++++
            string hair_name = "ch_" + data.modelHead + "_hair";
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(hair_name,
                (AssetBundle ab) =>
                {
                    if (ab != null)
                    {
                        hair_ava_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
                    }
                    is_hair_finish = true;
                }
            );

            //++++++++++++++++++++
            // FACE
            //++++++++++++++++++++
            string face_name = "ch_" + data.modelHead + "_face";
            // The face bundle name, like the hair, is built from modelHead.
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(face_name,
                (AssetBundle ab) =>
                {
                    if (ab != null)
                    {
                        face_ava_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
                    }
                    is_face_finish = true;
                }
            );

            //++++++++++++++++++++
            // アニメーションのロード
            //++++++++++++++++++++
            string c_name = m_c_data.alphabetName;
            string c_anim_name = "ch_" + c_name + "_common_animator";
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(c_anim_name,
                (AssetBundle ab) =>
                {
                    if (ab != null)
                    {
                        c_anim_ctr = ab.LoadAsset<RuntimeAnimatorController>(ab.GetAllAssetNames()[0]);
                    }
                    is_anim_finish = true;
                }
            );

            // 待ち
            yield return new WaitWhile(() => !is_body_finish || !is_hair_finish || !is_face_finish || !is_anim_finish);

            // 反映
            chara_ctr.SetDefaultHairData(hair_ava_equ);
            // Hair is set as the default before CreateModel receives all three parts. A missing
            // animator bundle skips SetAnimatorController.
            chara_ctr.CreateModel(body_ava_equ, hair_ava_equ, face_ava_equ);
            if (c_anim_ctr != null)
            {
                chara_ctr.SetAnimatorController(c_anim_ctr);
            }
            // Iterating a Transform visits only its direct children, so deeper descendants keep
            // their own layers.
            foreach (Transform t in chara_ctr.transform)
            {
                t.gameObject.layer = chara_ctr.gameObject.layer;
            }

            // ピボットの場所を設定
            switch (pivot_type_)
            {
                case PivotType.UserPartner:
                    chara_ctr.transform.SetParent(_UserPartnerPivot);
                    break;
                case PivotType.OtherLeft:
                    chara_ctr.transform.SetParent(_OtherLeftPivot);
                    break;
                case PivotType.OtherCenter:
                    chara_ctr.transform.SetParent(_OtherCenterPivot);
                    break;
                case PivotType.OtherRight:
                    chara_ctr.transform.SetParent(_OtherRightPivot);
                    break;
                // OtherHeadPivot lands here, and the model stays where Instantiate put it, at the
                // scene root.
                default:
                    break;
            }
            // characterHeightType indexes _CharaPosList directly, so the list needs an entry for
            // each height type in use; the position is local to the chosen pivot.
            int height = m_c_data.characterHeightType;
            Vector3 pos = _CharaPosList[height];
            chara_ctr.transform.localPosition = pos;
            chara_ctr.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            // Models start hidden; callers reveal them with EnableUserCharaModel or
            // EnableOtherCharaModel.
            chara_ctr.gameObject.SetActive(false);

            // Partner models are registered in both the user and general lists under costumeId,
            // which lets the delete methods remove both entries; other positions go only to the
            // other list.
            if (pivot_type_ == PivotType.UserPartner)
            {
                user_chara_pair_list_.Add(new KeyValuePair<int, CharaController>(data.costumeId, chara_ctr));
                chara_pair_list_.Add(new KeyValuePair<int, CharaController>(data.costumeId, chara_ctr));
            }
            else
            {
                other_chara_pair_list_.Add(new KeyValuePair<int, CharaController>(data.costumeId, chara_ctr));
            }
            
            // イベントがあるなら！
            if (end_event_ != null)
            {
                // end_event_ is read now, after all waits, so this fires whichever callback was
                // stored most recently.
                end_event_();
            }
        }

        private IEnumerator LoadWeapon(MasterCharacterWeaponsData weapon_data)
        {
            // 装備データのロード
            AvatarEquipment we_ava_equ = null;
            // is_ready is set even when the bundle is null, and in that case weapon_data_ becomes
            // null.
            bool is_ready = false;

            //++++++++++++++++++++
            // WEAPON
            //++++++++++++++++++++
            string w_name = weapon_data.modelData;
            // modelData is used as the bundle name directly, without the ch_ prefix used for
            // character parts.
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(w_name,
                (AssetBundle ab) =>
                {
                    if (ab != null)
                    {
                        we_ava_equ = ab.LoadAsset<AvatarEquipment>(ab.GetAllAssetNames()[0]);
                    }
                    is_ready = true;
                }
            );

            // 待ち
            yield return new WaitWhile(() => !is_ready);

            // パット用武器モデル
            weapon_data_ = we_ava_equ;


            // イベントがあるなら！
            if (end_event_ != null)
            {
                end_event_();
            }
        }

        private void Start()
        {
            // The pat methods use pat_char_, so they must run after Start, and the partner pivot
            // must carry a PatCharacter.
            pat_char_ = _UserPartnerPivot.GetComponent<PatCharacter>();
        }

        //+++++++++++++++++++++++++++++++++++++
        // 内部
        //+++++++++++++++++++++++++++++++++++++
        public enum PivotType
        {
            UserPartner,
            OtherLeft,
            OtherCenter,
            OtherRight,
            OtherHeadPivot
        }

        //+++++++++++++++++++++++++++++++++++++
        // メンバ
        //+++++++++++++++++++++++++++++++++++++
        [SerializeField] private Transform _UserPartnerPivot;
        [SerializeField] private Transform _OtherLeftPivot;
        [SerializeField] private Transform _OtherCenterPivot;
        [SerializeField] private Transform _OtherRightPivot;
        [SerializeField] private Camera _Camera;
        /// <summary>
        /// Indexed by the character master's characterHeightType, giving each height class its
        /// local offset under a pivot.
        /// </summary>
        [SerializeField] private List<Vector3> _CharaPosList = new List<Vector3>();
        /// <summary>
        /// Per-character camera and pivot positions, indexed by character id minus one.
        /// </summary>
        [SerializeField] private QuestCharaPositionData _CharaPosData;
        /// <summary>
        /// These are lists of pairs, not dictionaries, so duplicate costume ids are allowed and
        /// each Find returns the earliest one.
        /// </summary>
        private List<KeyValuePair<int, CharaController>> chara_pair_list_ = new List<KeyValuePair<int, CharaController>>();
        private List<KeyValuePair<int, CharaController>> user_chara_pair_list_ = new List<KeyValuePair<int, CharaController>>();
        private List<KeyValuePair<int, CharaController>> other_chara_pair_list_ = new List<KeyValuePair<int, CharaController>>();
        private PatCharacter pat_char_;
        private AvatarEquipment weapon_data_;
        /// <summary>
        /// One callback slot shared by every running load; each coroutine invokes whatever it holds
        /// when that coroutine finishes.
        /// </summary>
        private System.Action end_event_;
        /// <summary>
        /// Defaults to UserPartner, the enum's first value, until a typed LoadCharaModel call sets
        /// it.
        /// </summary>
        private PivotType pivot_type_;
    }
}
