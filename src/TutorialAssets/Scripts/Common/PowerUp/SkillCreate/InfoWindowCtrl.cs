/*
 * Routes each of three skill slots to its own SkillCreateBtnCtrl and passes the skill id and click
 * callback straight through. The display rules for a slot live in SkillCreateBtnCtrl.SetParam.
 */
using UnityEngine;
using System;
using Common;
using WebClient.Struct;

namespace PowerUp
{
	public class InfoWindowCtrl : MonoBehaviour {
		[SerializeField] private SkillCreateBtnCtrl _One;
		[SerializeField] private SkillCreateBtnCtrl _Two;
		[SerializeField] private SkillCreateBtnCtrl _Three;


		/// <summary>
		/// スキル1の表示
		/// </summary>
		/// <param name="skillId">表示したいスキルID</param>
		/// <param name="env">ＯＫ押したら表示したい行動</param>
		public void SetSkillOne(int skillId, Action env){
			// A skillId of 0 or less shows the slot as empty with a create label.
			_One.SetParam(skillId, env);
		}

		/// <summary>
		/// スキル２の表示
		/// </summary>
		public void SetSkillTwo(int skillId, Action env){
			_Two.SetParam(skillId, env);
		}

		/// <summary>
		/// スキル３の表示
		/// </summary>
		public void SetSkillThree(int skillId, Action env){
			_Three.SetParam(skillId, env);
		}
	}
}
