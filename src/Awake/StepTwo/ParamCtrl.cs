using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepTwo{
	public class ParamCtrl : MonoBehaviour {
		//ビフォー星コントローラー
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepTwo.Param.StarCtrl _BeforeStar;
		//ビフォーナンバー
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepTwo.Param.BeforeLevelCtrl _BeforeLevel;

		//アフター星コントローラ
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepTwo.Param.StarCtrl _AfterStar;
		//アフターレベルコントローラ
		[SerializeField]TrainingSelect_LevelUpWindow.Awake.StepTwo.Param.AfterLevelCtrl _AfterLevel;


		/// <summary>
		/// 進化段階はは今と次を見せなければならないので、、、
		/// </summary>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="evolMax">Evol max.</param>
		public void SetStarParam(int evolNum, int evolMax) {
			this._BeforeStar.SetParam(evolNum, evolMax);
			this._AfterStar.SetParam(evolNum+1, evolMax);
		}

		/// <summary>
		/// レベルパラメータ
		/// </summary>
		/// <param name="nowLevel">Now level.</param>
		/// <param name="afterLevel">After level.</param>
		public void SetLevelParam(int nowLevel,int afterLevel){
			this._BeforeLevel.SetParam(nowLevel);
			this._AfterLevel.SetParam(afterLevel,afterLevel-nowLevel);
		}
	}
}
