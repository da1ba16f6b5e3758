using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake
{
	public class StepThreeCtrl : MonoBehaviour {
		[SerializeField] TrainingSelect_LevelUpWindow.Awake.StepThree.ParamCtrl _ParamCtrl ;
		[SerializeField]  TrainingSelect_LevelUpWindow.Awake.StepThree.BaseCtrl _BaseCtrl ;


		/// <summary>
		/// Set CntrにItemのid eveNum、itemcategoryを渡して、色々セットする
		/// </summary>
		/// <param name="Id">Identifier.</param>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="rare">Rare.</param>
		/// <param name="itemCategory">Item category.</param>
		public void SetParamItemIcon(int Id,int evolNum ,int charaId,int rare,Common.ItemIcon.ItemCategory itemCategory){
			_ParamCtrl.SetItemIcon(Id,0,evolNum,charaId,rare,itemCategory);
		}
		/// <summary>
		/// レベルパラメータ
		/// </summary>
		/// <param name="nowLevel">Now level.</param>
		/// <param name="afterLevel">After level.</param>
		public void SetParamLevel(int nowLevel,int afterLevel){
			this._ParamCtrl.SetLevelParam(nowLevel,afterLevel);
		}

		/// <summary>
		/// 進化パラメータ3
		/// </summary>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="evolMax">Evol max.</param>
		public void SetParamStar(int evolNum , int evolMax){
			this._ParamCtrl.SetStarParam(evolNum,evolMax);
		}

		/// <summary>
		///基本パラメータ 
		/// </summary>
		/// <param name="itemName">Item name.</param>
		/// <param name="beforeNum">Before number.</param>
		/// <param name="afterNum">After number.</param>
		public void SetParamBase(string itemName,int beforeNum,int afterNum){
			this._BaseCtrl.SetParam(itemName,beforeNum, afterNum);
		}
	}
}
