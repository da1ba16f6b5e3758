/*
 * Fills the skill-creation result panel from a server success response and binds its OK button to
 * the caller's callback. The emblem icon, result text, gained ability, emblem count and
 * reinforce-point change are all set in one Show call, and the callback runs only when OK is
 * pressed.
 */
using UnityEngine;
using System;
using Common;
using WebClient.Struct;

namespace PowerUp
{
	public class SkillCreateResultWindowCtrl : MonoBehaviour {
		[SerializeField] private UIButton _OK;
		[SerializeField] private GameObject _ItemIcon;
		[SerializeField] private UILabel _ResultLabel;
		[SerializeField] private UpForceCtrl _UpForce;
		[SerializeField] private EmblemLabelCtrl _Emblem;
		[SerializeField] private EmblemLabelCtrl _ReinforcePoint;

		public void Show(WebClient.API.badgeSuccessRespons _data, int masterBaseBadgeId, int itemNum, int beforePoint, int afterPoint, Action env) {
			//OKボタン
			EventDelegate.Set(_OK.onClick, ()=>{
				env();
			});

			//エンブレムアイコン
			_ItemIcon.GetComponent<Common.ItemIcon>().chanageIcon(Common.ItemIcon.ItemCategory.Emblem, masterBaseBadgeId);
			_ItemIcon.GetComponent<Common.ItemIcon>().setShadow(false);
			
			//成功度
			if(_data.successResult == 1){
				_ResultLabel.text = "スキル生成成功！";
			}else if(_data.successResult == 2){
				_ResultLabel.text = "スキル生成大成功！";
			}else if(_data.successResult == 3){
				_ResultLabel.text = "スキル生成超成功！";
			}
			
			//獲得能力上昇
			_UpForce.SetParam(_data.skillId);

			//残りエンブレム数
			_Emblem.SetParam(itemNum, itemNum - 1);

			//残り強化ポイント数
			_ReinforcePoint.SetParam(beforePoint, afterPoint);

		}
	}
}
