/*
 * Drives the three-step enhancement window for weapons and costumes. Step one shows current stats
 * and level-up buttons, step two asks for confirmation, and step three shows the before-and-after
 * result, with separate flows for skill level-ups and awakening. The step-one methods find child
 * objects under the serialized roots by name and cache them in Param, Icon, Grid, Center and
 * _StepOne, and the step-two methods read those caches, so a step-one call must come first.
 * Clicking a level-up button stores its cost in Point and its level count in LvUpNum before the
 * caller's callback runs, and the costume and skill step-two methods read LvUpNum back. Awakening
 * goes through AwakeCtrl, and the item count given at step one is kept in _ItemValue for step two,
 * while stats come from CharaParamUtility and names, rarities and skill levels from the master
 * data held by GameSystem.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;
using System;

namespace TrainingSelect_LevelUpWindow
{
    /// <summary>
    /// 強化ポイントsetStepOne
    /// </summary>
    public class LevelUpStepOne : MonoBehaviour
    {
        // LevelUp_one 経験値をつかってレベルアップ
        #region 編集フィールド
        
        [SerializeField] private GameObject _Weapon;
        /// <summary>
        /// Like _Weapon above, the costume root is searched by name for its Step_one, Step_two and
        /// Step_three children and its ItemIcon, so those child names must stay as they are.
        /// </summary>
        [SerializeField] private GameObject _Costume;
        /// <summary>
        /// Root of the skill panel, which must carry a SkillCtrl component; both skill step-two
        /// methods and both skill step-three methods reach it through that component.
        /// </summary>
        [SerializeField] private GameObject _Skill;
		/// <summary>
		/// Root of the awakening panel; every awakening step goes through its AwakeCtrl component
		/// rather than touching children directly.
		/// </summary>
		[SerializeField] private GameObject _Awake;

		#endregion

		#region フィールド
		
		// Param部分
		private GameObject Param;
		// Icon
		private GameObject Icon;
		// Button
		private GameObject Grid;
		// メッセージ部分
		private GameObject Center;
		// stepOne
		private GameObject _StepOne;
		// stepTwo
		private GameObject _StepTwo;
		
		/// <summary>
		/// Put into the step-one Center label only when a skill level-up is requested; otherwise
		/// the label keeps whatever text it already had.
		/// </summary>
		private string skillLevelUpText = "強化ポイントを使用してスキルレベルを上げます。\n上げたいレベルのボタンを選択してください。";
		/// <summary>
		/// Opening words of the step-two confirmation label; the point count and the rest of the
		/// sentence are appended after it by the weapon and costume step-two methods.
		/// </summary>
		private string skillLevelUpText2_Before = "強化ポイントを";
		#endregion
		
		#region プロパティ
		/// <summary>
		/// Cost of the last clicked level-up button, written by the ButtonSet click handler before
		/// the caller's callback runs; it can also be set from outside.
		/// </summary>
		public int Point
		{
			get { return _point; }
			set { _point = value; }
		}

		/// <summary>
		/// Starts at zero and is not reset by any method here, so it keeps the previous choice
		/// until another button is clicked.
		/// </summary>
		private int _point = 0;

		/// <summary>
		/// Number of levels chosen on step one: 1, 5, or the gap up to the cap. Only the button
		/// lambdas built in InitializeWeapon and InitializeCostume write it.
		/// </summary>
		public int LvUpNum
		{
			get { return _LvUpNum; }
		}

		/// <summary>
		/// Read back by InitializeCostumeStepTwo and both skill step-two methods, so a button must
		/// have been clicked before those run.
		/// </summary>
		private int _LvUpNum = 0;
		/// <summary>
		/// Awakening item count stored by the step-one awakening methods and passed again to
		/// AwakeCtrl by the step-two awakening methods, which take no count themselves.
		/// </summary>
		private int _ItemValue = 0;
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// 武器レベルup StepOne
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="skill"></param>
		/// <param name="env"></param>
		/// <param name="reinforcePoint"></param>
		public void InitializeWeapon(WeaponListData _data, int reinforcePoint,bool skill, Action env)
		{
			// _StepOne must be found before ParamSet is called, because ParamSet reads Grid and
			// Center from it.
			_Weapon.SetActive(true);
			_StepOne = _Weapon.transform.FindChild("Step_one").gameObject;
			_StepOne.SetActive(true);
			ParamSet();
			// Param and Icon are cached here; ParamOff and the step-two methods later hide them
			// through these fields.
			Param = _StepOne.transform.FindChild("Param").gameObject;
			Icon = _Weapon.transform.FindChild("ItemIcon").gameObject;

			// アイコン
			var itemIcon = Icon.GetComponent<Common.ItemIcon>();
			// キャラのデータ
			var charWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponData.weaponId];
			// The master weapon entry supplies the owning character and the rarity that the icon
			// needs next to the weapon's own id, level and evolution.
			itemIcon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, _data.weaponData.weaponId ,_data.weaponData.weaponLevel, _data.weaponData.evolution, charWeapon.characterId, charWeapon.rarity);
			itemIcon.setShadow(false);
			Param.SetActive(true);
			Icon.SetActive(true);
			var level = Param.transform.FindChild("Level");
			// The current level and the cap are written as plain numbers into the NowLevel and
			// MaxLevel labels.
			level.FindChild("NowLevel").GetComponent<UILabel>().text = _data.weaponData.weaponLevel.ToString();
			level.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.weaponData.weaponMaxLv.ToString();

			var attack = Param.transform.FindChild("Attack");
			// Attack is computed from the weapon id and current level each time rather than read
			// from the weapon data.
			attack.FindChild("Num").GetComponent<UILabel>().text = Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId, _data.weaponData.weaponLevel).ToString();

            MasterSkills masterSkills = GameSystem.instance.master_data_service.masterSkills;
            MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;

            // Each of the two skill slots is filled only when its level-up id is positive, and a
            // zero id hides that slot. The whole Skill block is hidden when both ids are zero.
            var skill_obj = Param.transform.FindChild("Skill");
            bool skill_on = false;
            if (_data.weaponData.skillLvUpId1 > 0)
            {
                skill_on = true;
                // The level-up id indexes the skill level-up master, which gives the skill id and
                // the current skill level; the skill id then indexes the skill master for the
                // displayed name.
                var skill_id = masterSkillLevelUps[_data.weaponData.skillLvUpId1].skillId;
                var skill_lv = masterSkillLevelUps[_data.weaponData.skillLvUpId1].level;
                SetSkillData(skill_obj.FindChild("Skill1"), masterSkills[skill_id].skillName, skill_lv.ToString());
            }
            else
            {
                skill_obj.FindChild("Skill1").gameObject.SetActive(false);
            }
            if (_data.weaponData.skillLvUpId2 > 0)
            {
                skill_on = true;
                var skill_id = masterSkillLevelUps[_data.weaponData.skillLvUpId2].skillId;
                var skill_lv = masterSkillLevelUps[_data.weaponData.skillLvUpId2].level;
                SetSkillData(skill_obj.FindChild("Skill2"), masterSkills[skill_id].skillName, skill_lv.ToString());
            }
            else
            {
                skill_obj.FindChild("Skill2").gameObject.SetActive(false);
            }
            skill_obj.gameObject.SetActive(skill_on);

			// The Center label is shown in every case, but its text is replaced only for a skill
			// level-up.
			Center.transform.FindChild("Label").gameObject.SetActive(true);
			if (skill)
			{
				Center.transform.FindChild("Label").GetComponent<UILabel>().text = skillLevelUpText;
			}
			
			
			// Costs start as experience-table values for the next level, for five levels up and
			// for the cap; the skill branch below overwrites them with skill costs.
			int nowLv = _data.weaponData.weaponLevel;
			// カンスト必要ポイント
			int needLv = Common.CharaParamUtility.WeaponExp(nowLv + 1);
			int needMaxLv = Common.CharaParamUtility.WeaponExp(nowLv + 5);
			int needMax = Common.CharaParamUtility.WeaponExp(_data.weaponData.weaponMaxLv);

			if (skill)
			{
				// Skill level-ups look only at the first skill slot and use a fixed cap of 10. The
				// current entry's needReinforcePoint is the one-level cost, and the entries 5 ids
				// and (10 - level) ids further on give the five-level and max costs. Example: at
				// skill level 7, 3 levels remain, so 5Lv shows 0pt and is disabled, while max
				// reads id + 3 and sets LvUpNum to 3.
				int skillLv = masterSkillLevelUps[_data.weaponData.skillLvUpId1].level;
				needLv = masterSkillLevelUps[_data.weaponData.skillLvUpId1].needReinforcePoint;
				ButtonSet(Grid.transform.FindChild("LevelUp_one"), "1Lv", needLv,() =>{ _LvUpNum = 1; env(); }, (reinforcePoint >= needLv));
				// Five levels are offered only when at least five remain below 10; otherwise the
				// button is built disabled with a 0pt label.
				if (10 - skillLv >= 5)
				{
					needMaxLv = masterSkillLevelUps[_data.weaponData.skillLvUpId1 + 5].needReinforcePoint;
					ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5Lv",needMaxLv,() => {_LvUpNum = 5; env();},(reinforcePoint >= needMaxLv));
				}
				else
				{
					ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5Lv", 0 ,() => { _LvUpNum = 5; env(); }, false);
				}
				// At level 10 nothing is left to raise, so the max button stays disabled and shows
				// 0pt.
				if (skillLv < 10)
				{
					needMax = masterSkillLevelUps[_data.weaponData.skillLvUpId1 + (10 - skillLv)].needReinforcePoint;
					ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで",needMax,() =>{_LvUpNum = 10 - skillLv; env();},( reinforcePoint >= needMax));
				}
				else
				{
					ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", 0,() =>{_LvUpNum = 10 - skillLv;env();}, false);
				}
			}
			else
			{
				// For equipment levels, each button is enabled only when the points cover its cost
				// and the target level stays within the cap. Example: level 12 with cap 20 enables
				// 1Lv if 13 ≤ 20 at cost WeaponExp(13), 5Lv if 17 ≤ 20 at WeaponExp(17), and max
				// sets LvUpNum to 8 at WeaponExp(20).
				ButtonSet(Grid.transform.FindChild("LevelUp_one"), "1Lv", needLv,() => { _LvUpNum = 1; env(); },
						 (reinforcePoint >= needLv) && !(_data.weaponData.weaponLevel + 1 > _data.weaponData.weaponMaxLv));
				ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5Lv", needMaxLv,() => { _LvUpNum = 5; env(); },
						 (reinforcePoint >= needMaxLv) && !(_data.weaponData.weaponLevel + 5 > _data.weaponData.weaponMaxLv));
				// The max button is disabled once the level equals the cap, so its lambda can only
				// be reached with a positive gap.
				ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", needMax,() => { _LvUpNum = _data.weaponData.weaponMaxLv - _data.weaponData.weaponLevel; env(); }, (reinforcePoint >= needMax) && _data.weaponData.weaponLevel < _data.weaponData.weaponMaxLv);
			}
		}

		/// <summary>
		/// 武器解放setStepOne
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="value"></param>
		/// <param name="OnClose"></param>
		/// <param name="OnOK"></param>
		public void InitializeAwakeWeapon(WeaponListData _data,int value,Action OnClose,Action OnOK)
		{
			// All three awakening steps are switched off before step one is enabled, so steps left
			// over from an earlier run do not stay visible.
			_Awake.SetActive(true);
			AwakeCtrl awake = _Awake.GetComponent<AwakeCtrl>();
			awake.StepOneEnable(false);
			awake.StepTwoEnable(false);
			awake.StepThreeEnable(false);

			MasterSkills masterSkills = GameSystem.instance.master_data_service.masterSkills;
			MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
			MasterCharacterWeapons masterCharacterWeapons = GameSystem.instance.master_data_service.masterCharacterWeapons;

			// ParamData collects what AwakeCtrl shows on step one; weapons fill attack here, while
			// the costume version fills endurance and agility instead.
			TrainingSelect_LevelUpWindow.Awake.StepOneCtrl.ParamData paramData = new Awake.StepOneCtrl.ParamData();

			paramData.attack = Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId,_data.weaponData.weaponLevel);
			paramData.nowLevel = _data.weaponData.weaponLevel;
			paramData.maxLevel = _data.weaponData.weaponMaxLv;
			paramData.itemCategory = Common.ItemIcon.ItemCategory.Weapon;

			// skillData slots 0 and 1 mirror the two skill slots and are filled only for positive
			// level-up ids; a slot whose id is zero is left untouched.
			if (_data.weaponData.skillLvUpId1 > 0)
			{
				paramData.skillData[0] = new Awake.StepOneCtrl.SkillData();
				var skill_id = masterSkillLevelUps[_data.weaponData.skillLvUpId1].skillId;
				paramData.skillData[0].skillId = skill_id;
				paramData.skillData[0].sentence = masterSkills[skill_id].skillName;
				paramData.skillData[0].level = masterSkillLevelUps[_data.weaponData.skillLvUpId1].level;
				paramData.skillData[0].upParam = masterSkills[skill_id].description;
			}
			if (_data.weaponData.skillLvUpId2 > 0)
			{
				paramData.skillData[1] = new Awake.StepOneCtrl.SkillData();
				var skill_id = masterSkillLevelUps[_data.weaponData.skillLvUpId2].skillId;
				paramData.skillData[1].skillId = skill_id;
				paramData.skillData[1].sentence = masterSkills[skill_id].skillName;
				paramData.skillData[1].level = masterSkillLevelUps[_data.weaponData.skillLvUpId2].level;
				paramData.skillData[1].upParam = masterSkills[skill_id].description;
			}

			awake.StepOneEnable(true);
			awake.StepOneSetParam(paramData);

			// Kept for InitializeAwakeWeaponStepTwo, which takes no count and shows this same
			// value again.
			_ItemValue = value;

			// Center gets the passed count together with the required item count, the evolution id
			// and the item id from evolData.
			awake.StepOneSetCenter(value, _data.evolData.evolItemValue, _data.evolData.evolId, _data.evolData.evolItemId, Common.ItemIcon.ItemCategory.Weapon);
			// The grid takes OK first and Close second, the reverse of this method's parameter
			// order.
			awake.StepOneSetGrid(OnOK, OnClose);

			awake.StepOneSetItemIcon(_data.weaponData.weaponId, _data.weaponData.evolution, masterCharacterWeapons[_data.weaponData.weaponId].characterId, masterCharacterWeapons[_data.weaponData.weaponId].rarity, Common.ItemIcon.ItemCategory.Weapon);
		}

		/// <summary>
		/// 衣装解放setStepOne
		/// </summary>
		/// <param name="_data"></param>
		public void InitializeAwakeCostume(CostumeListData _data, int value,Action OnClose, Action OnOK)
		{
			// Same flow as InitializeAwakeWeapon, using the costume master for character and
			// rarity and the costume category everywhere.
			_Awake.SetActive(true);
			AwakeCtrl awake = _Awake.GetComponent<AwakeCtrl>();
			awake.StepOneEnable(false);
			awake.StepTwoEnable(false);
			awake.StepThreeEnable(false);

			MasterSkills masterSkills = GameSystem.instance.master_data_service.masterSkills;
			MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
			MasterCharacterCostumes masterCharacterCostumes = GameSystem.instance.master_data_service.masterCharacterCostumes;

			TrainingSelect_LevelUpWindow.Awake.StepOneCtrl.ParamData paramData = new Awake.StepOneCtrl.ParamData();

			// Endurance and agility take the place of attack and are both computed from the
			// costume id and current level.
			paramData.endurance = Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId, _data.costumeData.costumeLevel);
			paramData.agility = Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel);
			paramData.nowLevel = _data.costumeData.costumeLevel;
			paramData.maxLevel = _data.costumeData.costumeMaxLv;
			paramData.itemCategory = Common.ItemIcon.ItemCategory.Costume;

			// Costume skill slots follow the same rule as the weapon ones: a slot is filled only
			// when its level-up id is positive.
			if (_data.costumeData.skillLvUpId1 > 0)
			{
				paramData.skillData[0] = new Awake.StepOneCtrl.SkillData();
				var skill_id = masterSkillLevelUps[_data.costumeData.skillLvUpId1].skillId;
				paramData.skillData[0].skillId = skill_id;
				paramData.skillData[0].sentence = masterSkills[skill_id].skillName;
				paramData.skillData[0].level = masterSkillLevelUps[_data.costumeData.skillLvUpId1].level;
				paramData.skillData[0].upParam = masterSkills[skill_id].description;
			}
			if (_data.costumeData.skillLvUpId2 > 0)
			{
				paramData.skillData[1] = new Awake.StepOneCtrl.SkillData();
				var skill_id = masterSkillLevelUps[_data.costumeData.skillLvUpId2].skillId;
				paramData.skillData[1].skillId = skill_id;
				paramData.skillData[1].sentence = masterSkills[skill_id].skillName;
				paramData.skillData[1].level = masterSkillLevelUps[_data.costumeData.skillLvUpId2].level;
				paramData.skillData[1].upParam = masterSkills[skill_id].description;
			}

			awake.StepOneEnable(true);
			awake.StepOneSetParam(paramData);

			// Stored so InitializeAwakeCostumeStepTwo can show the same count.
			_ItemValue = value;

			awake.StepOneSetCenter(value, _data.evolData.evolItemValue, _data.evolData.evolId, _data.evolData.evolItemId, Common.ItemIcon.ItemCategory.Costume);
			awake.StepOneSetGrid(OnOK, OnClose);

			awake.StepOneSetItemIcon(_data.costumeData.costumeId, _data.costumeData.evolution, masterCharacterCostumes[_data.costumeData.costumeId].characterId, masterCharacterCostumes[_data.costumeData.costumeId].rarity, Common.ItemIcon.ItemCategory.Costume);
		}

		/// <summary>
		/// 衣装レベルup setStepOne
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="skill"></param>
		/// <param name="env"></param>
		/// <param name="reinforcePoint"></param>
		public void InitializeCostume(CostumeListData _data, int reinforcePoint ,bool skill, Action env)
		{
			// Builds the costume step one like InitializeWeapon, but ParamSet runs after Param and
			// Icon are found; that is still valid because ParamSet only needs _StepOne.
			_Costume.SetActive(true);
			_StepOne = _Costume.transform.FindChild("Step_one").gameObject;
			_StepOne.SetActive(true);
			Param = _StepOne.transform.FindChild("Param").gameObject;
			Icon = _Costume.transform.FindChild("ItemIcon").gameObject;

			var itemIcon = Icon.GetComponent<Common.ItemIcon>();
			// キャラのデータ
			var costume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.costumeData.costumeId];
			itemIcon.chanageIcon(Common.ItemIcon.ItemCategory.Costume, _data.costumeData.costumeId, _data.costumeData.costumeLevel, _data.costumeData.evolution, costume.characterId, costume.rarity);
			itemIcon.setShadow(false);
			Param.SetActive(true);
			Icon.SetActive(true);
			
			ParamSet();
			var level = Param.transform.FindChild("Level");
			level.FindChild("NowLevel").GetComponent<UILabel>().text = _data.costumeData.costumeLevel.ToString();

			level.FindChild("MaxLevel").GetComponent<UILabel>().text = _data.costumeData.costumeMaxLv.ToString();

			// Endurance goes into the child named gard and agility into the child named agility,
			// each under a Num label.
			var gard = Param.transform.FindChild("gard");
			gard.FindChild("Num").GetComponent<UILabel>().text = Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId, _data.costumeData.costumeLevel).ToString();

			var agility = Param.transform.FindChild("agility");
			agility.FindChild("Num").GetComponent<UILabel>().text = Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId, _data.costumeData.costumeLevel).ToString();

            MasterSkills masterSkills = GameSystem.instance.master_data_service.masterSkills;
            MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;

            // Same two-slot display as the weapon: zero ids hide their slot, and the Skill block
            // is hidden when neither slot has a skill.
            var skill_obj = Param.transform.FindChild("Skill");
            bool skill_on = false;
            if (_data.costumeData.skillLvUpId1 > 0)
            {
                skill_on = true;
                var skill_id = masterSkillLevelUps[_data.costumeData.skillLvUpId1].skillId;
                var skill_lv = masterSkillLevelUps[_data.costumeData.skillLvUpId1].level;
                SetSkillData(skill_obj.FindChild("Skill1"), masterSkills[skill_id].skillName, skill_lv.ToString());
            }
            else
            {
                skill_obj.FindChild("Skill1").gameObject.SetActive(false);
            }
            if (_data.costumeData.skillLvUpId2 > 0)
            {
                skill_on = true;
                var skill_id = masterSkillLevelUps[_data.costumeData.skillLvUpId2].skillId;
                var skill_lv = masterSkillLevelUps[_data.costumeData.skillLvUpId2].level;
                SetSkillData(skill_obj.FindChild("Skill2"), masterSkills[skill_id].skillName, skill_lv.ToString());
            }
            else
            {
                skill_obj.FindChild("Skill2").gameObject.SetActive(false);
            }
            skill_obj.gameObject.SetActive(skill_on);
			
			Center.transform.FindChild("Label").gameObject.SetActive(true);
			if (skill)
			{
				Center.transform.FindChild("Label").GetComponent<UILabel>().text = skillLevelUpText;
			}
			
			
			// Costume costs are also taken from WeaponExp, so both equipment kinds read the same
			// experience table in this class.
			int nowLv = _data.costumeData.costumeLevel;
			// カンスト必要ポイント
			int needLv = Common.CharaParamUtility.WeaponExp(nowLv + 1);
			int needLv5 = Common.CharaParamUtility.WeaponExp(nowLv + 5);
			int needMax = Common.CharaParamUtility.WeaponExp(_data.costumeData.costumeMaxLv);
			
			if (skill)
			{
				// Same skill rule as for weapons: first slot only, cap 10, and costs read from the
				// current entry and from the entries 5 and (10 - level) ids further on.
				int skillLv = masterSkillLevelUps[_data.costumeData.skillLvUpId1].level;
				needLv = masterSkillLevelUps[_data.costumeData.skillLvUpId1].needReinforcePoint;
				ButtonSet(Grid.transform.FindChild("LevelUp_one"), "1Lv", needLv, () => { _LvUpNum = 1; env(); }, (reinforcePoint >= needLv));
				if (10 - skillLv >= 5)
				{
					needLv5 = masterSkillLevelUps[_data.costumeData.skillLvUpId1 + 5].needReinforcePoint;
					ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5Lv", needLv5, () => { _LvUpNum = 5; env(); }, (reinforcePoint >= needLv5));
				}
				else
				{
					ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5Lv", 0, () => { _LvUpNum = 5; env(); }, false);
				}
				if (skillLv < 10)
				{
					needMax = masterSkillLevelUps[_data.costumeData.skillLvUpId1 + (10 - skillLv)].needReinforcePoint;
					ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", needMax, () => { _LvUpNum = 10 - skillLv; env(); }, (reinforcePoint >= needMax));
				}
				else
				{
					// At level 10 this button is disabled, but unlike the weapon version its label
					// shows the experience cost computed above rather than 0.
					ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", needMax, () => { _LvUpNum = 10 - skillLv; env(); }, false);
				}
			}
			else
			{
				// Same cap checks as the weapon branch, using the costume level and costume cap.
				ButtonSet(Grid.transform.FindChild("LevelUp_one"), "1Lv", needLv,() => { _LvUpNum = 1; env(); },
						 (reinforcePoint >= needLv) && !(_data.costumeData.costumeLevel + 1 > _data.costumeData.costumeMaxLv));
				ButtonSet(Grid.transform.FindChild("LevelUp_five"), "5Lv", needLv5, () => { _LvUpNum = 5; env(); },
						 (reinforcePoint >= needLv5) && !(_data.costumeData.costumeLevel + 5 > _data.costumeData.costumeMaxLv));
				ButtonSet(Grid.transform.FindChild("LevelUp_max"), "最大まで", needMax, () => { _LvUpNum = _data.costumeData.costumeMaxLv - _data.costumeData.costumeLevel; env(); }, (reinforcePoint >= needMax) && _data.costumeData.costumeLevel < _data.costumeData.costumeMaxLv);
			}
			_StepOne.SetActive(true);
		}

		/// <summary>
		/// 武器レベルup StepTwo
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="skill"></param>
		/// <param name="point"></param>
		/// <param name="OnOK"></param>
		/// <param name="OnClose"></param>
		public void InitializeWeaponStepTwo(WeaponListData _data,bool skill, int point,int upNum,Action OnOK,Action OnClose)
		{
			// Hides step one, which needs the _StepOne cached by an earlier step-one call. A skill
			// level-up also hides Param and Icon and hands off to InitializeWeaponSkillStepTwo.
			_StepOne.SetActive(false);
			if (skill)
			{
				Param.SetActive(false);
				Icon.SetActive(false);
				InitializeWeaponSkillStepTwo(_data, point, OnOK, OnClose);
				return;
			}
			Icon = _Costume.transform.FindChild("ItemIcon").gameObject;
			var charWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponData.weaponId];

			var iconObj = Icon.GetComponent<Common.ItemIcon>();

			iconObj.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, _data.weaponData.weaponId, _data.weaponData.weaponLevel, _data.weaponData.evolution, charWeapon.characterId, charWeapon.rarity);
			iconObj.setShadow(false);
			// From here Param points at the step-two block, so a later ParamOff hides that block
			// instead of the step-one one.
			_StepTwo = _Weapon.transform.FindChild("Step_two").gameObject;
			Param = _StepTwo.transform.FindChild("Param").gameObject;
			// ParamSet still reads _StepOne, so Grid and Center keep pointing at step one.
			ParamSet();
			// Before values use the current level, and after values add upNum, which is the level
			// count passed by the caller rather than LvUpNum. Example: level 12 with upNum 5 shows
			// 12 → 17 and the attack for level 17.
			var param = Param.GetComponent<WeaponParamMgr>();
			param.SetBeforeLevel(_data.weaponData.weaponLevel,_data.weaponData.weaponMaxLv);
			param.SetBeforeAttack(Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId, _data.weaponData.weaponLevel));
			param.SetAfterLevel(_data.weaponData.weaponLevel + upNum, _data.weaponData.weaponMaxLv);
			param.SetAfterAttack(Common.CharaParamUtility.AttackParam(_data.weaponData.weaponId, _data.weaponData.weaponLevel + upNum));
			UILabel label = _StepTwo.transform.FindChild("Label").GetComponent<UILabel>();
			// The label is the prefix, the point count and a newline, followed by the confirmation
			// sentence.
			label.text = skillLevelUpText2_Before + point.ToString() + "\n";
			label.text += "武装のレベルの強化を行います。\nよろしいですか？";

			// Wires OK and Cancel on _StepTwo, which was just set to the weapon's Step_two.
			InitializeSteptwo(_Weapon.transform.FindChild("Step_two").gameObject, OnOK, OnClose);
		}

		/// <summary>
		/// 衣装レベルup StepTwo
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="skill"></param>
		/// <param name="point"></param>
		/// <param name="OnOK"></param>
		/// <param name="OnClose"></param>
		public void InitializeCostumeStepTwo(CostumeListData _data, bool skill, int point, Action OnOK, Action OnClose)
		{
			// Same entry checks as the weapon step two, handing skill level-ups to
			// InitializeCostumeSkillStepTwo.
			_StepOne.SetActive(false);
			if (skill)
			{
				Param.SetActive(false);
				Icon.SetActive(false);
				InitializeCostumeSkillStepTwo(_data, point, OnOK, OnClose);
				return;
			}
			Icon = _Costume.transform.FindChild("ItemIcon").gameObject;
			var charCostume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.costumeData.costumeId];

			var iconObj = Icon.GetComponent<Common.ItemIcon>();

			iconObj.chanageIcon(Common.ItemIcon.ItemCategory.Costume,_data.costumeData.costumeId, _data.costumeData.costumeLevel, _data.costumeData.evolution, charCostume.characterId, charCostume.rarity);
			iconObj.setShadow(false);
			_StepTwo = _Costume.transform.FindChild("Step_two").gameObject;
			Param = _StepTwo.transform.FindChild("Param").gameObject;
			ParamSet();
			// CostumeParamMgr is read from the Step_two object itself rather than its Param child,
			// and the after values use the LvUpNum stored by the step-one click.
			var param = _StepTwo.GetComponent<CostumeParamMgr>();
			param.SetBeforeLevel(_data.costumeData.costumeLevel, _data.costumeData.costumeMaxLv);
			param.SetBeforeGard(Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel));
			param.SetBeforeAgility(Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel));
			param.SetAfterLevel(_data.costumeData.costumeLevel + _LvUpNum, _data.costumeData.costumeMaxLv);
			param.SetAfterGard(Common.CharaParamUtility.EnduranceParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel + LvUpNum));
			param.SetAfterAgility(Common.CharaParamUtility.AgilityParam(_data.costumeData.costumeId,_data.costumeData.costumeLevel + LvUpNum));
			UILabel label = _StepTwo.transform.FindChild("Label").GetComponent<UILabel>();
			// Here the point count is followed directly by the rest of the sentence, with no
			// newline after the number.
			label.text = skillLevelUpText2_Before + point.ToString();
			label.text += "使用して\n衣装のレベルの強化を行います。\nよろしいですか？";

			InitializeSteptwo(_Costume.transform.FindChild("Step_two").gameObject,OnOK,OnClose);
		}

		/// <summary>
		/// 武器解放 stepTwo
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="OnClose"></param>
		/// <param name="OnOK"></param>
		public void InitializeAwakeWeaponStepTwo(WeaponListData _data, Action OnOK, Action OnClose)
		{
			// Switches the awakening panel from step one to step two and leaves step three as it
			// is.
			MasterCharacterWeapons masterCharWeapons = GameSystem.instance.master_data_service.masterCharacterWeapons;
			AwakeCtrl awake = _Awake.GetComponent<AwakeCtrl>();
			awake.StepOneEnable(false);
			awake.StepTwoEnable(true);

			awake.StepTwoSetItemIcon(_data.weaponData.weaponId, _data.weaponData.evolution, masterCharWeapons[_data.weaponData.weaponId].characterId, masterCharWeapons[_data.weaponData.weaponId].rarity, Common.ItemIcon.ItemCategory.Weapon);

			// The count comes from _ItemValue, so the matching step-one awakening call must run
			// first.
			awake.StepTwoSetCenter(_ItemValue, _data.evolData.evolItemValue, _data.evolData.evolId, _data.evolData.evolItemId, Common.ItemIcon.ItemCategory.Weapon);
			awake.StepTwoSetGrid(OnOK, OnClose);

			// The new cap is shown as the current cap plus 10. Example: cap 40 is shown as 50.
			awake.StepTwoSetParam(_data.weaponData.weaponLevel,
				_data.weaponData.weaponMaxLv + 10,
				_data.weaponData.evolution,
				masterCharWeapons[_data.weaponData.weaponId].rarity
				);
		}

		/// <summary>
		/// 衣装解放 stepTwo
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="OnClose"></param>
		/// <param name="OnOK"></param>
		public void InitializeAwakeCostumeStepTwo(CostumeListData _data, Action OnOK, Action OnClose)
		{
			// Costume counterpart of InitializeAwakeWeaponStepTwo, with the same reuse of
			// _ItemValue and the same +10 cap.
			MasterCharacterCostumes masterCharCostumes = GameSystem.instance.master_data_service.masterCharacterCostumes;
			AwakeCtrl awake = _Awake.GetComponent<AwakeCtrl>();
			awake.StepOneEnable(false);
			awake.StepTwoEnable(true);

			awake.StepTwoSetItemIcon(_data.costumeData.costumeId, _data.costumeData.evolution, masterCharCostumes[_data.costumeData.costumeId].characterId, masterCharCostumes[_data.costumeData.costumeId].rarity, Common.ItemIcon.ItemCategory.Costume);

			awake.StepTwoSetCenter(_ItemValue, _data.evolData.evolItemValue, _data.evolData.evolId, _data.evolData.evolItemId, Common.ItemIcon.ItemCategory.Costume);
			awake.StepTwoSetGrid(OnOK, OnClose);

			awake.StepTwoSetParam(_data.costumeData.costumeLevel,
				_data.costumeData.costumeMaxLv+10,
				_data.costumeData.evolution,
				masterCharCostumes[_data.costumeData.costumeId].rarity
				);
		}
		
		/// <summary>
		/// スキルレベルup 武器の場合
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="OnOk"></param>
		/// <param name="OnClose"></param>
		/// <param name="point"></param>
		public void InitializeWeaponSkillStepTwo(WeaponListData _data,int point, Action OnOk,Action OnClose)
		{
			// Activates the skill panel and its Step_two and caches it in _StepTwo, which
			// InitializeSteptwo uses to wire the buttons.
			_Skill.SetActive(true);
			_StepTwo = _Skill.transform.FindChild("Step_two").gameObject;
			_StepTwo.SetActive(true);
			var skill = _Skill.GetComponent<SkillCtrl>();
			var skillStepTwo = skill.SkillStepTwo;
			skill.SetStepTwoEnable(true);
			// The level count comes from LvUpNum, which was set when the step-one button was
			// clicked.
			skillStepTwo.SetWeaponParam(_data.weaponData, point, _LvUpNum);
			InitializeSteptwo(skillStepTwo.gameObject, OnOk, OnClose);
		}

		/// <summary>
		/// スキルレベルup 衣装の場合
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="OnOk"></param>
		/// <param name="OnClose"></param>
		/// <param name="point"></param>
		public void InitializeCostumeSkillStepTwo(CostumeListData _data,int point, Action OnOk, Action OnClose)
		{
			// Unlike the weapon version, Step_two is not activated here; InitializeSteptwo
			// activates _StepTwo instead.
			_Skill.SetActive(true);
			_StepTwo = _Skill.transform.FindChild("Step_two").gameObject;
			var skill = _Skill.GetComponent<SkillCtrl>();
			var skillStepTwo = skill.SkillStepTwo;
			skill.SetStepTwoEnable(true);
			skillStepTwo.SetCostumeParam(_data.costumeData, point, _LvUpNum);
			InitializeSteptwo(skillStepTwo.gameObject, OnOk, OnClose);
		}

		/// <summary>
		/// 武器levelup stepThree
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="beforePoint"></param>
		/// <param name="afterPoint"></param>
		public void InitializeWeaponStepThree(WeaponLvUpData _data, int beforePoint, int afterPoint)
		{
			// The icon always shows the before record, while the parameter rows compare the before
			// and after records of the level-up result and the point row shows points before and
			// after.
			_Weapon.SetActive(true);
			var stepThree = _Weapon.transform.FindChild("Step_three").gameObject;
			var itemIcon = stepThree.transform.FindChild("ItemIcon").gameObject;
			var paramObj = stepThree.transform.FindChild("Param").GetComponent<WeaponParamMgr>();
			stepThree.gameObject.SetActive(true);
			var iconObj = itemIcon.GetComponent<Common.ItemIcon>();
			var charWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.before.weaponId];
			iconObj.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, _data.before.weaponId, _data.before.weaponLevel, _data.before.evolution, charWeapon.characterId, charWeapon.rarity);
			iconObj.setShadow(false);

			paramObj.SetBeforeLevel(_data.before.weaponLevel, _data.before.weaponMaxLv);
			paramObj.SetBeforeAttack(Common.CharaParamUtility.AttackParam(_data.before.weaponId, _data.before.weaponLevel));
			paramObj.SetAfterLevel(_data.after.weaponLevel, _data.after.weaponMaxLv);
			paramObj.SetAfterAttack(Common.CharaParamUtility.AttackParam(_data.after.weaponId, _data.after.weaponLevel));
			paramObj.SetReinforcePoint(beforePoint, afterPoint);
		}

		/// <summary>
		/// 衣装levelup stepThree
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="beforePoint"></param>
		/// <param name="afterPoint"></param>
		public void InitializeCostumeStepThree(CostumeLvUpData _data, int beforePoint, int afterPoint)
		{
			// Costume counterpart of the weapon result: the icon uses the before record, and the
			// rows compare endurance and agility before and after.
			_Costume.SetActive(true);
			var charCostume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.before.costumeId];
			var stepThree = _Costume.transform.FindChild("Step_three").gameObject;
			var itemIcon = stepThree.transform.FindChild("ItemIcon").gameObject;
			var paramObj = stepThree.transform.FindChild("Param").GetComponent<CostumeParamMgr>();
			stepThree.gameObject.SetActive(true);
			var iconObj = itemIcon.GetComponent<Common.ItemIcon>();
			iconObj.chanageIcon(Common.ItemIcon.ItemCategory.Costume,_data.before.costumeId, _data.before.costumeLevel, _data.before.evolution, charCostume.characterId, charCostume.rarity);
			iconObj.setShadow(false);

			paramObj.SetBeforeLevel(_data.before.costumeLevel, _data.before.costumeMaxLv);
			paramObj.SetBeforeGard(Common.CharaParamUtility.EnduranceParam(_data.before.costumeId,_data.before.costumeLevel));
			paramObj.SetBeforeAgility(Common.CharaParamUtility.AgilityParam(_data.before.costumeId,_data.before.costumeLevel));
			paramObj.SetAfterLevel(_data.after.costumeLevel, _data.after.costumeMaxLv);
			paramObj.SetAfterGard(Common.CharaParamUtility.EnduranceParam(_data.after.costumeId, _data.after.costumeLevel));
			paramObj.SetAfterAgility(Common.CharaParamUtility.AgilityParam(_data.after.costumeId, _data.after.costumeLevel));
			paramObj.SetReinforcePoint(beforePoint, afterPoint);
		}

		/// <summary>
		/// 武器解放stepThree
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="itemId"></param>
		/// <param name="beforeValue"></param>
		/// <param name="afterValue"></param>
		public void InitializeAwakeWeaponStepThree(WeaponData _data,int itemId, int beforeValue, int afterValue)
		{
			// Hides steps one and two and shows step three of the awakening panel.
			_Awake.SetActive(true);
			AwakeCtrl awake = _Awake.GetComponent<AwakeCtrl>();
			awake.StepOneEnable(false);
			awake.StepTwoEnable(false);
			awake.StepThreeEnable(true);

			MasterItems masterItems = GameSystem.instance.master_data_service.masterItems;
			MasterCharacterWeaponsData characterWeaponsData = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.weaponId];
			// Item master keys join the item id and the numeric AwakeItem kind with an underscore.
			string itemKey = itemId + "_" + (int)Common.ItemIcon.ItemKind.AwakeItem;
			awake.StepThreeSetParamBase(masterItems[itemKey].itemName, beforeValue, afterValue);

			awake.StepThreeSetParamItemIcon(_data.weaponId, _data.evolution, characterWeaponsData.characterId, characterWeaponsData.rarity, Common.ItemIcon.ItemCategory.Weapon);
			// _data is already the awakened record, so the old cap is taken as the new cap minus
			// 10. Example: cap 50 is shown as 40 → 50.
			awake.StepThreeSetParamLevel(_data.weaponMaxLv - 10, _data.weaponMaxLv);
			awake.StepThreeSetParamStar(_data.evolution, characterWeaponsData.rarity);
		}

		/// <summary>
		/// Costume counterpart of InitializeAwakeWeaponStepThree, with the same step switch, the
		/// same item key format and the same cap-minus-10 rule, using costume master data.
		/// </summary>
		public void InitializeAwakeCostumeStepThree(CostumeData _data, int itemId, int beforeValue, int afterValue)
		{
			_Awake.SetActive(true);
			AwakeCtrl awake = _Awake.GetComponent<AwakeCtrl>();
			awake.StepOneEnable(false);
			awake.StepTwoEnable(false);
			awake.StepThreeEnable(true);

			MasterItems masterItems = GameSystem.instance.master_data_service.masterItems;
			MasterCharacterCostumeData characterCostumesData = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.costumeId];
			string itemKey = itemId + "_" + (int)Common.ItemIcon.ItemKind.AwakeItem;
			awake.StepThreeSetParamBase(masterItems[itemKey].itemName, beforeValue, afterValue);

			awake.StepThreeSetParamItemIcon(_data.costumeId, _data.evolution, characterCostumesData.characterId, characterCostumesData.rarity, Common.ItemIcon.ItemCategory.Costume);
			awake.StepThreeSetParamLevel(_data.costumeMaxLv - 10, _data.costumeMaxLv);
			awake.StepThreeSetParamStar(_data.evolution, characterCostumesData.rarity);
		}
		/// <summary>
		/// スキルレベルup　武器の場合
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="beforePoint"></param>
		/// <param name="afterPoint"></param>
		public void InitializeWeaponSkillStepThree(WeaponLvUpData _data, int beforePoint ,int afterPoint)
		{
			// Switches the skill panel from step two to step three.
			_Skill.SetActive(true);
			var skillObj = _Skill.GetComponent<SkillCtrl>();
			skillObj.SetStepTwoEnable(false);
			skillObj.SetStepThreeEnable(true);
			var stepThree = skillObj.SkillStepThree;
			var charWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons[_data.before.weaponId];
			
			MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;

			// Both slots default to skill id 0 and level 0; the before row is set only when at
			// least one slot had a skill.
			bool flag = false;
			int beforeSkill1 = 0;
			int beforeSkill1Lv = 0;
			int beforeSkill2 = 0;
			int beforeSkill2Lv = 0;
			if (_data.before.skillLvUpId1 > 0)
			{
				flag = true;
				beforeSkill1 = masterSkillLevelUps[_data.before.skillLvUpId1].skillId;
				beforeSkill1Lv = masterSkillLevelUps[_data.before.skillLvUpId1].level;
			}
			if (_data.before.skillLvUpId2 > 0)
			{
				flag = true;
				beforeSkill2 = masterSkillLevelUps[_data.before.skillLvUpId2].skillId;
				beforeSkill2Lv = masterSkillLevelUps[_data.before.skillLvUpId2].level;
			}
			if (flag)
			{
				stepThree.SetBeforeSkillParam(beforeSkill1, beforeSkill1Lv, beforeSkill2, beforeSkill2Lv);
			}
			stepThree.SetItemIcon(Common.ItemIcon.ItemCategory.Weapon, _data.before.weaponId, _data.before.evolution, charWeapon.characterId, charWeapon.rarity);
			// After levels overwrite the before-level variables while the skill ids stay from the
			// before record. A slot whose after id is 0 keeps its before level.
			if (_data.after.skillLvUpId1 > 0)
			{
				beforeSkill1Lv = masterSkillLevelUps[_data.after.skillLvUpId1].level;
			}
			if (_data.after.skillLvUpId2 > 0)
			{
				beforeSkill2Lv = masterSkillLevelUps[_data.after.skillLvUpId2].level;
			}
			stepThree.SetAfterSkillParam(beforeSkill1, beforeSkill1Lv, beforeSkill2, beforeSkill2Lv);
			stepThree.SetReinforcePoint(beforePoint, afterPoint);
		}

		/// <summary>
		/// スキルレベルup 衣装の場合
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="beforePoint"></param>
		/// <param name="afterPoint"></param>
		public void InitializeCostumeSkillStepThree(CostumeLvUpData _data, int beforePoint, int afterPoint)
		{
			// Costume counterpart of InitializeWeaponSkillStepThree, with the same flag and
			// level-overwrite rules.
			_Skill.SetActive(true);
			var skillObj = _Skill.GetComponent<SkillCtrl>();
			skillObj.SetStepTwoEnable(false);
			skillObj.SetStepThreeEnable(true);
			var stepThree = skillObj.SkillStepThree;
			var charCostume = GameSystem.instance.master_data_service.masterCharacterCostumes[_data.before.costumeId];

			MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;

			bool flag = false;
			int beforeSkill1 = 0;
			int beforeSkill1Lv = 0;
			int beforeSkill2 = 0;
			int beforeSkill2Lv = 0;
			if (_data.before.skillLvUpId1 > 0)
			{
				flag = true;
				beforeSkill1 = masterSkillLevelUps[_data.before.skillLvUpId1].skillId;
				beforeSkill1Lv = masterSkillLevelUps[_data.before.skillLvUpId1].level;
			}
			if (_data.before.skillLvUpId2 > 0)
			{
				flag = true;
				beforeSkill2 = masterSkillLevelUps[_data.before.skillLvUpId2].skillId;
				beforeSkill2Lv = masterSkillLevelUps[_data.before.skillLvUpId2].level;
			}
			if (flag)
			{
				stepThree.SetBeforeSkillParam(beforeSkill1, beforeSkill1Lv, beforeSkill2, beforeSkill2Lv);
			}
			stepThree.SetItemIcon(Common.ItemIcon.ItemCategory.Costume, _data.before.costumeId, _data.before.evolution, charCostume.characterId, charCostume.rarity);
			if (_data.after.skillLvUpId1 > 0)
			{
				beforeSkill1Lv = masterSkillLevelUps[_data.after.skillLvUpId1].level;
			}
			if (_data.after.skillLvUpId2 > 0)
			{
				beforeSkill2Lv = masterSkillLevelUps[_data.after.skillLvUpId2].level;
			}
			stepThree.SetAfterSkillParam(beforeSkill1,beforeSkill1Lv,beforeSkill2,beforeSkill2Lv);
			stepThree.SetReinforcePoint(beforePoint, afterPoint);
		}

		/// <summary>
		/// stepThreeの表示を変えるメソッド
		/// </summary>
		/// <param name="Line"></param>
		/// <param name="old_param"></param>
		/// <param name="new_param"></param>
		/// <param name="max_param"></param>
		private void StepThreeSetLabel(Transform Line, int old_param, int new_param, int max_param)
		{
			// Writes the old and new values and the difference in brackets, adding a plus sign
			// only to non-negative changes. Example: 120 → 135 gives (+15), 10 → 8 gives (-2), and
			// 5 → 5 gives (+0).
			Line.FindChild("before").GetComponent<UILabel>().text = old_param.ToString();
			Line.FindChild("After").GetComponent<UILabel>().text = new_param.ToString();
			string setStr = "(+";
			if ((new_param - old_param) < 0)
			{
				setStr = "(";
			}
			Line.FindChild("UpNum").GetComponent<UILabel>().text = setStr + (new_param - old_param).ToString() + ")";
			// 赤文字表示はmax値が-1でない場合 かつ 最大値に到達した場合

			if (max_param != -1 && new_param == max_param)
			{
				// The Max marker is turned on when the new value reaches max_param, with -1
				// meaning there is no cap; nothing in this method turns it back off.
				Line.FindChild("Max").gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// 右のパラメーターを表示させなくする。
		/// </summary>
		public void ParamOff()
		{
			// Needs Param and Icon cached by a step-one or step-two call; after a weapon or
			// costume step two, Param refers to the step-two block.
			Param.SetActive(false);
			Icon.SetActive(false);
		}
		/// <summary>
		/// Five display modes numbered 0 to 4, one for each of the weapon, costume, skill and two
		/// awakening panels.
		/// </summary>
		public enum DispState
		{
			Weapon = 0,
			Costume = 1,
			Skill = 2,
			AwakeWeapon = 3,
			AwakeCostume = 4
		}
		#endregion

		#region プライベートメソッド
		
		/// <summary>
		/// stepTwoの確定を表示
		/// </summary>
		/// <param name="step_two"></param>
		/// <param name="OnOK"></param>
		/// <param name="OnClose"></param>
		private void InitializeSteptwo(GameObject step_two,Action OnOK,Action OnClose)
		{
			// Works on _StepTwo, so callers must assign it first. EventDelegate.Set replaces any
			// earlier handler, so reopening the window does not stack extra OK or Cancel calls.
			_StepTwo.SetActive(true);
			_StepTwo.transform.FindChild("Label");
			var grid = _StepTwo.transform.FindChild("Grid");

			EventDelegate.Set(grid.FindChild("Cancel").GetComponent<UIButton>().onClick, () =>
			{
				OnClose();
			});

			EventDelegate.Set(grid.FindChild("OK").GetComponent<UIButton>().onClick, () =>
			{
				OnOK();
			});
		}

		/// <summary>
		/// スキルの名前を取得して出してくれる。
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="sentence"></param>
		/// <param name="lv"></param>
		private void SetSkillData(Transform _data, string sentence,string lv)
		{
			// Expects Sentence and Level label children under the given slot transform.
			_data.FindChild("Sentence").GetComponent<UILabel>().text = sentence;
			_data.FindChild("Level").GetComponent<UILabel>().text = lv;
		}

		/// <summary>
		/// 武器事の設定。
		/// </summary>
		private void ParamSet()
		{
			// Grid and Center are always taken from the current _StepOne, so _StepOne must already
			// be assigned.
			Grid = _StepOne.transform.FindChild("Grid").gameObject;
			Center = _StepOne.transform.FindChild("Center").gameObject;
		}

		/// <summary>
		/// ボタンの設定
		/// </summary>
		/// <param name="btn"></param>
		/// <param name="name"></param>
		/// <param name="point"></param>
		/// <param name="env"></param>
		/// <param name="isOn"></param>
		private void ButtonSet(Transform btn, string name, int point, Action env, bool isOn)
		{
			// The cost label shows the number with a pt suffix, and the action label adds a fixed
			// suffix to name. isOn only toggles isEnabled, so a disabled button still shows its
			// cost.
			btn.transform.FindChild("Num").GetComponent<UILabel>().text = point.ToString() + "pt";
			btn.transform.FindChild("Label").GetComponent<UILabel>().text = name + "上げる";
			btn.GetComponent<UIButton>().isEnabled = isOn;
			// The click handler plays a sound, stores the cost in Point, then runs env. The env
			// passed from the Initialize methods sets LvUpNum and then calls the caller's action,
			// so both values are ready when that action runs.
			EventDelegate.Set(btn.GetComponent<UIButton>().onClick, () =>
			{
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel",null,false,0);
				Point = point;
				// With a null env, a click still plays the sound and sets Point.
				if (env != null)
				{
					env();
				}
			});
		}
		#endregion
	}
}
