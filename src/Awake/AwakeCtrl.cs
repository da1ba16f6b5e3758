/*
 * Forwards calls for a three-step awakening window to its three step controllers. Each Enable
 * method shows or hides that step's object. Each Set method passes its arguments to the matching
 * controller, except where noted below. Weapons and costumes go through the same methods and
 * differ only in the item category passed on. No step shows or hides another, so callers switch
 * steps by disabling one and enabling the next.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
	/// <summary>
	/// 覚醒ウィンドウ(STEP.1 確認 / STEP.2 レベル上限の変化 / STEP.3 結果)。武装・衣装のどちらも扱う
	/// </summary>
	public class AwakeCtrl : MonoBehaviour {

		[SerializeField]
		private GameObject	_StepOneObj;
		[SerializeField]
		private GameObject	_StepTwoObj;
		[SerializeField]
		private GameObject	_StepThreeObj;

		[SerializeField]
		private Awake.StepOneCtrl	_StepOneCtrl;
		[SerializeField]
		private Awake.StepTwoCtrl	_StepTwoCtrl;
		[SerializeField]
		private Awake.StepThreeCtrl	_StepThreeCtrl;

		#region StepOne

		public void StepOneEnable( bool flag )
		{
			_StepOneObj.SetActive( flag );
		}

		public void StepOneSetParam( Awake.StepOneCtrl.ParamData _param )
		{
			_StepOneCtrl.SetParam( _param );
		}

		public void StepOneSetCenter( int haveNum, int num, int Id, int itemId, Common.ItemIcon.ItemCategory itemCategory )
		{
			_StepOneCtrl.SetCenter( haveNum, num, Id, itemId, itemCategory );
		}

		public void StepOneSetGrid( System.Action onOk, System.Action onCancel )
		{
			_StepOneCtrl.SetGrid( onOk, onCancel );
		}

		public void StepOneSetItemIcon( int Id, int evolNum, int charaId, int rare, Common.ItemIcon.ItemCategory itemCategory )
		{
			// A 0 is inserted as the second argument of SetItemIcon; StepThreeSetParamItemIcon
			// passes its five arguments without such a value.
			_StepOneCtrl.SetItemIcon( Id, 0, evolNum, charaId, rare, itemCategory );
		}

		#endregion	StepOne

		#region StepTwo

		public void StepTwoEnable( bool flag )
		{
			_StepTwoObj.SetActive( flag );
		}

		public void StepTwoSetParam( int nowLevel, int afterLevel, int evolNum, int evolMax )
		{
			_StepTwoCtrl.SetParam( nowLevel, afterLevel, evolNum, evolMax );
		}

		public void StepTwoSetCenter( int haveNum, int num, int Id, int itemId, Common.ItemIcon.ItemCategory itemCategory )
		{
			_StepTwoCtrl.SetCenter( haveNum, num, Id, itemId, itemCategory );
		}

		public void StepTwoSetGrid( System.Action onOk, System.Action onCancel )
		{
			_StepTwoCtrl.SetGrid( onOk, onCancel );
		}

		public void StepTwoSetItemIcon( int Id, int evolNum, int charaId, int rare, Common.ItemIcon.ItemCategory itemCategory )
		{
			// As in step one, a 0 is inserted as the second argument.
			_StepTwoCtrl.SetItemIcon( Id, 0, evolNum, charaId, rare, itemCategory );
		}

		#endregion StepTwo

		#region StepThree

		public void StepThreeEnable( bool flag )
		{
			_StepThreeObj.SetActive( flag );
		}

		/// <summary>
		/// The step-three result is filled in four separate calls: base, star, level and icon.
		/// </summary>
		public void StepThreeSetParamBase( string itemName, int beforeNum, int afterNum )
		{
			_StepThreeCtrl.SetParamBase( itemName, beforeNum, afterNum );
		}

		public void StepThreeSetParamStar( int evolNum, int evolMax )
		{
			_StepThreeCtrl.SetParamStar( evolNum, evolMax );
		}

		public void StepThreeSetParamLevel( int nowLevel, int afterLevel )
		{
			_StepThreeCtrl.SetParamLevel( nowLevel, afterLevel );
		}

		public void StepThreeSetParamItemIcon( int Id, int evolNum, int charaId, int rare, Common.ItemIcon.ItemCategory itemCategory )
		{
			_StepThreeCtrl.SetParamItemIcon( Id, evolNum, charaId, rare, itemCategory );
		}

		#endregion StepThree
	}
}
