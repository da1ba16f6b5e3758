/*
 * Runs a staged level-up popup for weapons, costumes, skills and weapon awakening, using one of
 * four serialized panels for each kind. The step-one initializers fill the panel with level, stat,
 * skill and icon data taken from the master data service, and they wire the buttons to caller
 * callbacks. The step-two methods hide that step-one block, show a confirmation with OK and
 * Cancel, and the step-three methods show before and after values. The step-one calls set the
 * shared fields _StepOne, Param, Icon, Grid and Center, which the later steps and ParamOff reuse,
 * so a step-one call must come first.
 */
using UnityEngine;
using WebClient.Struct;

public class WeaponLevelUpStepOne : MonoBehaviour
{
    /// <summary>
    /// Root of the weapon popup; its children Step_one, Step_two, Step_three, Param and PartnerItem
    /// are looked up by name, so renaming them in the prefab breaks these lookups.
    /// </summary>
    [SerializeField]
    GameObject _Weapon;

    [SerializeField]
    GameObject _Costume;

    [SerializeField]
    GameObject _Skill;

    /// <summary>
    /// Root of the awake popup; unlike the weapon and costume panels, its Param and PartnerItem sit
    /// under Step_one.
    /// </summary>
    [SerializeField]
    GameObject _Awake;

    public enum DispState
    {
        Weapon,
        Costume,
        Skill,
        Awake
    }

    /// <summary>
    /// Param and Icon point at the blocks of the panel most recently initialized; ParamOff hides
    /// them, and they stay null until a step-one initializer has run.
    /// </summary>
    GameObject Param;
    GameObject Icon;

    /// <summary>
    /// ParamSet fills Grid and Center from the current _StepOne, so they are only valid after
    /// _StepOne has been assigned.
    /// </summary>
    GameObject Grid;
    GameObject Center;

    /// <summary>
    /// _StepOne is hidden by every step-two method, so calling a step-two method before any
    /// step-one initializer fails on a null field.
    /// </summary>
    GameObject _StepOne;
    GameObject _StepTwo;

    /// <summary>
    /// Shown in the Center label only when the skill flag is true; otherwise the label keeps the
    /// text it already has in the prefab.
    /// </summary>
    string skillLevelUpText = "強化ポイントを使用してスキルレベルを上げます。\n上げたいレベルのボタンを選択してください。";

    /// <summary>
    /// Step two builds its sentence as this prefix, then the point count, then a suffix; for
    /// example, 300 points with skill true gives 強化ポイントを300使用して followed by the rest of the skill
    /// text.
    /// </summary>
    string skillLevelUpText2_Before = "強化ポイントを";

    string skillLevelUpText2_After = "使用して\nスキルレベルを上げます。\nよろしいですか？";

    int _point;

    /// <summary>
    /// A level button's click handler writes its cost here just before it calls the caller's
    /// callback, so that callback can read Point to learn which cost was chosen.
    /// </summary>
    public int Point
    {
        get
        {
            return _point;
        }
        set
        {
            _point = value;
        }
    }

    // 武器のレベルアップ
    public void InitializeWeapon(WebClient.Struct.WeaponData _data, int rainforcePoint , bool skill, System.Action env)
    {
        // The master entry provides characterId and rarity for the icon; the two master tables are
        // used to resolve the skill names below.
        MasterCharacterWeaponsData _tmpMaster = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponId];
        MasterSkillLevelUps _tmpMasteSkillsLvUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
        MasterSkills _tmpMasterSkills = GameSystem.instance.master_data_service.masterSkills;

        _Weapon.SetActive(true);

        _StepOne = _Weapon.transform.FindChild("Step_one").gameObject;

        _StepOne.SetActive(true);

        // Called right after _StepOne is assigned because it looks up Grid and Center under it.
        ParamSet();
        Param = _Weapon.transform.FindChild("Param").gameObject;
        Icon = _Weapon.transform.FindChild("PartnerItem").gameObject;


        Param.SetActive(true);
        Icon.SetActive(true);

