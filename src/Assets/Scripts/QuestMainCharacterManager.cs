/*
 * Spawns the main partner model in Awake from inspector-set equipment. It loads the CharacterCtrl
 * prefab from Resources, instantiates it, dresses it through its CharaController and places it at
 * the origin of partner_. It then registers the model, controller, parent and pat component in
 * slot 0 of QuestParamData.chara_ctr. A failed load or instantiate logs an error and leaves slot 0
 * untouched.
 */
using UnityEngine;


public class QuestMainCharacterManager : MonoBehaviour {

    [SerializeField]
    private AvatarEquipment seifuku_;
    [SerializeField]
    public AvatarEquipment hair_prefab_;
    [SerializeField]
    private AvatarEquipment face_prefab_;
    [SerializeField]
    private Transform partner_;
    [SerializeField]
    private PatCharacter partner_pat_;
    private CharaController chara_controller_;

    private GameObject chara_base_;
    private GameObject partner_chara_;

    private Transform eye_line_target_;

    private void _initialize()
    {
        chara_base_ = Resources.Load("prefabs/Character/CharacterCtrl", typeof(GameObject)) as GameObject;
    }

    private void _createModel()
    {
        _initialize();

        if (chara_base_ == null)
        {
            Debug.LogError("---- chara_base_ is null ----");
            return;
        }

        partner_chara_ = Object.Instantiate<GameObject>(chara_base_);
        if (partner_chara_ == null)
        {
            Debug.LogError("---- partner_chara_ is null ----");
            return;
        }

        chara_controller_ = partner_chara_.GetComponent<CharaController>();

        chara_controller_.SetDefaultHairData(hair_prefab_);
        chara_controller_.CreateModel(seifuku_, hair_prefab_, face_prefab_);
        chara_controller_.SetHeadTarget(eye_line_target_);


        partner_chara_.transform.SetParent(partner_.transform);
        partner_chara_.transform.localPosition = Vector3.zero;

        // Copies the root's layer to every active descendant, so the whole model shares one layer.
        _setLayerAllChildObject(partner_chara_,partner_chara_.layer);

        // The slot is fixed at 0 here, whereas QuestCtrl.createModel writes the slot it is given.
        QuestParamData.chara_ctr.chara_[0] = partner_chara_;
        QuestParamData.chara_ctr.chara_contrller_[0] = chara_controller_;
        QuestParamData.chara_ctr.partner_[0] = partner_;
        QuestParamData.chara_ctr.partner_pat_[0] = partner_pat_;
    }

    private void _setLayerAllChildObject(GameObject in_parent_obj, int in_layer_num)
    {
        var all_childs = in_parent_obj.GetComponentsInChildren<Transform>();
        if (all_childs.Length == 0)
        {
            return;
        }

        foreach (var child in all_childs)
        {
            child.gameObject.layer = in_layer_num;
        }
    }

    private void _nadenadeSuccess()
    {
        Debug.LogWarning("なでなで成功！");
    }

    /// <summary>
    /// Model creation runs in Awake, so it happens before this object's Start.
    /// </summary>
    private void Awake()
    {
        _createModel();
    }
}
