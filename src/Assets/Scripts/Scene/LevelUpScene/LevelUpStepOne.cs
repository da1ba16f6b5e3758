/*
 * Drives a three-stage level-up dialog for a weapon or costume, covering plain level
 * reinforcement, skill level-up and awakening. Step one fills the chosen panel with the item's
 * icon, level, stats and skills, and wires 1-level, 5-level and to-max buttons. A click stores the
 * cost in Point and the level count in LvUpNum, then calls the caller's callback. Step two hides
 * step one, previews the result and wires OK and Cancel; step three shows before and after values
 * from level-up result data. Step-one calls must come first, because they set the _StepOne, Param,
 * Icon, Grid and Center fields that later steps and ParamOff reuse.
 */
using UnityEngine;
using System;
using Common;
using Common.Struct;
using Modal;

public class LevelUpStepOne : MonoBehaviour
{
	/// <summary>
	/// The members match the four panel fields below.
	/// </summary>
	public enum DispState
	{
		Weapon,
		Costume,
		Skill,
		Awake
	}
	/// <summary>
	/// Root panels, one per mode. Each Initialize method activates one of them and looks up its
	/// children by fixed names such as Step_one, Step_two, Step_three, Param and Grid. Renaming a
	/// child in the scene makes that lookup return null, and the next member access then throws.
	/// </summary>
	[SerializeField] GameObject _Weapon;
	[SerializeField] GameObject _Costume;
	[SerializeField] GameObject _Skill;
	[SerializeField] GameObject _Awake;
	/// <summary>
	/// Cached from the active panel by the step-one methods and reused by step two and ParamOff.
	/// They stay null until a step-one method has run.
	/// </summary>
	GameObject Param;
	GameObject Icon;
	GameObject Grid;
	GameObject Center;
	GameObject _StepOne;
	GameObject _StepTwo;
	/// <summary>
	/// _point holds the cost of the last clicked level-up button and _LvUpNum its level count. Both
	/// are written only inside the button click handlers.
	/// </summary>
	int _point;
	int _LvUpNum;
	/// <summary>
	/// Keeps the item count passed to InitializeAwake so that InitializeAwakeStepTwo can show it
	/// again; it is 0 if InitializeAwake has not run.
	/// </summary>
	int _ItemValue;
	/// <summary>
	/// Step-one center text, used only when skill is true. Otherwise the label is activated but
	/// keeps whatever text it already had.
	/// </summary>
	string skillLevelUpText = "強化ポイントを使用してスキルレベルを上げます。\n上げたいレベルのボタンを選択してください。";
	/// <summary>
	/// Prefix that opens the step-two confirmation label; the point count is appended after it.
	/// </summary>
	string skillLevelUpText2_Before = "強化ポイントを";

	/// <summary>
	/// Set by ButtonSet's click handler to the clicked button's cost, before the callback runs.
	/// </summary>
	public int Point
	{
		get{
			return _point;
		}
		set{
			_point = value;
		}
	}
	/// <summary>
	/// Read-only from outside. Callers read it inside or after the env callback, when the click
	/// handler has already written it.
	/// </summary>
	public int LvUpNum{
		get{ return _LvUpNum;}
	}
	/// <summary>
	/// Step one for a weapon. It shows the icon, current and max level, attack and up to two
	/// skills, then sets the three level-up buttons. In skill mode the costs come from skill
	/// level-up entries; otherwise they are reinforcement costs. reinforcePoint decides which
	/// buttons are enabled, and env runs after a click has stored Point and LvUpNum.
	/// </summary>
	public void InitializeWeapon(WebClient.Struct.WeaponListData _data,int reinforcePoint,bool skill,Action env)
	{

		this._Weapon.SetActive(true);
		_StepOne = this._Weapon.transform.FindChild("Step_one").gameObject;
		_StepOne.SetActive(true);
		// ParamSet reads Grid and Center from _StepOne, so it must follow the _StepOne assignment
		// above. Both are used further down for the label and the buttons.
		ParamSet();
		Param = this._StepOne.transform.FindChild("Param").gameObject;
		Icon = _Weapon.transform.FindChild("ItemIcon").gameObject;

		ItemIcon script = Icon.GetComponent<ItemIcon>();
		// The master weapon entry supplies the character id and rarity that the icon needs.
		MasterCharacterWeaponsData WeaponData = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponData.weaponId];
		script.chanageIcon(ItemIcon.ItemCategory.Weapon,_data.weaponData.weaponId,_data.weaponData.weaponLevel,_data.weaponData.evolution,WeaponData.characterId,WeaponData.rarity);
		script.setShadow(false);
		Param.SetActive(true);
		Icon.SetActive(true);

