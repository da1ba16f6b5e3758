/*
 * Assembles a character from separately instantiated prefabs: one body, one face, and a list of
 * other parts such as hair and weapons. Each part is described by a ModelPartsObject that gives
 * its type, prefab, locator and angle. The body is parented under this object, and FindLocator
 * looks up bone transforms in it by path. Every other part is parented under the locator its parts
 * data names. Renderers of all live models are tracked so that alpha and depth writing can be set
 * in one call, and events report each body, face and hair that is created or deleted.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelController : MonoBehaviour
{
    private Transform transform_ = null;

    /// <summary>
    /// Count of ModelLocator values, which sizes locator_list_. locator_path_list_ must hold
    /// exactly this many entries in enum order, because FindLocator writes locator_list_[i] for
    /// each path index i.
    /// </summary>
    public static readonly int kLocatorMax = System.Enum.GetValues(typeof(ModelLocator)).Length;
    /// <summary> ロケータとなるオブジェクトのパス </summary>
    public static readonly string[] locator_path_list_ = new string[]
    {
        "Root/Body_root/Spine/Chest/Neck",                                                 /// ロケータ：首
        "Root/Body_root/Spine/Chest/Neck/Head",                                            /// ロケータ：頭
        "Root/Body_root/Spine/Chest",                                                      /// ロケータ：エフェクト用：体
        "Root/Body_root/Spine/Chest/Neck/Head/locater_head_0",                             /// ロケータ：キャラの頭の上に表示するエフェクト
        "Root/Body_root/Spine/Chest/R_Shoulder/R_UpperArm/R_LowerArm/R_Hand/locater_hand_r",/// ロケータ：右手
        "Root/Body_root/Spine/Chest/L_Shoulder/L_UpperArm/L_LowerArm/L_Hand/locater_hand_l",/// ロケータ：左手
        "Root/Body_root/Spine/Chest/R_Shoulder/R_UpperArm/R_LowerArm/locater_arm_r",        /// ロケータ：右腕
        "Root/Body_root/Spine/Chest/L_Shoulder/L_UpperArm/L_LowerArm/locater_arm_l",        /// ロケータ：左腕
		"Root/Body_root/Spine/effect_body",                                                        /// ロケータ：当たり判定先が基準のエフェクト
        "Root/Body_root/effect_foot",					                 		/// ロケータ：キャラの足下に表示するエフェクト	
        "Root/Body_root",                                                                  /// ロケータ：キャラの足下に表示するエフェクト（影を隠すようのエフェクト専用）
        string.Empty,                                                                      /// ＮＯＮＥ
        "Root/Body_root/locater_weapon",                                                    /// 武器ロケーター
        "Root/Body_root/Spine/Chest/loc_wing",                                             /// ロケータ：翼
        "Root/Body_root/locater_weapon01",                                                  /// ロケータ：武器1
        "Root/Body_root/locater_weapon02",                                                  /// ロケータ：武器2
        "Root/Body_root/locater_weapon03",                                                  /// ロケータ：武器3
        /// フライ用
        "Root/Body_root/loc_fly_disk",                                                      /// ロケータフライ：フユミ
        "Root/Body_root/loc_fly_rabbit_01",                                                 /// ロケータフライ：うさぎ01
        "Root/Body_root/loc_fly_rabbit_02",                                                 /// ロケータフライ：うさぎ02
        "Root/Body_root/loc_fly_rabbit_03",                                                 /// ロケータフライ：うさぎ03
        "Root/Body_root/loc_fly_rabbit_04"                                                  /// ロケータフライ：うさぎ04
    };

    /// <summary>
    /// Each Delete event receives the model about to be destroyed, and each Create event receives
    /// the new instance. CreateHairEvent is raised only from SetParts.
    /// </summary>
    public event System.Action<Transform> DeleteBodyEvent = null;
    public event System.Action<Transform> CreateBodyEvent = null;
    public event System.Action<Transform> DeleteFaceEvent = null;
    public event System.Action<Transform> CreateFaceEvent = null;
    public event System.Action<Transform> DeleteHairEvent = null;
    public event System.Action<Transform> CreateHairEvent = null;

    /// <summary>
    /// body_ and face_ are reused holders whose parts data and model ChangeBody and ChangeFace
    /// overwrite in place. They are never added to model_data_list_, so the type searches there
    /// never see them.
    /// </summary>
    private ModelData body_ = new ModelData(null, null);
    private ModelData face_ = new ModelData(null, null);
    /// <summary>
    /// Holds one entry per part instantiated by SetParts, including the default hair.
    /// avatar_data_list_ holds the equipment sets those parts came from, but never the default
    /// hair.
    /// </summary>
    private List<ModelData> model_data_list_ = new List<ModelData>();
    private List<AvatarEquipment> avatar_data_list_ = new List<AvatarEquipment>();
    private Transform[] locator_list_ = new Transform[kLocatorMax];
    private List<Renderer> renderer_list_ = new List<Renderer>();
	/// <summary>
	/// Read only when SetParts leaves no hair part live, so SetDefaultHairData must have been
	/// called before that happens.
	/// </summary>
	private AvatarEquipment default_hair_ = null;

    public Transform GetLocator(ModelLocator locator)
    {
        return this.locator_list_[(int)locator];
    }

    /// <summary>
    /// Hair and face are created before the body, so their locators are still null on a first
    /// build. ChangeBody runs last and reattaches both to the new body's locators.
    /// </summary>
    public void CreateModel(AvatarEquipment body, AvatarEquipment hair, AvatarEquipment face)
    {
        this.ChangeHair(hair);
        this.ChangeFace(face);
        this.ChangeBody(body);
    }
    public void CreateModel(AvatarEquipment body, AvatarEquipment hair, AvatarEquipment face, AvatarEquipment weapone)
    {
        this.ChangeHair(hair);
        this.ChangeFace(face);
        this.ChangeBody(body);
        this.SetParts(weapone);
    }

    public void SetParts(AvatarEquipment avatar_equipment)
    {
        Transform model = null;
        // 今指定したアバター状況と被っているアバター情報を削除する
        var target = this.avatar_data_list_.Find(_avatar_data =>
        {
            return _avatar_data.model_parts_list.Exists(_model_parts =>
            {
                return avatar_equipment.model_parts_list.Exists(_new_model_parts =>
                {
                    return _model_parts.type == _new_model_parts.type;
                });
            });
        });

        if (null != target)
        {
            this.avatar_data_list_.Remove(target);
            foreach (var model_parts in target.model_parts_list)
            {
                // Each part of the removed set is matched to a live model by type alone, taking
                // the first model of that type in model_data_list_.
                var model_data = this.model_data_list_.Find((_model_data) =>
                {
                    return _model_data.parts_data_.type == model_parts.type;
                });
                if (null == model_data)
                {
                    continue;
                }
                this.DeleteModel(model_data);
                this.model_data_list_.Remove(model_data);
            }
        }
        // 新しく表示するアバター状況を作る
        this.avatar_data_list_.Add(avatar_equipment);

        foreach (var model_parts in avatar_equipment.model_parts_list)
        {
            var model_data = new ModelData(GameObject.Instantiate(model_parts.model), model_parts);
            this.SetModelData(model_data);
            this.model_data_list_.Add(model_data);

            // If the set holds several hair parts, the last one is the model passed to
            // CreateHairEvent.
            if (model_data.parts_data_.type == ModelType.kHair)
            {
                model = model_data.model;
            }
        }

        // When no hair is live after the swap, the first part of the default hair set is
        // instantiated. It is added to model_data_list_ but not to avatar_data_list_, so a later
        // overlap search never selects it.
        if (this.model_data_list_.Find(_model_data => { 	return ModelType.kHair == _model_data.parts_data_.type;}) == null)
        {
			var model_data = new ModelData(GameObject.Instantiate(this.default_hair_.model_parts_list[0].model), this.default_hair_.model_parts_list[0]);
			this.SetModelData(model_data);
			this.model_data_list_.Add(model_data);

			model = model_data.model;
		}

		// model stays null when this call created no hair, so CreateHairEvent fires only for hair
		// that is new.
		if( null != model && null != this.CreateHairEvent ){
			this.CreateHairEvent(model);
		}
    }

    public void ChangeBody(AvatarEquipment body)
    {
        // Parts must leave the old body before it is destroyed, because destroying a GameObject
        // destroys its children too. Detaching also resets their local position, rotation and
        // scale.
        this.DetachLocator();
        this.DeleteModel(this.body_);
        this.body_.parts_data_ = body.model_parts_list[0];
        this.body_.model = Instantiate(body.model_parts_list[0].model);
        SetModelData(this.body_);
        // Overrides the parenting that AttachLocator did inside SetModelData. With false, the
        // prefab's local pose is kept relative to this object.
        this.body_.model.SetParent(this.transform_, false);
        // Locators are looked up in the new body only. Then every part in model_data_list_ and the
        // face are reattached to them.
        this.FindLocator();
        this.model_data_list_.ForEach(model_parts =>
        {
            this.AttachLocator(model_parts);
        });
        this.AttachLocator(this.face_);
        if (null != this.CreateBodyEvent)
        {
            this.CreateBodyEvent(this.body_.model);
        }
    }

    public void ChangeFace(AvatarEquipment face)
    {
        // On the first call face_ has no model yet, so DeleteModel returns at once.
        this.DeleteModel(this.face_);
        this.face_.parts_data_ = face.model_parts_list[0];
        // SetModelData parents the face to its locator in the current body. That locator is null
        // until a body exists, and ChangeBody reattaches the face afterwards.
        this.face_.model = GameObject.Instantiate(face.model_parts_list[0].model);
        this.SetModelData(this.face_);
        if (null != this.CreateFaceEvent)
        {
            this.CreateFaceEvent(this.face_.model);
        }
    }

    public void ChangeHair(AvatarEquipment hair)
    {
        this.SetParts(hair);
    }

    public void ShowWeapon(bool is_show)
    {
        this.model_data_list_.ForEach(model_data =>
        {
            if (model_data.parts_data_.type == ModelType.kWeapon)
            {
                model_data.model.gameObject.SetActive(is_show);
            }
        });
    }

	public void SetDefaultHairData( AvatarEquipment hair )
	{
		this.default_hair_ = hair;
	}

    /// <summary>
    /// Renderer.materials yields this renderer's own material instances, so the "_Alpha" value does
    /// not reach other objects that share the source material.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        foreach (Renderer r in this.renderer_list_)
        {
            foreach (Material m in r.materials)
            {
                m.SetFloat("_Alpha", alpha);
            }
        }
    }

    public void SetZWrite(bool enable)
    {
        foreach (Renderer r in this.renderer_list_)
        {
            foreach (Material m in r.materials)
            {
                m.SetInt("_ZWrite", enable ? 1 : 0);
            }
        }
    }

    //一致ロケータの探索
    private void FindLocator()
    {
        for (int i = 0; i < locator_path_list_.Length; ++i)
        {
            //名前が入ってない奴はnull
            if (string.IsNullOrEmpty(locator_path_list_[i]))
            {
                this.locator_list_[i] = null;
                continue;
            }
            // Transform.Find follows the slash-separated path down from the body root and yields
            // null if any step is missing, leaving that locator null.
            this.locator_list_[i] = this.body_.model.Find(locator_path_list_[i]);
        }
    }

    //ロケータから外す
    private void DetachLocator()
    {
        foreach (var model_data in this.model_data_list_)
        {
            this.DetachLocator(model_data.model);
        }
        this.DetachLocator(this.face_.model);
    }

    private void DetachLocator(Transform model)
    {
        if (null == model)
        {
            return;
        }
        model.parent = null;
        model.localPosition = Vector3.zero;
        model.localRotation = Quaternion.identity;
        model.localScale = Vector3.one;
    }

    private void AttachLocator(ModelData model_data)
    {
        // The angle is set as a local rotation before SetParent with worldPositionStays false, so
        // it stays relative to the locator. A null locator leaves the part at the scene root.
        model_data.model.localEulerAngles = model_data.parts_data_.angle;
        model_data.model.SetParent(this.locator_list_[(int)model_data.parts_data_.locator], false);
    }

    //Rendererを追加
    private void AddRenderer(ModelData model_data)
    {
        foreach (var renderer in model_data.renderer_list)
        {
            // A renderer already in the list is not added again, so RemoveRenderer's single Remove
            // per renderer clears it fully.
            if (null == this.renderer_list_.Find(_r => { return _r == renderer; }))
            {
                this.renderer_list_.Add(renderer);
            }
        }
    }

    //Rendererを除外
    private void RemoveRenderer(ModelData model_data)
    {
        foreach (var renderer in model_data.renderer_list)
        {
            this.renderer_list_.Remove(renderer);
        }
    }

    /// <summary>
    /// モデルのデータ化
    /// </summary>
    private void SetModelData(ModelData model_data)
    {
        Utility.FindSetShader(model_data.model);
        // Renaming to the prefab's name drops the "(Clone)" suffix that Instantiate adds.
        model_data.model.name = model_data.parts_data_.model.name;
        this.AddRenderer(model_data);
        this.AttachLocator(model_data);
    }

    /// <summary>
    /// Does nothing when the holder has no model. Otherwise the delete event for its type is raised
    /// while the Transform is still alive, and hair entries also leave model_data_list_ here.
    /// Setting model to null through the property empties the holder's renderer list.
    /// </summary>
    private void DeleteModel(ModelData model_data)
    {
        if (null == model_data.model)
        {
            return;
        }
        switch (model_data.parts_data_.type)
        {
            case ModelType.kHair:
                if (null != DeleteHairEvent)
                {
                    DeleteHairEvent(model_data.model);
                }
                this.model_data_list_.Remove(model_data);
                break;
            case ModelType.kFace:
                if (null != DeleteFaceEvent)
                {
                    DeleteFaceEvent(this.face_.model);
                }
                break;
            case ModelType.kBody:
                if (null != DeleteBodyEvent)
                {
                    DeleteBodyEvent(this.body_.model);
                }
                break;
        }

        RemoveRenderer(model_data);
        Destroy(model_data.model.gameObject);
        model_data.model = null;
    }

    private void Awake()
    {
        this.transform_ = this.transform;
    }
}

/// <summary>
/// Pairs an instantiated model with its parts data and a snapshot of its renderers. Setting model
/// clears the list and refills it from GetComponentsInChildren, inactive children included, so the
/// list changes only when model is reassigned.
/// </summary>
[System.Serializable]
public class ModelData
{
    public Transform model
    {
        get { return this.model_; }
        set
        {
            this.model_ = value;
            this.renderer_list_.Clear();

            if (null == model_)
            {
                return;
            }
            var renderer = this.model_.GetComponentsInChildren<Renderer>(true);
            if (null != renderer && 0 != renderer.Length)
            {
                this.renderer_list_.AddRange(renderer);
            }
        }
    }


    public List<Renderer> renderer_list
    {
        get { return renderer_list_; }
    }

    public ModelPartsObject parts_data_ = null;
    private Transform model_ = null;
    private List<Renderer> renderer_list_ = new List<Renderer>();
    public ModelData(Transform in_model, ModelPartsObject in_parts_data)
    {
        this.model = in_model;
        this.parts_data_ = in_parts_data;
    }
}
