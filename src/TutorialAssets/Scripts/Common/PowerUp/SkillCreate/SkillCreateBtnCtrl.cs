/*
 * Sets up one skill slot button. An id of 0 or below shows a green create button with an empty
 * description. A positive id looks the skill up in the master skill table to get its name and
 * description.
 */
using UnityEngine;
using System;
using Common;
using WebClient.Struct;

namespace PowerUp
{
	public class SkillCreateBtnCtrl : MonoBehaviour
	{
		[SerializeField] private GameObject _Button;
		[SerializeField] private UILabel _ButtonLabel;
		[SerializeField] private UILabel _Name;
		[SerializeField] private UILabel _Discription;
		
		
		
		/// <summary>
		/// ボタンのパラメータ設定
		/// </summary>
		public void SetParam (int SkillId, Action env){

			if(SkillId <= 0){
				//スキル未所持
				_Button.GetComponent<UISprite>().spriteName = "button_green";
				_Button.GetComponent<UIButton>().normalSprite = "button_green";

				_ButtonLabel.text = "新規生成";
				_Name.text = "スキルは設定されていません";
				_Discription.text = string.Empty;
			}else{
				//スキル所持済み
				_Button.GetComponent<UISprite>().spriteName = "common_button_hexagon_01";
				_Button.GetComponent<UIButton>().normalSprite = "common_button_hexagon_01";

				_ButtonLabel.text = "削除";
				var skill = GameSystem.instance.master_data_service.masterSkills;
				_Name.text = skill[SkillId].skillName;
				_Discription.text = skill[SkillId].description;
			}
			// The same env runs in both cases, and Set replaces any earlier click handler.
			EventDelegate.Set(_Button.GetComponent<UIButton>().onClick, ()=>{
				env();
			});
		}
	}
}
