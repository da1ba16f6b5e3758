/*
 * Shows a costume's endurance and agility, computed from its id and level, and a skill panel that
 * is visible only when the skill reports itself active after SetParam.
 */
using UnityEngine;
using TrainingSelect_Common.LevelSkillUp_StepOne;
using WebClient.Struct;

namespace TrainingSelect_Common
{
	public class DiscriptionCostumeParam : MonoBehaviour {

		[SerializeField]
		private UILabel _GardNum;

		[SerializeField]
		private UILabel _SpeedNum;

		[SerializeField]
		private SkillMgr _Skill;


		public bool isActive
		{
			get
			{
				return _Skill.isActive;
			}
		}
		
		public void Initialize(WebClient.Struct.CostumeData _data)
		{
			_GardNum.text = Common.CharaParamUtility.EnduranceParam(_data.costumeId, _data.costumeLevel).ToString();
			_SpeedNum.text = Common.CharaParamUtility.AgilityParam(_data.costumeId, _data.costumeLevel).ToString();
			_Skill.SetParam(_data);
			_Skill.gameObject.SetActive(_Skill.isActive);
		}
	}
}