		//----------------
		Transform block = Param.transform.FindChild("Level");
		block.FindChild("NowLevel").GetComponent<UILabel>().text = _data.weaponData.weaponLevel.ToString();
		block.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.weaponData.weaponMaxLv.ToString();
		//----------------
		UILabel num = Param.transform.FindChild("Attack").FindChild("Num").GetComponent<UILabel>();
		int attack = Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId,_data.weaponData.weaponLevel);
		num.text = attack.ToString();
		//----------------
		MasterSkills master_skill = GameSystem.instance.master_data_service.masterSkills;
		MasterSkillLevelUps master_sLvUp = GameSystem.instance.master_data_service.masterSkillLevelUps;
		Transform skillParam = this.Param.transform.FindChild("Skill");
		bool dispOn = false;
		// An id of zero or less means the slot is empty and its row is hidden. The Skill block as
		// a whole is shown only if at least one slot holds a skill.
		if(_data.weaponData.skillLvUpId1 > 0)
		{
			dispOn = true;
			int id = master_sLvUp[_data.weaponData.skillLvUpId1].skillId;
			int lv = master_sLvUp[_data.weaponData.skillLvUpId1].level;
			SetSkillData(skillParam.FindChild("Skill1"),master_skill[id].skillName,lv.ToString());
		}
		else
		{
			skillParam.FindChild("Skill1").gameObject.SetActive(false);
		}
		if (_data.weaponData.skillLvUpId2 > 0) {
			dispOn = true;
			int id = master_sLvUp [_data.weaponData.skillLvUpId2].skillId;
			int lv = master_sLvUp [_data.weaponData.skillLvUpId2].level;
			SetSkillData (skillParam.FindChild ("Skill2"), master_skill [id].skillName, lv.ToString ());
		}
		else
		{
			skillParam.FindChild("Skill2").gameObject.SetActive(false);
		}
		skillParam.gameObject.SetActive(dispOn);

		// The center label is always shown; its text is replaced only in skill mode.
		Center.transform.FindChild("Label").gameObject.SetActive(true);

		if(skill)
		{
			Center.transform.FindChild("Label").GetComponent<UILabel>().text = skillLevelUpText;
		}

		//---------------強化ボタン
		int Lv = _data.weaponData.weaponLevel;
		// Values shown as point costs come from the exp table at the target level. For level 12
		// these are WeaponExp(13) for one level, WeaponExp(17) for five, and WeaponExp(maxLv) for
		// the max button. Skill mode overwrites them below.
		int onepoint = Common.CharaParamUtility.WeaponExp(Lv+1);
		int fivepoint = Common.CharaParamUtility.WeaponExp(Lv+5);
		int subpoint = Common.CharaParamUtility.WeaponExp(_data.weaponData.weaponMaxLv);
		if(skill)//スキル用処理
		{
			// Skill mode reads only slot 1 and treats level 10 as the cap. The cost for n levels
			// is the needReinforcePoint of the entry n ids above the current one. Example: a skill
			// at level 3 with id 40 reads entry 40 for one level, entry 45 for five, and entry 47
			// for max, since 10 - 3 = 7.
			int SkillLevel = master_sLvUp [_data.weaponData.skillLvUpId1].level;
			onepoint = master_sLvUp [_data.weaponData.skillLvUpId1].needReinforcePoint;
			ButtonSet(Grid.transform.FindChild("LevelUp_one"),"1Lv",onepoint,()=>
				{	
					_LvUpNum = 1;
					env();
				},reinforcePoint >= onepoint);
			// Five levels fit only while the skill level is 5 or lower. Otherwise the button shows
			// 0 and is disabled, but it still gets a handler, which replaces any handler left from
			// an earlier call.
			if(10 - SkillLevel >= 5)
			{
				fivepoint = master_sLvUp [_data.weaponData.skillLvUpId1 + 5].needReinforcePoint;
				ButtonSet(Grid.transform.FindChild("LevelUp_five"),"5Lv",fivepoint,()=>
					{
						_LvUpNum = 5;
						env();	
					},reinforcePoint >= fivepoint);
			}
			else
			{
				ButtonSet(Grid.transform.FindChild("LevelUp_five"),"5Lv",0,()=>
					{
						_LvUpNum = 5;
						env();
					},false);
			}
			// At level 10 the max button is disabled and shows a cost of 0.
			if(SkillLevel < 10)
			{
				subpoint = master_sLvUp [_data.weaponData.skillLvUpId1 + (10 - SkillLevel)].needReinforcePoint;
				ButtonSet(Grid.transform.FindChild("LevelUp_max"),"最大まで",subpoint,()=>
					{
						_LvUpNum = 10-SkillLevel;
						env();
					},reinforcePoint >= subpoint);
			}
			else
			{
				ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", 0, () =>
					{
						_LvUpNum = 10-SkillLevel;
						env();
					}, false);
			}
		}
		else//強化用処理
		{
			// Each button is enabled only when the points cover its cost and the target level
			// stays within the max. Example: at level 18 of max 20, the 5Lv button is disabled
			// because 23 > 20, and the max button stores 2 as LvUpNum.
			ButtonSet(Grid.transform.FindChild("LevelUp_one"),"1Lv",onepoint,()=>
				{	
					_LvUpNum = 1;
					env();
				},(reinforcePoint >= onepoint && !(_data.weaponData.weaponLevel + 1 > _data.weaponData.weaponMaxLv)));
			ButtonSet(Grid.transform.FindChild("LevelUp_five"),"5Lv",fivepoint,()=>
				{
					_LvUpNum = 5;
					env();	
				},(reinforcePoint >= fivepoint && !(_data.weaponData.weaponLevel + 5 > _data.weaponData.weaponMaxLv)));
			ButtonSet(Grid.transform.FindChild("LevelUp_max"),"最大まで",subpoint,()=>
				{
					_LvUpNum = _data.weaponData.weaponMaxLv - _data.weaponData.weaponLevel;
					env();
				},(reinforcePoint >= subpoint && _data.weaponData.weaponLevel < _data.weaponData.weaponMaxLv));
		}
	}
	/// <summary>
	/// Step one for awakening. It builds a ParamData with attack, levels and up to two skill
	/// entries. That data, the icon, the item counts and the OK and Close callbacks all go to the
	/// AwakeCtrl on the awake panel.
	/// </summary>
	public void InitializeAwake(WebClient.Struct.WeaponListData _data,int value, Action OnClose, Action OnOK)
	{
		_Awake.SetActive(true);
		AwakeCtrl AwakeScript = _Awake.GetComponent<AwakeCtrl>();
		MasterSkills master_skill = GameSystem.instance.master_data_service.masterSkills;
		MasterSkillLevelUps master_sLvUp = GameSystem.instance.master_data_service.masterSkillLevelUps;
		MasterCharacterWeapons master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons;
		Awake_StepOneCtrl.ParamData AwakeParam = new Awake_StepOneCtrl.ParamData();
		AwakeParam.attack = Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId,_data.weaponData.weaponLevel);
		AwakeParam.nowLevel = _data.weaponData.weaponLevel;
		AwakeParam.maxLevel = _data.weaponData.weaponMaxLv;
		// An empty slot leaves its skillData entry exactly as ParamData created it.
		if (_data.weaponData.skillLvUpId1 > 0) {
			AwakeParam.skillData [0] = new Awake_StepOneCtrl.SkillData ();
			int id = master_sLvUp [_data.weaponData.skillLvUpId1].skillId;
			AwakeParam.skillData [0].skillId = id;
			AwakeParam.skillData [0].sentence = master_skill [id].skillName;
			AwakeParam.skillData [0].level = master_sLvUp [_data.weaponData.skillLvUpId1].level;
			AwakeParam.skillData [0].upParam = master_skill [id].description;
		}
		if (_data.weaponData.skillLvUpId2 > 0) {
			AwakeParam.skillData [1] = new Awake_StepOneCtrl.SkillData ();
			int id = master_sLvUp [_data.weaponData.skillLvUpId2].skillId;
			AwakeParam.skillData [1].skillId = id;
			AwakeParam.skillData [1].sentence = master_skill [id].skillName;
			AwakeParam.skillData [1].level = master_sLvUp [_data.weaponData.skillLvUpId2].level;
			AwakeParam.skillData [1].upParam = master_skill [id].description;
		}

		AwakeScript.StepOneEnable(true);
		AwakeScript.StepOneSetParam(AwakeParam);

		this._ItemValue = value;
		// The center shows the held count next to the evolution item and the amount of it
		// required.
		AwakeScript.StepOneSetCenter(value,_data.evolData.evolItemValue,_data.evolData.evolItem);
		AwakeScript.StepOneSetGrid(OnOK,OnClose);

		AwakeScript.StepOneSetItemIcon(_data.weaponData.weaponId,_data.weaponData.evolution,master_weapon[_data.weaponData.weaponId].characterId,master_weapon[_data.weaponData.weaponId].rarity);

	}

	/// <summary>
	/// Same flow as InitializeWeapon, for a costume. It shows guard and agility instead of attack
	/// and passes evolution 0 for the icon. Its reinforcement costs come from the same WeaponExp
	/// table.
	/// </summary>
	public void InitializeCostume(WebClient.Struct.CostumeListData _data,int reinforcePoint,bool skill,Action env)
	{
		this._Costume.SetActive(true);
		_StepOne = this._Costume.transform.FindChild("Step_one").gameObject;
		_StepOne.SetActive(true);
		Param = this._StepOne.transform.FindChild("Param").gameObject;
		Icon = this._Costume.transform.FindChild("ItemIcon").gameObject;


		ItemIcon script = Icon.GetComponent<ItemIcon>();
		MasterCharacterCostumeData master_costume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.costumeData.costumeId];
		script.chanageIcon(ItemIcon.ItemCategory.Costume,_data.costumeData.costumeId,_data.costumeData.costumeLevel,0,master_costume.characterId,master_costume.rarity);
		script.setShadow(false);


		Param.SetActive(true);
		Icon.SetActive(true);

		// Runs after Param is assigned, but _StepOne is the only field ParamSet needs, and that is
		// already set.
		ParamSet();
		//----------------
		Transform block = Param.transform.FindChild("Level");
		block.FindChild("NowLevel").GetComponent<UILabel>().text = _data.costumeData.costumeLevel.ToString();
		block.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.costumeData.costumeMaxLv.ToString();
		//----------------
		UILabel num = Param.transform.FindChild("gard").FindChild("Num").GetComponent<UILabel>();
		int gard = Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel);
		num.text = gard.ToString();
		UILabel num2 = Param.transform.FindChild("agility").FindChild("Num").GetComponent<UILabel>();
		int Param2 = Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel);
		num2.text = Param2.ToString();
		//----------------
		MasterSkills master_skill = GameSystem.instance.master_data_service.masterSkills;
		MasterSkillLevelUps master_sLvUp = GameSystem.instance.master_data_service.masterSkillLevelUps;
		Transform skillParam = this.Param.transform.FindChild("Skill");
		bool dispOn = false;
		if(_data.costumeData.skillLvUpId1 > 0)
		{
			dispOn = true;
			int id = master_sLvUp[_data.costumeData.skillLvUpId1].skillId;
			int lv = master_sLvUp[_data.costumeData.skillLvUpId1].level;
			SetSkillData(skillParam.FindChild("Skill1"),master_skill[id].skillName,lv.ToString());
		}
		else
		{
			skillParam.FindChild("Skill1").gameObject.SetActive(false);
		}
		if (_data.costumeData.skillLvUpId2 > 0) {
			dispOn = true;
			int id = master_sLvUp [_data.costumeData.skillLvUpId2].skillId;
			int lv = master_sLvUp [_data.costumeData.skillLvUpId2].level;
			SetSkillData (skillParam.FindChild ("Skill2"), master_skill [id].skillName, lv.ToString ());
		}
		else
		{
			skillParam.FindChild("Skill2").gameObject.SetActive(false);
		}
		skillParam.gameObject.SetActive(dispOn);

		Center.transform.FindChild("Label").gameObject.SetActive(true);

		if(skill)
		{
			Center.transform.FindChild("Label").GetComponent<UILabel>().text = skillLevelUpText;
		}


		//---------------強化ボタン
		int Lv = _data.costumeData.costumeLevel;
		int onepoint = Common.CharaParamUtility.WeaponExp(Lv+1);
		int fivepoint = Common.CharaParamUtility.WeaponExp(Lv+5);
		int subpoint = Common.CharaParamUtility.WeaponExp(_data.costumeData.costumeMaxLv);
		if(skill)
		{
			int SkillLevel = master_sLvUp [_data.costumeData.skillLvUpId1].level;
			onepoint = master_sLvUp [_data.costumeData.skillLvUpId1].needReinforcePoint;
			ButtonSet(Grid.transform.FindChild("LevelUp_one"),"1Lv",onepoint,()=>
				{	
					_LvUpNum = 1;
					env();
				},reinforcePoint >= onepoint);
			if(10 - SkillLevel >= 5)
			{
				fivepoint = master_sLvUp [_data.costumeData.skillLvUpId1 + 5].needReinforcePoint;
				ButtonSet(Grid.transform.FindChild("LevelUp_five"),"5Lv",fivepoint,()=>
					{
						_LvUpNum = 5;
						env();	
					},reinforcePoint >= fivepoint);
			}
			else
			{
				ButtonSet(Grid.transform.FindChild("LevelUp_five"),"5Lv",0,()=>
					{
						_LvUpNum = 5;
						env();
					},false);
			}
			if(SkillLevel < 10)
			{
				subpoint = master_sLvUp [_data.costumeData.skillLvUpId1 + (10 - SkillLevel)].needReinforcePoint;
				ButtonSet(Grid.transform.FindChild("LevelUp_max"),"最大まで",subpoint,()=>
					{
						_LvUpNum = 10-SkillLevel;
						env();
					},reinforcePoint >= subpoint);
			}
			else
			{
				// Disabled at level 10. The cost shown here is the reinforcement value computed
				// above, not a skill entry.
				ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", subpoint, () =>
					{
						_LvUpNum = 10-SkillLevel;
						env();
					}, false);
			}
		}
		else
		{
			ButtonSet(Grid.transform.FindChild("LevelUp_one"),"1Lv",onepoint,()=>
				{	
					_LvUpNum = 1;
					env();
				},(reinforcePoint >= onepoint && !(_data.costumeData.costumeLevel + 1 > _data.costumeData.costumeMaxLv)));
			ButtonSet(Grid.transform.FindChild("LevelUp_five"),"5Lv",fivepoint,()=>
				{
					_LvUpNum = 5;
					env();	
				},(reinforcePoint >= fivepoint && !(_data.costumeData.costumeLevel + 5 > _data.costumeData.costumeMaxLv)));
			ButtonSet(Grid.transform.FindChild("LevelUp_max"),"最大まで",subpoint,()=>
				{
					_LvUpNum = _data.costumeData.costumeMaxLv - _data.costumeData.costumeLevel;
					env();
				},(reinforcePoint >= subpoint && _data.costumeData.costumeLevel < _data.costumeData.costumeMaxLv));
		}
		_StepOne.SetActive(true);

	}
	/// <summary>
	/// Step two for a weapon; InitializeWeapon must run first. This method hides _StepOne and, in
	/// skill mode, the cached Param and Icon, then hands off to InitializeWeaponSkillStepTwo, which
	/// uses the stored _LvUpNum. Otherwise it previews level and attack after upNum levels; for
	/// example, level 10 with upNum 5 shows level 15 and AttackParam at 15.
	/// </summary>
	public void InitializeWeaponStepTwo(WebClient.Struct.WeaponListData _data,bool skill,int point,int upNum,Action OnOK,Action OnClose)
	{
		this._StepOne.SetActive(false);

		if (skill) {
			Param.SetActive (false);
			Icon.SetActive (false);
			InitializeWeaponSkillStepTwo (_data, point, OnOK, OnClose);
			return;
		}
		Icon = _Costume.transform.FindChild("ItemIcon").gameObject;
		MasterCharacterWeaponsData master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponData.weaponId];
		ItemIcon iconScript = Icon.GetComponent<ItemIcon>();
		iconScript.chanageIcon(ItemIcon.ItemCategory.Weapon,_data.weaponData.weaponId,_data.weaponData.weaponLevel,_data.weaponData.evolution,master_weapon.characterId,master_weapon.rarity);
		iconScript.setShadow(false);
		// Param is repointed to step two's Param. ParamSet still reads from _StepOne, so Grid and
		// Center keep step one's objects.
		_StepTwo = _Weapon.transform.FindChild("Step_two").gameObject;
		Param = _StepTwo.transform.FindChild("Param").gameObject;
		ParamSet();
		WeaponParamMgr ParamScript = Param.GetComponent<WeaponParamMgr>();
		ParamScript.SetBeforeLevel(_data.weaponData.weaponLevel,_data.weaponData.weaponMaxLv);
		ParamScript.SetBeforeAttack(Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId,_data.weaponData.weaponLevel));
		ParamScript.SetAfterLevel(_data.weaponData.weaponLevel + upNum,_data.weaponData.weaponMaxLv);
		ParamScript.SetAfterAttack(Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId,_data.weaponData.weaponLevel + upNum));
		UILabel label = _StepTwo.transform.FindChild("Label").GetComponent<UILabel>();
		// The label is the prefix, the point count and a line break, followed by the confirmation
		// sentence.
		label.text = skillLevelUpText2_Before + point.ToString() + "\n";
		label.text += "武器のレベルの強化を行います。\nよろしいですか？";
		InitializeSteptwo(_Weapon.transform.FindChild("Step_two").gameObject,OnOK,OnClose);
	}
	/// <summary>
	/// Same as the weapon step two but takes no level count. The after values use the _LvUpNum
	/// stored by the step-one click; _LvUpNum and LvUpNum read the same field. The point count
	/// stays on the same line as the rest of the sentence.
	/// </summary>
	public void InitializeCostumeStepTwo(WebClient.Struct.CostumeListData _data,bool skill,int point,Action OnOK,Action OnClose)
	{
		this._StepOne.SetActive(false);
		if (skill) {
			Param.SetActive (false);
			Icon.SetActive (false);
			InitializeCostumeSkillStepTwo (_data, point, OnOK, OnClose);
			return;
		}
		Icon = _Costume.transform.FindChild("ItemIcon").gameObject;
		MasterCharacterCostumeData master_costume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.costumeData.costumeId];
		ItemIcon iconScript = Icon.GetComponent<ItemIcon>();
		iconScript.chanageIcon(ItemIcon.ItemCategory.Costume,_data.costumeData.costumeId,_data.costumeData.costumeLevel,0,master_costume.characterId,master_costume.rarity);
		iconScript.setShadow(false);
		_StepTwo = _Costume.transform.FindChild("Step_two").gameObject;
		Param = _StepTwo.transform.FindChild("Param").gameObject;
		ParamSet();
		CostumeParamMgr ParamScript = Param.GetComponent<CostumeParamMgr>();
		ParamScript.SetBeforeLevel(_data.costumeData.costumeLevel,_data.costumeData.costumeMaxLv);
		ParamScript.SetBeforeGard(Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel));
		ParamScript.SetBeforeAgility(Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel));
		ParamScript.SetAfterLevel(_data.costumeData.costumeLevel + _LvUpNum,_data.costumeData.costumeMaxLv);
		ParamScript.SetAfterGard(Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel + LvUpNum));
		ParamScript.SetAfterAgility(Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel + LvUpNum));
		UILabel label = _StepTwo.transform.FindChild("Label").GetComponent<UILabel>();
		label.text = skillLevelUpText2_Before + point.ToString();
		label.text += "使用して\n衣装のレベルの強化を行います。\nよろしいですか？";
		InitializeSteptwo(_Costume.transform.FindChild("Step_two").gameObject,OnOK,OnClose);
	}
	/// <summary>
	/// Switches the AwakeCtrl from step one to step two. It shows the icon, the count kept in
	/// _ItemValue, and a level pair whose max is the current max plus 10, along with current and
	/// maximum evolution.
	/// </summary>
	public void InitializeAwakeStepTwo(WebClient.Struct.WeaponListData _data,Action OnOK,Action OnClose)
	{
		MasterCharacterWeapons master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons;
		AwakeCtrl AwakeScript = _Awake.GetComponent<AwakeCtrl>();
		AwakeScript.StepOneEnable(false);
		AwakeScript.StepTwoEnable(true);
		AwakeScript.StepTwoSetItemIcon(_data.weaponData.weaponId,_data.weaponData.evolution,master_weapon[_data.weaponData.weaponId].characterId,master_weapon[_data.weaponData.weaponId].rarity);
		AwakeScript.StepTwoSetCenter(this._ItemValue,_data.evolData.evolItemValue,_data.evolData.evolItem);
		AwakeScript.StepTwoSetGrid(OnOK,OnClose);
		AwakeScript.StepTwoSetParam(_data.weaponData.weaponLevel,_data.weaponData.weaponMaxLv + 10,_data.weaponData.evolution,_data.weaponData.evolutionMax);
	}
	/// <summary>
	/// Shows the skill panel's step two with the weapon data, the point cost and the level count
	/// stored by the step-one click. _StepTwo must be assigned here first, because
	/// InitializeSteptwo wires the buttons on that field.
	/// </summary>
	public void InitializeWeaponSkillStepTwo(WebClient.Struct.WeaponListData _data,int point,Action OnOk,Action OnClose)
	{
		_Skill.SetActive(true);
		_StepTwo = this._Skill.transform.FindChild("Step_two").gameObject;
		_StepTwo.SetActive(true);
		SkillCtrl script = _Skill.GetComponent<SkillCtrl>();
		Skill_StepTwoCtrl step2 = script.SkillStepTwo;
		script.SetStepTwoEnable (true);
		step2.SetWeaponParam (_data.weaponData,point,_LvUpNum);
		InitializeSteptwo (step2.gameObject, OnOk, OnClose);

	}
	/// <summary>
	/// Same as the weapon version, for a costume. _StepTwo is not activated here, but
	/// InitializeSteptwo activates it.
	/// </summary>
	public void InitializeCostumeSkillStepTwo(WebClient.Struct.CostumeListData _data,int point,Action OnOk,Action OnClose)
	{
		_Skill.SetActive(true);
		_StepTwo = this._Skill.transform.FindChild("Step_two").gameObject;
		SkillCtrl script = _Skill.GetComponent<SkillCtrl>();
		Skill_StepTwoCtrl step2 = script.SkillStepTwo;
		script.SetStepTwoEnable (true);
		step2.SetCostumeParam (_data.costumeData,point,_LvUpNum);
		InitializeSteptwo (step2.gameObject, OnOk, OnClose);
	}
	/// <summary>
	/// Shows the result: level and attack from the before and after records, plus the point totals
	/// before and after. The local Icon and Param hide the cached fields, so those fields stay
	/// unchanged.
	/// </summary>
	public void InitializeWeaponStepThree(WebClient.Struct.WeaponLvUpData _data,int beforePoint,int afterPoint)
	{
		this._Weapon.SetActive(true);
		GameObject Step3 = _Weapon.transform.FindChild("Step_three").gameObject;
		GameObject Icon = Step3.transform.FindChild("ItemIcon").gameObject;
		WeaponParamMgr Param = Step3.transform.FindChild("Param").GetComponent<WeaponParamMgr>();
		Step3.gameObject.SetActive(true);


		// The icon is drawn from the before record.
		MasterCharacterWeaponsData master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.before.weaponId];
		ItemIcon iconScript = Icon.GetComponent<ItemIcon>();
		iconScript.chanageIcon(ItemIcon.ItemCategory.Weapon,_data.before.weaponId,_data.before.weaponLevel,_data.before.evolution,master_weapon.characterId,master_weapon.rarity);
		iconScript.setShadow(false);
		Param.SetBeforeLevel(_data.before.weaponLevel,_data.before.weaponMaxLv);
		Param.SetBeforeAttack(Common.CharaParamUtility.AttackParam(_data.before.weaponId,_data.before.weaponLevel));
		Param.SetAfterLevel(_data.after.weaponLevel,_data.after.weaponMaxLv);
		Param.SetAfterAttack(Common.CharaParamUtility.AttackParam(_data.after.weaponId,_data.after.weaponLevel));
		Param.SetReinforcePoint(beforePoint,afterPoint);


	}
	/// <summary>
	/// Costume counterpart of the weapon result. It shows guard and agility from the before and
	/// after records, and the icon uses evolution 0.
	/// </summary>
	public void InitializeCostumeStepThree(WebClient.Struct.CostumeLvUpData _data,int beforePoint,int afterPoint)
	{
		this._Costume.SetActive(true);
		MasterCharacterCostumeData master_costume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.before.costumeId];
		GameObject Step3 = _Costume.transform.FindChild("Step_three").gameObject;
		GameObject Icon = Step3.transform.FindChild("ItemIcon").gameObject;
		CostumeParamMgr Param = Step3.transform.FindChild("Param").GetComponent<CostumeParamMgr>();
		Step3.gameObject.SetActive(true);
		ItemIcon iconScript = Icon.GetComponent<ItemIcon>();
		iconScript.chanageIcon(ItemIcon.ItemCategory.Costume,_data.before.costumeId,_data.before.costumeLevel,0,master_costume.characterId,master_costume.rarity);
		iconScript.setShadow(false);
		Param.SetBeforeLevel(_data.before.costumeLevel,_data.before.costumeMaxLv);
		Param.SetBeforeGard(Common.CharaParamUtility.EnduranceParam(_data.before.costumeId,_data.before.costumeLevel));
		Param.SetBeforeAgility(Common.CharaParamUtility.AgilityParam(_data.before.costumeId,_data.before.costumeLevel));
		Param.SetAfterLevel(_data.after.costumeLevel,_data.after.costumeMaxLv);
		Param.SetAfterGard(Common.CharaParamUtility.EnduranceParam(_data.after.costumeId,_data.after.costumeLevel));
		Param.SetAfterAgility(Common.CharaParamUtility.AgilityParam(_data.after.costumeId,_data.after.costumeLevel));
		Param.SetReinforcePoint(beforePoint,afterPoint);

	}
	/// <summary>
	/// Shows the awakening result: item name, held counts before and after, icon, levels and
	/// evolution stars. The item master is indexed by a string key built from itemId, an underscore
	/// and a fixed suffix.
	/// </summary>
	public void InitializeAwakeStepThree(WebClient.Struct.WeaponData _data,int itemId,int beforeValue,int afterValue)
	{
		_Awake.SetActive(true);
		AwakeCtrl AwakeScript = _Awake.GetComponent<AwakeCtrl>();
		AwakeScript.StepThreeEnable (true);
		MasterItems master_item = GameSystem.instance.master_data_service.masterItems;
		MasterCharacterWeaponsData master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponId];
		string name = itemId + "_" + 12;
		AwakeScript.StepThreeSetParamBase(master_item[name].itemName,beforeValue,afterValue);
		AwakeScript.StepThreeSetParamItemIcon(_data.weaponId,_data.evolution,master_weapon.characterId,master_weapon.rarity);
		// The level pair runs from weaponMaxLv - 10 to weaponMaxLv, mirroring the +10 preview
		// shown in step two.
		AwakeScript.StepThreeSetParamLevel(_data.weaponMaxLv - 10,_data.weaponMaxLv);
		AwakeScript.StepThreeSetParamStar(_data.evolution,_data.evolutionMax);

	}
	/// <summary>
	/// Skill ids come only from the before record; the after record only updates levels. Example:
	/// slot 1 at level 3 before and 5 after gives (id, 3) then (id, 5). Before values are sent only
	/// if some slot had a skill, while after values are always sent. A slot empty before keeps id
	/// 0.
	/// </summary>
	public void InitializeWeaponSkillStepThree(WebClient.Struct.WeaponLvUpData _data,int beforePoint,int afterPoint)
	{
		_Skill.SetActive(true);
		SkillCtrl script = _Skill.GetComponent<SkillCtrl>();
		script.SetStepTwoEnable (false);
		script.SetStepThreeEnable (true);
		Skill_StepThreeCtrl Step3 = script.SkillStepThree;
		MasterCharacterWeaponsData master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.before.weaponId];
		MasterSkillLevelUps master_sLvup = GameSystem.instance.master_data_service.masterSkillLevelUps;
		bool bskill = false;
		int id1=0, lv1=0, id2=0, lv2=0;
		if (_data.before.skillLvUpId1 > 0) {
			bskill = true;
			id1 = master_sLvup [_data.before.skillLvUpId1].skillId;
			lv1 = master_sLvup [_data.before.skillLvUpId1].level;
		}
		if (_data.before.skillLvUpId2 > 0) {
			bskill = true;
			id2 = master_sLvup [_data.before.skillLvUpId2].skillId;
			lv2 = master_sLvup [_data.before.skillLvUpId2].level;
		}
		if (bskill) {
			Step3.SetBeforeSkillParam (id1, lv1, id2, lv2);
		}
		Step3.SetItemIcon (ItemIcon.ItemCategory.Weapon,_data.before.weaponId,_data.before.evolution,master_weapon.characterId,master_weapon.rarity);
		if (_data.after.skillLvUpId1 > 0) {
			lv1 = master_sLvup [_data.after.skillLvUpId1].level;
		}
		if (_data.after.skillLvUpId2 > 0) {
			lv2 = master_sLvup [_data.after.skillLvUpId2].level;
		}
		Step3.SetAfterSkillParam (id1,lv1,id2,lv2);
		Step3.SetReinforcePoint (beforePoint, afterPoint);

	}

	/// <summary>
	/// Costume counterpart of the weapon skill result, with the same id and level handling and
	/// evolution 0 for the icon.
	/// </summary>
	public void InitializeCostumeSkillStepThree(WebClient.Struct.CostumeLvUpData _data,int beforePoint,int afterPoint)
	{
		_Skill.SetActive(true);
		SkillCtrl script = _Skill.GetComponent<SkillCtrl>();
		script.SetStepTwoEnable (false);
		script.SetStepThreeEnable (true);
		Skill_StepThreeCtrl Step3 = script.SkillStepThree;
		MasterCharacterCostumeData master_costume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.before.costumeId];
		MasterSkillLevelUps master_sLvup = GameSystem.instance.master_data_service.masterSkillLevelUps;
		bool bskill = false;
		int id1=0, lv1 = 0, id2 =0, lv2 = 0;
		if (_data.before.skillLvUpId1 > 0) {
			bskill = true;
			id1 = master_sLvup [_data.before.skillLvUpId1].skillId;
			lv1 = master_sLvup [_data.before.skillLvUpId1].level;
		}
		if (_data.before.skillLvUpId2 > 0) {
			bskill = true;
			id2 = master_sLvup [_data.before.skillLvUpId2].skillId;
			lv2 = master_sLvup [_data.before.skillLvUpId2].level;
		}
		if (bskill) {
			Step3.SetBeforeSkillParam (id1, lv1, id2, lv2);
		}
		Step3.SetItemIcon (ItemIcon.ItemCategory.Costume,_data.before.costumeId,0,master_costume.characterId,master_costume.rarity);
		if (_data.after.skillLvUpId1 > 0) {
			lv1 = master_sLvup [_data.after.skillLvUpId1].level;
		}
		if (_data.after.skillLvUpId2 > 0) {
			lv2 = master_sLvup [_data.after.skillLvUpId2].level;
		}
		Step3.SetAfterSkillParam (id1,lv1,id2,lv2);
		Step3.SetReinforcePoint (beforePoint, afterPoint);
	}

	/// <summary>
	/// Writes the old and new values and the signed difference. A negative difference carries its
	/// own minus sign, which replaces the plus: 15 to 10 shows (-5), 10 to 15 shows (+5), and no
	/// change shows (+0).
	/// </summary>
	void StepThreeSetLabel(Transform Line,int old_param,int new_param,int max_param)
	{
		Line.FindChild("before").GetComponent<UILabel>().text = old_param.ToString();
		Line.FindChild("After").GetComponent<UILabel>().text = new_param.ToString();
		string str = "(+";
		if(new_param - old_param < 0)
		{
			str = "(";
		}
		Line.FindChild("UpNum").GetComponent<UILabel>().text = str + (new_param - old_param).ToString() + ")";

		// A max_param of -1 skips the check. Otherwise the Max marker is turned on when the new
		// value reaches it; it is never turned off here.
		if (max_param != -1 && new_param == max_param) {
			Line.FindChild ("Max").gameObject.SetActive (true);
		}
	}
	/// <summary>
	/// Needs a step-one call first, since both cached fields are null before then.
	/// </summary>
	public void ParamOff()
	{
		Param.SetActive(false);
		Icon.SetActive(false);
	}
	/// <summary>
	/// Activates the _StepTwo field and binds its Grid's Cancel and OK buttons to OnClose and OnOK.
	/// It works on that field, so callers assign _StepTwo beforehand. EventDelegate.Set replaces
	/// earlier handlers, so repeated calls do not stack callbacks.
	/// </summary>
	void InitializeSteptwo(GameObject step_two,Action OnOK,Action OnClose)
	{
		this._StepTwo.SetActive(true);

		_StepTwo.transform.FindChild("Label");
		EventDelegate.Set(_StepTwo.transform.FindChild("Grid").FindChild("Cancel").GetComponent<UIButton>().onClick,()=>
			{
				OnClose();
			});
		EventDelegate.Set(_StepTwo.transform.FindChild("Grid").FindChild("OK").GetComponent<UIButton>().onClick,()=>
			{
				OnOK();
			}
		);
	}
	/// <summary>
	/// Fills one skill row's name and level labels.
	/// </summary>
	void SetSkillData(Transform _data,string sentence,string lv)
	{
		_data.FindChild("Sentence").GetComponent<UILabel>().text = sentence;
		_data.FindChild("Level").GetComponent<UILabel>().text = lv;
	}
	/// <summary>
	/// Reads Grid and Center from the current _StepOne. It must run after _StepOne is assigned and
	/// before any ButtonSet call that uses Grid.
	/// </summary>
	void ParamSet()
	{
		Grid = _StepOne.transform.FindChild("Grid").gameObject;
		Center = _StepOne.transform.FindChild("Center").gameObject;
	}
	/// <summary>
	/// Sets a level-up button's cost text to the number plus pt, its caption to name plus a fixed
	/// suffix, and whether it can be pressed. A click plays a sound effect, stores point in Point,
	/// then calls env. The env lambdas in this class set _LvUpNum and then call the caller's
	/// callback, so both values are in place when it runs.
	/// </summary>
	void ButtonSet(Transform btn,string name,int point,Action env,bool isOn)
	{
		//---------------強化ボタン
		btn.transform.FindChild("Num").GetComponent<UILabel>().text = point.ToString() + "pt";
		btn.transform.FindChild("Label").GetComponent<UILabel>().text = name + "上げる";
		btn.GetComponent<UIButton>().isEnabled = isOn;
		EventDelegate.Set(btn.GetComponent<UIButton>().onClick,()=>
			{
				GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

				Point = point;
				// With a null env, a click only plays the sound and stores Point.
				if(env != null)
				{
					env();
				}
			});
	}
}