        Transform _level = Param.transform.FindChild("Level");         //  レベルのデータ
        _level.FindChild("NowLevel").GetComponent<UILabel>().text = _data.weaponLevel.ToString();
        _level.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.weaponMaxLv.ToString();

        Param.transform.FindChild("Attack").FindChild("Num").GetComponent<UILabel>().text = Common.CharaParamUtility.AttackParam(_data.weaponId, _data.weaponLevel).ToString(); //  ステータス(攻撃力)データ

        Transform _skill = Param.transform.FindChild("Skill");     //  スキルのデータ

        // An id of zero or less means the slot is empty, and the Skill1 row is left as the prefab
        // has it. Otherwise the level-up entry gives a skillId and a level, and the skillId
        // indexes the skill master to get the name.
        if (_data.skillLvUpId1 > 0)
        {
            SetSkillData(_skill.FindChild("Skill1"), _tmpMasterSkills[_tmpMasteSkillsLvUps[_data.skillLvUpId1].skillId].skillName, _tmpMasteSkillsLvUps[_data.skillLvUpId1].level.ToString());
        }

        if (_data.skillLvUpId2 > 0)
        {
            SetSkillData(_skill.FindChild("Skill2"), _tmpMasterSkills[_tmpMasteSkillsLvUps[_data.skillLvUpId2].skillId].skillName, _tmpMasteSkillsLvUps[_data.skillLvUpId2].level.ToString());
        }

        Icon.GetComponent<Common.ItemIcon>().chanageIcon(Common.ItemIcon.ItemCategory.Weapon, _data.weaponId, _data.weaponLevel, _data.evolution, _tmpMaster.characterId, _tmpMaster.rarity);

        // The Center label is always made visible, but its text is replaced only when skill is
        // true.
        Center.transform.FindChild("Label").gameObject.SetActive(true);

        if (skill)
        {
            Center.transform.FindChild("Label").GetComponent<UILabel>().text = skillLevelUpText;
        }

