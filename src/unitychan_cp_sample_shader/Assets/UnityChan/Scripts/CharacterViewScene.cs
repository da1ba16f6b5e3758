/*
 * Test scene that builds a character through CharaController from equipment parts, then creates
 * one AnimLayerButton per AnimTestInfo entry inside a UITable. Keyboard keys switch between the
 * two bodies, turn head and eye look-at on or off, and aim both at the main camera or clear the
 * target. PlayAnim rebinds the Animator found under the controller before playing a state by name.
 * Layer buttons receive this scene and call ResetScroll after each toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterViewScene : MonoBehaviour 
{
    /// <summary>
    /// One layer name with its state names; each entry becomes a layer button with one state button
    /// per state.
    /// </summary>
    [System.Serializable]
    public class AnimTestInfo
    {
        public string layer_ = null;
        public List<string> states_ = new List<string>();
    }

    [SerializeField]
    private CharaController chara_controller_ = null;

    [SerializeField]
    private AvatarEquipment body_ = null;

    [SerializeField]
    private AvatarEquipment body2_ = null;

    [SerializeField]
    private AvatarEquipment hair_ = null;

    [SerializeField]
    private AvatarEquipment face_ = null;

    [SerializeField]
    private AvatarEquipment weapone_ = null;

    [SerializeField]
    private RuntimeAnimatorController anim_controller_ = null;

    [SerializeField]
    private AnimLayerButton layer_button_ = null;

    [SerializeField]
    private UITable table_ = null;

    /// <summary>
    /// Start creates one layer button for each entry in this list.
    /// </summary>
    private List<AnimTestInfo> anim_info_ = new List<AnimTestInfo>();

    private Animator animator_ = null;
    /// <summary>
    /// Finds the Animator lazily among the controller's children and caches it; while none exists
    /// it returns null and searches again on the next read.
    /// </summary>
    public Animator animator
    {
        get
        {
            if (null == animator_)
            {
                animator_ = chara_controller_.GetComponentInChildren<Animator>();
            }
            return animator_;
        }
    }

    [SerializeField]
    private LookatTargetViewMode view_ = null;

    public void Start()
    {
        chara_controller_.SetDefaultHairData(hair_);
        chara_controller_.CreateModel(body_, hair_, face_);
        chara_controller_.SetAnimatorController(anim_controller_);

        if (null != weapone_)
        {
            chara_controller_.SetParts(weapone_);
        }

        foreach (var info in anim_info_)
        {
            AnimLayerButton layer_button = Instantiate(layer_button_);
            layer_button.transform.SetParent(table_.transform, false);
            table_.Reposition();
            layer_button.Init(info, table_, this);
        }

        ResetScroll();
    }

    public void PlayAnim(string state)
    {
        // Rebind resets the animator to its bound defaults before the new state plays.
        if (null != animator)
            animator.Rebind();
        chara_controller_.PlayAnimation(state);
    }

    /// <summary>
    /// Empty; AnimLayerButton calls it after every toggle.
    /// </summary>
    public void ResetScroll()
    {
    }

    public void Update()
    {
        // Only one key is handled per frame, checked in the order A, S, D, F, Z, X.
        if (Input.GetKeyDown(KeyCode.A))
        {
            // 体 
            chara_controller_.ChangeBody(body_);
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            // ぬる体
            chara_controller_.ChangeBody(body2_);
        }
        else if (Input.GetKeyDown(KeyCode.D)) 
        {
            // 目 
            chara_controller_.LookHeadTarget(false);
            chara_controller_.LookEyeTarget(false);
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            // 目
            chara_controller_.LookHeadTarget(true);
            chara_controller_.LookEyeTarget(true);
        }
        else if (Input.GetKeyDown(KeyCode.Z))
        {
            // Head and eye both follow the main camera's transform; X clears both by passing null.
            chara_controller_.SetHeadTarget(Camera.main.transform);
            chara_controller_.SetEyeTarget(Camera.main.transform);
        }
        else if (Input.GetKeyDown(KeyCode.X))
        {
            chara_controller_.SetHeadTarget(null);
            chara_controller_.SetEyeTarget(null);
        }
    }

    public void ResetCamera()
    {
        view_.Reset();
    }
}
