/*
 * Fills the skill-reinforcement confirmation panels. SkillCtrl shows or hides two step panels and
 * exposes their controllers. Skill_StepTwoCtrl looks up a weapon's or costume's skill level-up ids
 * in master data, then fills before/after skill rows and a confirmation message.
 * Skill_StepThreeCtrl fills the same kind of rows from values the caller passes in, along with
 * reinforcement points and an item icon. Both step panels write their skill rows through
 * Skill_SkillMgr, which forwards to two Skill_SkillCtrl rows, and a row hides itself when its
 * skill id is not positive.
 */
using UnityEngine;

public class SkillCtrl : MonoBehaviour {
	[SerializeField]
	GameObject _SkillStepTwo;
	/// <summary>
	/// GetComponent runs on every read of this property; the result is not cached, so callers that
	/// use it often repeat the lookup.
	/// </summary>
	public Skill_StepTwoCtrl SkillStepTwo{
		get {
			return _SkillStepTwo.GetComponent<Skill_StepTwoCtrl>();
		}
	}

	[SerializeField]
	GameObject _SkillStepThree;
	public Skill_StepThreeCtrl SkillStepThree{
		get {
			return _SkillStepThree.GetComponent<Skill_StepThreeCtrl>();
		}
	}

	public  void SetStepTwoEnable(bool flag){
		_SkillStepTwo.SetActive (flag);
	}

	public  void SetStepThreeEnable(bool flag){
		_SkillStepThree.SetActive (flag);
	}


}


public class Skill_SkillCtrl : MonoBehaviour {
	[SerializeField]
	UILabel _Level;

	[SerializeField]
	UILabel _Sentence;

	[SerializeField]
	UILabel _Diff;

	/// <summary>
	/// The diff label shows afterLevel minus beforeLevel, so 3 and 5 give "(+2)"; _Diff is optional
	/// and is skipped when it is not assigned.
	/// </summary>
	public void SetParam(int skillId , int beforeLevel , int afterLevel =0  ){
		// A skill id of 0 or below marks an empty slot, so the whole row is hidden instead of
		// being filled.
		if (skillId > 0) {
			this.gameObject.SetActive (true);
			// Skill names come from the skills master table, indexed by skill id.
			MasterSkills masterSkill = GameSystem.instance.master_data_service.masterSkills;
			_Level.text = beforeLevel.ToString ();
			_Sentence.text = masterSkill [skillId].skillName;
			if(_Diff!=null)
			{
				_Diff.text = "(+" + (afterLevel  - beforeLevel) +")";
			}
		} else {
			this.gameObject.SetActive (false);
		}
	}
}
public class Skill_SkillMgr : MonoBehaviour {


	[SerializeField]
	Skill_SkillCtrl _Skill1;
	[SerializeField]
	Skill_SkillCtrl _Skill2;


	/// <summary>
	/// The two after-levels come last and default to 0, so callers that leave them out get diff
	/// labels computed against 0.
	/// </summary>
	public void SetParam(int skillId1,int beforeLevel1,int skillId2,int beforeLevel2,int afterLevel1=0,int afterLevel2=0 ){
		_Skill1.SetParam (skillId1 , beforeLevel1,afterLevel1);
		_Skill2.SetParam (skillId2 , beforeLevel2,afterLevel2);
	}
}
 


public class Skill_StepThreeCtrl : MonoBehaviour {

	[SerializeField]
	Skill_SkillMgr _BeforeSkill;

	[SerializeField]
	Skill_SkillMgr _AfterSkill;
	
	[SerializeField]
	ReinforcePointCtrl _Base;
	
	[SerializeField]
	Common.ItemIcon  _PartnerItem;
	

	/// <summary>
	/// Neither setter passes after-levels, so any diff labels in these rows are computed against
	/// the default of 0.
	/// </summary>
	public void SetBeforeSkillParam(int skillId1 ,int skillLevel1 ,int skillId2 , int skillLevel2 ){
		_BeforeSkill.SetParam (skillId1 , skillLevel1 , skillId2 , skillLevel2);
	}
	public void SetAfterSkillParam(int skillId1 ,int skillLevel1 ,int skillId2 , int skillLevel2 ){
		_AfterSkill.SetParam (skillId1 , skillLevel1 , skillId2 , skillLevel2);
	}
	public void SetReinforcePoint(int beforePoint ,int afterPoint){
		_Base.SetParam (beforePoint , afterPoint);
	}
   
	/// <summary>
	/// Shadow is switched off before the icon changes, and 0 fills the third icon argument, where
	/// the step-two panel passes an item level.
	/// </summary>
	public void SetItemIcon(Common.ItemIcon.ItemCategory _Category, int itemId, int evol, int charaId, int rarity){
		_PartnerItem.setShadow(false);
		_PartnerItem.chanageIcon (_Category, itemId, 0, evol,charaId, rarity);
	}
   


}
public class Skill_StepTwoCtrl : MonoBehaviour {