        // Each button shows WeaponExp for a target level: current plus 1, current plus 5, and the
        // max level. For example, level 10 with max 50 shows WeaponExp(11), WeaponExp(15) and
        // WeaponExp(50). The plus-5 target is not compared with weaponMaxLv.
        ButtonSet(Grid.transform.FindChild("LevelUp_one"), "1", Common.CharaParamUtility.WeaponExp(_data.weaponLevel + 1), env);

        ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5", Common.CharaParamUtility.WeaponExp(_data.weaponLevel + 5), env);

        ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", Common.CharaParamUtility.WeaponExp(_data.weaponMaxLv), env);

    }

    /// <summary>
    /// 武器の神化初期化
    /// </summary>
    public void InitializeAwake(WebClient.Struct.WeaponListData _data, System.Action OnClose, System.Action OnOK)
    {
        // Same filling as InitializeWeapon, except the weapon fields are read through
        // _data.weaponData.
        MasterCharacterWeaponsData _tmpMaster = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponData.weaponId];
        MasterSkillLevelUps _tmpMasteSkillsLvUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
        MasterSkills _tmpMasterSkills = GameSystem.instance.master_data_service.masterSkills;


        _Awake.SetActive(true);
        _StepOne = _Awake.transform.FindChild("Step_one").gameObject;

        _StepOne.SetActive(true);

        ParamSet();
        Param = _Awake.transform.FindChild("Step_one").FindChild("Param").gameObject;
        Icon = _Awake.transform.FindChild("Step_one").FindChild("PartnerItem").gameObject;


        Param.SetActive(true);
        Icon.SetActive(true);

        Transform _level = Param.transform.FindChild("Level");         //  レベルのデータ
        _level.FindChild("NowLevel").GetComponent<UILabel>().text = _data.weaponData.weaponLevel.ToString();
        _level.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.weaponData.weaponMaxLv.ToString();



        Param.transform.FindChild("Attack").FindChild("Num").GetComponent<UILabel>().text = Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId,_data.weaponData.weaponLevel).ToString(); //  ステータス(攻撃力)データ

        Transform _skill = Param.transform.FindChild("Skill");     //  スキルのデータ

        if (_data.weaponData.skillLvUpId1 > 0)
        {
            SetSkillData(_skill.FindChild("Skill1"), _tmpMasterSkills[_tmpMasteSkillsLvUps[_data.weaponData.skillLvUpId1].skillId].skillName, _tmpMasteSkillsLvUps[_data.weaponData.skillLvUpId1].level.ToString());
        }

        if (_data.weaponData.skillLvUpId2 > 0)
        {
            SetSkillData(_skill.FindChild("Skill2"), _tmpMasterSkills[_tmpMasteSkillsLvUps[_data.weaponData.skillLvUpId2].skillId].skillName, _tmpMasteSkillsLvUps[_data.weaponData.skillLvUpId2].level.ToString());
        }

        Icon.GetComponent<Common.ItemIcon>().chanageIcon(Common.ItemIcon.ItemCategory.Weapon, _data.weaponData.weaponId, _data.weaponData.weaponLevel, _data.weaponData.evolution, _tmpMaster.characterId, _tmpMaster.rarity);

        Center.transform.FindChild("Label").gameObject.SetActive(true);

        // This panel has no level buttons; Cancel and OK in the step-one grid call the caller's
        // actions directly. EventDelegate.Set replaces the handler list, so initializing again
        // does not stack handlers.
        EventDelegate.Set(Grid.transform.FindChild("Cancel").GetComponent<UIButton>().onClick, () => { OnClose.Invoke(); });

        EventDelegate.Set(Grid.transform.FindChild("OK").GetComponent<UIButton>().onClick, () => { OnOK.Invoke(); });

    }


    // 衣装のレベルアップ
    public void InitializeCostume(WebClient.Struct.CostumeData _data,  bool skill , System.Action env)
    {
        // Costumes take their icon data from the costume master instead of the weapon master.
        MasterCharacterCostumeData _tmpMaster = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.costumeId];
        MasterSkillLevelUps _tmpMasteSkillsLvUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
        MasterSkills _tmpMasterSkills = GameSystem.instance.master_data_service.masterSkills;

        _Costume.SetActive(true);

        _StepOne = _Costume.transform.FindChild("Step_one").gameObject;

        _StepOne.SetActive(true);

        Param = _Costume.transform.FindChild("Param").gameObject;
        Icon = _Costume.transform.FindChild("PartnerItem").gameObject;

        Param.SetActive(true);
        Icon.SetActive(true);


        // ParamSet runs after Param is assigned here, but it only needs _StepOne, which is already
        // set.
        ParamSet();

        Transform _level = Param.transform.FindChild("Level");         //  レベルのデータ
        _level.FindChild("NowLevel").GetComponent<UILabel>().text = _data.costumeLevel.ToString();
        _level.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.costumeMaxLv.ToString();


        // Costumes show two stats, endurance and agility, both computed from costumeId and the
        // current level.
        Param.transform.FindChild("gard").FindChild("Num").GetComponent<UILabel>().text =  Common.CharaParamUtility.EnduranceParam(_data.costumeId, _data.costumeLevel).ToString();       //  耐久
        Param.transform.FindChild("agility").FindChild("Num").GetComponent<UILabel>().text = Common.CharaParamUtility.AgilityParam(_data.costumeId, _data.costumeLevel).ToString();      //  俊敏

        
        Transform _skill = Param.transform.FindChild("Skill");     //  スキルのデータ

        if (_data.skillLvUpId1 > 0 )
        {
            SetSkillData(_skill.FindChild("Skill1"), _tmpMasterSkills[_tmpMasteSkillsLvUps[_data.skillLvUpId1].skillId].skillName, _tmpMasteSkillsLvUps[_data.skillLvUpId1].level.ToString());
        }

        if (_data.skillLvUpId2 > 0)
        {
            SetSkillData(_skill.FindChild("Skill2"), _tmpMasterSkills[_tmpMasteSkillsLvUps[_data.skillLvUpId2].skillId].skillName, _tmpMasteSkillsLvUps[_data.skillLvUpId2].level.ToString());
        }

        // Evolution is passed as 0 because costume data supplies no evolution value here.
        Icon.GetComponent<Common.ItemIcon>().chanageIcon(Common.ItemIcon.ItemCategory.Costume, _data.costumeId, _data.costumeLevel, 0, _tmpMaster.characterId, _tmpMaster.rarity);
        
        Center.transform.FindChild("Label").gameObject.SetActive(true);

        if (skill)
        {
            Center.transform.FindChild("Label").GetComponent<UILabel>().text = skillLevelUpText;
        }

        // The costume button costs use the same WeaponExp function as weapons, fed with costume
        // levels.
        ButtonSet(Grid.transform.FindChild("LevelUp_one"), "1", Common.CharaParamUtility.WeaponExp(_data.costumeLevel + 1), env);

        ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5", Common.CharaParamUtility.WeaponExp(_data.costumeLevel + 5), env);

        ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", Common.CharaParamUtility.WeaponExp(_data.costumeMaxLv), env);

        _StepOne.SetActive(true);
    }

    // 武器のレベルアップ確認
    public void InitializeWeaponStepTwo(bool skill, int point, System.Action OnOK, System.Action OnClose)
    {
        // Hides whichever step-one block was initialized last but shows the weapon panel's
        // Step_two, so this should follow InitializeWeapon.
        _StepOne.SetActive(false);
        _StepTwo = _Weapon.transform.FindChild("Step_two").gameObject;

        UILabel _sentence = _StepTwo.transform.FindChild("Label").GetComponent<UILabel>();

        // The point count follows the prefix directly; the suffix chosen by skill finishes the
        // sentence.
        _sentence.text = skillLevelUpText2_Before + point.ToString();

        if (skill)
        {
            _sentence.text += skillLevelUpText2_After;
        }
        else
        {
            _sentence.text += "武器のレベルの強化を行います。\nよろしいですか？";
        }

        // InitializeSteptwo works on the _StepTwo field assigned above; the object passed in is
        // the same child.
        InitializeSteptwo(_Weapon.transform.FindChild("Step_two").gameObject, OnOK, OnClose);
    }



    // 衣装のレベルアップ確認
    public void InitializeCostumeStepTwo(bool skill, int point, System.Action OnOK, System.Action OnClose)
    {
        _StepOne.SetActive(false);
        _StepTwo = _Costume.transform.FindChild("Step_two").gameObject;

        UILabel _sentence = _StepTwo.transform.FindChild("Label").GetComponent<UILabel>();

        _sentence.text = skillLevelUpText2_Before + point.ToString();

        if (skill)
        {
            _sentence.text += skillLevelUpText2_After;
        }
        else
        {
            _sentence.text += "衣装のレベルの強化を行います。\nよろしいですか？";
        }

        InitializeSteptwo(_Costume.transform.FindChild("Step_two").gameObject, OnOK, OnClose);
    }

    // 武器の神化確認
    public void InitializeWeaponStepTwo(string icon_name,int havenum,int num, System.Action OnOK, System.Action OnClose)
    {
        _StepOne.SetActive(false);
        _StepTwo = _Awake.transform.FindChild("Step_two").gameObject;

        _StepTwo.transform.FindChild("Num").GetComponent<UILabel>().text = num.ToString();
        _StepTwo.transform.FindChild("HaveNum").GetComponent<UILabel>().text = havenum.ToString();
        _StepTwo.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = icon_name;

        InitializeSteptwo(_Awake.transform.FindChild("Step_two").gameObject, OnOK, OnClose);
    }


    // 武器のレベルアップ成功
    public void InitializeWeaponStepThree(string icon_name, int old_param1, int new_param1, int param1_max, int old_param2, int new_param2, int param2_max, int old_powerup, int new_powerup)
    {
        // Activates the panel and its Step_three child without hiding Step_one or Step_two; hiding
        // those is left to the caller.
        _Weapon.SetActive(true);
        _Weapon.transform.FindChild("Step_three").gameObject.SetActive(true);
        Transform _tmp = _Weapon.transform.FindChild("Step_three");

        Transform _base = _tmp.transform.FindChild("Param").FindChild("Base");

        Transform _base_img = _tmp.transform.FindChild("Icon").FindChild("Base");
        _base_img.FindChild("Icon").GetComponent<UISprite>().spriteName = icon_name;

        Transform _line1 = _base.FindChild("Line1");
        Transform _line2 = _base.FindChild("Line2");
        Transform _line3 = _base.FindChild("Line3");

        // Passing -1 as the max for the power-up line skips the Max badge check for it.
        StepThreeSetLabel(_line1, old_param1, new_param1, param1_max);
        StepThreeSetLabel(_line2, old_param2, new_param2, param2_max);
        StepThreeSetLabel(_line3, old_powerup, new_powerup, -1);

    }

    /// <summary>
    /// 衣装のレベルレップ成功
    /// </summary>
    public void InitializeCostumeStepThree(string icon_name, int old_param1, int new_param1, int param1_max, int old_param2, int new_param2, int param2_max, int old_param3, int new_param3, int max_param3, int old_powerup, int new_powerup)
    {
        _Costume.SetActive(true);
        _Costume.transform.FindChild("Step_three").gameObject.SetActive(true);
        Transform _tmp = _Costume.transform.FindChild("Step_three");

        Transform _base = _tmp.transform.FindChild("Param").FindChild("Base");

        Transform _base_img = _tmp.transform.FindChild("Icon").FindChild("Base");
        _base_img.FindChild("Icon").GetComponent<UISprite>().spriteName = icon_name;

        Transform _line1 = _base.FindChild("Line1");
        Transform _line2 = _base.FindChild("Line2");
        Transform _line3 = _base.FindChild("Line3");

        StepThreeSetLabel(_line1, old_param1, new_param1, param1_max);
        StepThreeSetLabel(_line2, old_param2, new_param2, param2_max);
        StepThreeSetLabel(_line3, old_param3, new_param3, max_param3);
        // Costumes have three stat lines, so the power-up value moves to a fourth line.
        StepThreeSetLabel(_base.FindChild("Line4"), old_powerup, new_powerup, -1);

    }

    /// <summary>
    /// スキルのレベルアップ成功
    /// </summary>
    public void InitializeSkillStepThree(string icon_name, int old_param1, int new_param1, int param1_max, int old_param2, int new_param2, int param2_max, int old_powerup, int new_powerup)
    {
        _Skill.SetActive(true);
        _Skill.transform.FindChild("Step_three").gameObject.SetActive(true);
        Transform _tmp = _Skill.transform.FindChild("Step_three");

        Transform _base = _tmp.transform.FindChild("Param").FindChild("Base");

        Transform _base_img = _tmp.transform.FindChild("Icon").FindChild("Base");
        _base_img.FindChild("Icon").GetComponent<UISprite>().spriteName = icon_name;

        Transform _line1 = _base.FindChild("Line1");
        Transform _line2 = _base.FindChild("Line2");
        Transform _line3 = _base.FindChild("Line3");

        StepThreeSetLabel(_line1, old_param1, new_param1, param1_max);
        StepThreeSetLabel(_line2, old_param2, new_param2, param2_max);
        StepThreeSetLabel(_line3, old_powerup, new_powerup, -1);

    }

    /// <summary>
    /// 武器のかみか成功
    /// </summary>
    public void InitializeAwakeStepThree(string icon_name, int old_param1, int new_param1, int param1_max, int old_param2, int new_param2, int param2_max, int old_powerup, int new_powerup)
    {
        _Awake.SetActive(true);
        _Awake.transform.FindChild("Step_three").gameObject.SetActive(true);
        Transform _tmp = _Awake.transform.FindChild("Step_three");

        Transform _base = _tmp.transform.FindChild("Param").FindChild("Base");

        Transform _base_img = _tmp.transform.FindChild("Icon").FindChild("Base");
        _base_img.FindChild("Icon").GetComponent<UISprite>().spriteName = icon_name;

        Transform _line1 = _base.FindChild("Line1");
        Transform _line2 = _base.FindChild("Line2");
        Transform _line3 = _base.FindChild("Line3");


        // Line1 only shows the Max badge when the new value reaches the max; its before, after and
        // difference labels are not written.
        if (new_param1 == param1_max)
        {
            _line1.FindChild("Max").gameObject.SetActive(true);
        }

        StepThreeSetLabel(_line2, old_param2, new_param2, param2_max);
        StepThreeSetLabel(_line3, old_powerup, new_powerup, -1);

    }

    /// <summary>
    /// Writes the before and after values and their signed difference, and shows the Max badge when
    /// the new value equals max_param, with -1 turning that check off. For example, 120 to 150
    /// gives (+30), 150 to 120 gives (-30), and equal values give (+0).
    /// </summary>
    void StepThreeSetLabel(Transform Line, int old_param, int new_param, int max_param)
    {
        Line.FindChild("before").GetComponent<UILabel>().text = old_param.ToString();
        Line.FindChild("After").GetComponent<UILabel>().text = new_param.ToString();

        string plus_ = "(+";

        // For negative differences the "+" is dropped because int.ToString already supplies the
        // minus sign.
        if (new_param - old_param < 0)
        {
            plus_ = "(";
        }

        Line.FindChild("UpNum").GetComponent<UILabel>().text = plus_ + (new_param - old_param).ToString() + ")";

        // The badge is only ever switched on, never off, so a line reused for a later display
        // keeps a badge shown earlier.
        if (max_param != -1)
        {
            if (new_param == max_param)
            {
                Line.FindChild("Max").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the parameter and icon blocks of the panel most recently initialized.
    /// </summary>
    public void ParamOff()
    {
        Param.SetActive(false);
        Icon.SetActive(false);
    }

    /// <summary>
    /// Shows _StepTwo and binds its Grid buttons. The step_two argument is not read; everything
    /// goes through the _StepTwo field, which callers set first. Set replaces earlier handlers, so
    /// the buttons never fire twice.
    /// </summary>
    void InitializeSteptwo(GameObject step_two, System.Action OnOK, System.Action OnClose)
    {
        _StepTwo.SetActive(true);
        Transform _sentence = _StepTwo.transform.FindChild("Label");

        EventDelegate.Set(_StepTwo.transform.FindChild("Grid").FindChild("Cancel").GetComponent<UIButton>().onClick, () => { OnClose.Invoke(); });

        EventDelegate.Set(_StepTwo.transform.FindChild("Grid").FindChild("OK").GetComponent<UIButton>().onClick, () => { OnOK.Invoke(); });

    }

    /// <summary>
    /// Writes a skill row's name and level text; callers pass the level already converted to a
    /// string.
    /// </summary>
    void SetSkillData(Transform _data, string sentence, string lv)
    {
        _data.FindChild("Sentence").GetComponent<UILabel>().text = sentence;
        _data.FindChild("Level").GetComponent<UILabel>().text = lv;
    }

    /// <summary>
    /// Grid holds the level or confirm buttons and Center holds the explanation label of the
    /// current step one.
    /// </summary>
    void ParamSet()
    {
        Grid = _StepOne.transform.FindChild("Grid").gameObject;

        Center = _StepOne.transform.FindChild("Center").gameObject;
    }

    /// <summary>
    /// Shows the cost and a caption built from name, for example 5 becomes 5レベル上げる. The click
    /// lambda captures this call's point, so each button keeps its own cost. On a click it stores
    /// that cost in Point and then calls env, which may be null.
    /// </summary>
    void ButtonSet(Transform btn, string name, int point, System.Action env)
    {
        
        btn.FindChild("Num").GetComponent<UILabel>().text = point.ToString();
        btn.FindChild("Label").GetComponent<UILabel>().text = name + "レベル上げる";

        EventDelegate.Set(btn.GetComponent<UIButton>().onClick, () => 
            {
                Point = point;
                if(env != null)
                    env.Invoke();
            });

        
       
    }

}
