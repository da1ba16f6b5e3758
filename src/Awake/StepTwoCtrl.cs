using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake
{
	public class StepTwoCtrl : MonoBehaviour {
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepTwo.ParamCtrl _ParamCtrl;
		//パネル中央部
		[SerializeField]Awake_CenterCtrl _CenterCtrl;

		//素材選択用グリッド部
		[SerializeField] Awake_GridCtrl _GridCtrl;

		[SerializeField] Common.ItemIcon _ItemIcon;

		//所持数が足りない時に不透明にしたいからデータ保持する
		bool _IsShortage;

		/// <summary>
		/// TwoStepでパネルにいろんなものをセットする
		/// </summary>
		/// <param name="nowLevel">Now level.</param>
		/// <param name="afterLevel">After level.</param>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="evolMax">Evol max.</param>
		public void SetParam(int nowLevel,int afterLevel,int evolNum , int evolMax){
			this._ParamCtrl.SetLevelParam(nowLevel,afterLevel);
			this._ParamCtrl.SetStarParam(evolNum,evolMax);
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
		public void SetGrid(System.Action onOK , System.Action onCancel ){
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