	[SerializeField]
	Skill_SkillMgr _BeforeSkill;
	
	[SerializeField]
	Skill_SkillMgr _AfterSkill;

	[SerializeField]
	Common.ItemIcon  _PartnerIcon;

	[SerializeField]
	UILabel _CenterLabel;

	/// <summary>
	/// The weapon's character id and rarity come from the weapon master row keyed by weaponId; the
	/// icon is updated even when the weapon has no skill level-up.
	/// </summary>
	public void SetWeaponParam(WebClient.Struct.WeaponData _data ,int usePoint , int UpNum){
		MasterCharacterWeaponsData charaWeaponData = GameSystem.instance.master_data_service.masterCharacterWeapons [_data.weaponId];
		MasterSkillLevelUps skillLevelUpDat = GameSystem.instance.master_data_service.masterSkillLevelUps;
		_PartnerIcon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon,_data.weaponId,_data.weaponLevel,_data.evolution,charaWeaponData.characterId,charaWeaponData.rarity);

		// flag records whether at least one of the two level-up ids is positive; if neither is,
		// SetParam is skipped and the rows and message keep their previous content.
		bool flag =false;
		int Skill_Id_1 =0;
		int Level_1 =0;
		int Skill_Id_2 =0;
		int Level_2 =0;

		if (_data.skillLvUpId1 > 0) {
			flag =true;
			// The level-up master table maps a level-up id to a skill id and its current level; a
			// slot left at 0 later hides its row.
			Skill_Id_1 = skillLevelUpDat [_data.skillLvUpId1].skillId;
			Level_1 = skillLevelUpDat [_data.skillLvUpId1].level;
		}
		
		if (_data.skillLvUpId2 > 0) {
			flag =true;
			Skill_Id_2 = skillLevelUpDat [_data.skillLvUpId2].skillId;
			Level_2 = skillLevelUpDat [_data.skillLvUpId2].level;
		}
		if(flag){
			SetParam(usePoint,UpNum,Skill_Id_1,Level_1,Skill_Id_2,Level_2,true);
		}

	}

	/// <summary>
	/// Same steps as SetWeaponParam, but the costume icon gets 0 for evolution and reads character
	/// id and rarity from the costume master.
	/// </summary>
	public void SetCostumeParam(WebClient.Struct.CostumeData _data ,int usePoint , int UpNum){

		MasterCharacterCostumes charaCostumeData = GameSystem.instance.master_data_service.masterCharacterCostumes;
		MasterSkillLevelUps skillLevelUpDat = GameSystem.instance.master_data_service.masterSkillLevelUps;

		_PartnerIcon.chanageIcon (Common.ItemIcon.ItemCategory.Costume, _data.costumeId , _data.costumeLevel, 0,charaCostumeData [_data.costumeId].characterId , charaCostumeData [_data.costumeId].rarity);


		bool flag =false;
		int Skill_Id_1 =0;
		int Level_1 =0;
		int Skill_Id_2 =0;
		int Level_2 =0;
		
		if (_data.skillLvUpId1 > 0) {
			flag =true;
			Skill_Id_1 = skillLevelUpDat [_data.skillLvUpId1].skillId;
			Level_1 = skillLevelUpDat [_data.skillLvUpId1].level;
		}
		
		if (_data.skillLvUpId2 > 0) {
			flag =true;
			Skill_Id_2 = skillLevelUpDat [_data.skillLvUpId2].skillId;
			Level_2 = skillLevelUpDat [_data.skillLvUpId2].level;
		}
		if(flag){
			SetParam(usePoint,UpNum,Skill_Id_1,Level_1,Skill_Id_2,Level_2,false);
		}
	}

	/// <summary>
	/// The before rows show the stored levels and the after rows add upNum to both; for example,
	/// levels 2 and 4 with upNum 1 show as 3 and 5. An empty slot still gets a level of upNum, but
	/// its row stays hidden because its id is 0.
	/// </summary>
	private void SetParam(int usePoint ,int upNum ,int skillId1 , int skillLv1 ,int skillId2 ,int skillLv2 ,bool isWeapon){
		_PartnerIcon.setShadow(false);
		_BeforeSkill.SetParam (skillId1, skillLv1, skillId2, skillLv2, 0,0);
		_AfterSkill.SetParam (skillId1 , skillLv1 + upNum, skillId2 , skillLv2 + upNum, 0,0);
		// isWeapon picks the item word (weapon or costume) inserted into the message, and usePoint
		// is the point count quoted in it.
		string str ="武器";
		if(!isWeapon){
			str = "衣装";
		}
		_CenterLabel.text ="強化ポイントを"+usePoint+"使用して\n"+str +"のスキルの強化をおこないます。\nよろしいですか？"; 
	}
}
