using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepThree{
	public class ParamCtrl : MonoBehaviour {
		//ビフォー星コントローラー
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepThree.Param.StarCtrl _BeforeStar;
		//ビフォーナンバー
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepThree.Param.BeforeLevelCtrl _BeforeLevel;

		//アフター星コントローラ
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepThree.Param.StarCtrl _AfterStar;
		//アフターレベルコントローラ
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepThree.Param.AfterLevelCtrl _AfterLevel;

		//アイテム画像
		[SerializeField]Common.ItemIcon _ItemIcon;

		/// <summary>
		/// 星セット
		/// </summary>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="evolMax">Evol max.</param>
		public void SetStarParam(int evolNum, int evolMax) {
			this._BeforeStar.SetParam(evolNum-1, evolMax);
			this._AfterStar.SetParam(evolNum, evolMax);
		}

		/// <summary>
		/// パラメータセットアップ
		/// </summary>
		/// <param name="nowLevel">Now level.</param>
		/// <param name="afterLevel">After level.</param>
		public void SetLevelParam(int nowLevel,int afterLevel){
			this._BeforeLevel.SetParam(nowLevel);
			this._AfterLevel.SetParam(afterLevel,afterLevel-nowLevel);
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
