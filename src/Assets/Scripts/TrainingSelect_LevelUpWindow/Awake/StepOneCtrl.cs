using UnityEngine;
using System;

namespace TrainingSelect_LevelUpWindow.Awake
{
	public class StepOneCtrl : MonoBehaviour {
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepOne.ParamCtrl _ParamCtrl;
		//パネル中央部
		[SerializeField]Awake_CenterCtrl _CenterCtrl;

		//素材選択用グリッド部
		[SerializeField] Awake_GridCtrl _GridCtrl;

		[SerializeField] Common.ItemIcon _ItemIcon;

		//所持数が足りない時に不透明にしたいからデータ保持する
		bool _IsShortage;

		/// <summary>
		/// パラメータパネルにセットするもろもろまとめたクラス
		/// </summary>
		public class ParamData{
			/// <summary>
			/// The attack.
			/// </summary>
			public int attack;
			/// <summary>
			/// The now level.
			/// </summary>
			public int nowLevel = 0;
			/// <summary>
			/// The max level.
			/// </summary>
			public int maxLevel = 0;
			/// <summary>
			/// The endruance.
			/// </summary>
			public int endurance;
			/// <summary>
			/// The agility.
			/// </summary>
			public int agility;
			/// <summary>
			/// Itemの種類
			/// </summary>
			public Common.ItemIcon.ItemCategory itemCategory;

			/// <summary>
			/// スキル
			/// </summary>
			/// <value>The skill data.</value>
			public SkillData[] skillData = new SkillData[2];
		}
		public class SkillData{
			public int skillId;

			/// <summary>
			/// The sentence.
			/// </summary>
			public string sentence = null;
			public int level = 0;
			public string upParam = null;
			public int upNum = 0;
		}

		/// <summary>
		/// パラメータをまとめて入れたクラスを元にパラメータセットする
		/// 装備と武器で分けてセットすることを想定
		/// </summary>
		/// <param name="_param">Param.</param>
		public void SetParam(ParamData _param){
			switch (_param.itemCategory) {
			case Common.ItemIcon.ItemCategory.Weapon:
				//攻撃力だけセットしたい
				this._ParamCtrl.SetAttackParam(_param.attack);
				break;
			case Common.ItemIcon.ItemCategory.Costume:
				//耐久力と敏捷をセットしたい
				this._ParamCtrl.SetCostumeParam(_param.endurance, _param.agility);
				break;
			}
			//レベルは共通だからここでセットしてOK
			this._ParamCtrl.SetLevelCtrl(_param.nowLevel,_param.maxLevel);

			//スキル
			if(_param.skillData!=null){
				//スキルがないときにスキルセットしない
				bool skillExistsBl = false;
				if(_param.skillData[0]!=null && _param.skillData[0].skillId>0){
					skillExistsBl = true;
					this._ParamCtrl.SetSkill1Param(_param.skillData[0].sentence,_param.skillData[0].level,_param.skillData[0].upParam,_param.skillData[0].upNum);
				}
				if(_param.skillData[1]!=null && _param.skillData[1].skillId>0){
					skillExistsBl = true;
					this._ParamCtrl.SetSkill2Param(_param.skillData[1].sentence,_param.skillData[1].level,_param.skillData[1].upParam,_param.skillData[1].upNum);
				}
				//スキルがひとつも存在しないならセットしない
				_ParamCtrl.transform.FindChild("Skill").gameObject.SetActive(skillExistsBl);
			}
		}

		/// <summary>
		/// 中央部データセット
		/// </summary>
		/// <param name="haveNum">Have number.</param>
		/// <param name="num">Number.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="itemCategory">Item category.</param>
		public void SetCenter(int haveNum,int num,int id,int itemId,Common.ItemIcon.ItemCategory itemCategory){
			this._CenterCtrl.SetParam(haveNum,num, id, itemId, itemCategory);
			this._IsShortage = this._CenterCtrl.IsShortage;
		}

		/// <summary>
		/// 選択用グリッド部セット
		/// </summary>
		/// <param name="onOK">On ok.</param>
		/// <param name="onCancel">On cancel.</param>
		public void SetGrid(Action onOK , Action onCancel ){
			this._GridCtrl.SetParam(onOK,onCancel,this._IsShortage);
		}
		/// <summary>
		/// アイテムのアイコン変更
		/// </summary>
		/// <param name="Id">Identifier.</param>
		/// <param name="level">Level.</param>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="rare">Rare.</param>
		/// <param name="itemCategory">Item category.</param>
		public void SetItemIcon(int Id,int level,int evolNum,int charaId,int rare,Common.ItemIcon.ItemCategory itemCategory){
			_ItemIcon.chanageIcon(itemCategory,Id, level , evolNum, charaId,rare);
			_ItemIcon.setShadow(false);
		}

	}
}
