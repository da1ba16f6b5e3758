using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepOne
{
	public class ParamCtrl : MonoBehaviour {
		[SerializeField]Awake_StepOne_Param_AttackCtrl _AttackCtrl;//攻撃力をコントローラー
		[SerializeField]Awake_StepOne_Param_AttackCtrl _EnduranceCtrl;//耐久力をコントローラー
		[SerializeField]Awake_StepOne_Param_AttackCtrl _AgilityCtrl;//敏捷をコントローラー
		[SerializeField]Awake_StepOne_Param_LevelCtrl _LevelCtrl;//レベルコントローラー
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepOne.Param.SkillCtrl _Skill1Ctrl;//スキルコントローラー1
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepOne.Param.SkillCtrl _Skill2Ctrl;//スキルコントローラー2

		/// <summary>
		/// 攻撃力をコントローラーセット
		/// </summary>
		/// <param name="attack">Attack.</param>
		public void SetAttackParam(int attack){
			this._AttackCtrl.gameObject.SetActive(true);
			this._EnduranceCtrl.gameObject.SetActive(false);
			this._AgilityCtrl.gameObject.SetActive(false);
			this._AttackCtrl.SetParam(attack);
		}

		/// <summary>
		/// 耐久力・敏捷のセット
		/// </summary>
		/// <param name="endurance">Endurance.</param>
		/// <param name="agility">Agility.</param>
		public void SetCostumeParam(int endurance,int agility){
			this._AttackCtrl.gameObject.SetActive(false);
			this._EnduranceCtrl.gameObject.SetActive(true);
			this._AgilityCtrl.gameObject.SetActive(true);
			this._EnduranceCtrl.SetParam(endurance);
			this._AgilityCtrl.SetParam(agility);
		}

		/// <summary>
		/// レベルだけセットする
		/// </summary>
		/// <param name="nowLevel">Now level.</param>
		/// <param name="maxLevel">Max level.</param>
		public void SetLevelCtrl(int nowLevel,int maxLevel){
			this._LevelCtrl.SetParam(nowLevel,maxLevel);
		}

		/// <summary>
		/// スキル1のレベルをセットする
		/// </summary>
		/// <param name="sentence">Sentence.</param>
		/// <param name="level">Level.</param>
		/// <param name="upParam">Up parameter.</param>
		/// <param name="upNum">Up number.</param>
		public void SetSkill1Param(string sentence,int level,string upParam,int upNum){
			this._Skill1Ctrl.gameObject.SetActive(true);
			this._Skill1Ctrl.SetParam(sentence,level,upParam,upNum);
		}

		/// <summary>
		/// スキル2のレベルをセットする
		/// </summary>
		/// <param name="sentence">Sentence.</param>
		/// <param name="level">Level.</param>
		/// <param name="upParam">Up parameter.</param>
		/// <param name="upNum">Up number.</param>
		public void SetSkill2Param(string sentence,int level,string upParam,int upNum){
			this._Skill2Ctrl.gameObject.SetActive(true);
			this._Skill2Ctrl.SetParam(sentence,level,upParam,upNum);
		}
	}

}
