/*
 * Runs the awakening window for a weapon or costume: Show opens the confirmation step, its OK
 * moves to ShowTake2 for the final check, and closing at any step plays the window's scale tween
 * backwards. Callers poll isEndCheck and then read GetResult, which turns true only through
 * ShowTake2's OK; ShowTake3 reopens the same window for the result screen. The matching Set*Data
 * calls must come before the step that reads them.
 */
using UnityEngine;
using System;
using WebClient.Struct;
using TrainingSelect_LevelUpWindow;

namespace TrainingSelect_PowerUp {
	/// <summary>
	/// 覚醒ウィンドウの進行(確認 → レベル上限の変化 → 結果)。武装と衣装の覚醒を扱う
	/// </summary>
	public class WeaponLevelUpCtrl : MonoBehaviour {
		[SerializeField] private GameObject _Window;
		[SerializeField] private GameObject _CloseObj;

		private bool is_end;
		private bool is_result;
		private Transform _parent;
		private LevelUpStepOne.DispState _DispType;
		private WeaponListData _weaponListData;
		private CostumeListData _costumeData;
		private WeaponData _weaponData;
		private CostumeData _awakeCostumeData;

		/// <summary>
		/// 閉じ終わったか / 覚醒を決定して閉じたか
		/// </summary>
		public bool isEndCheck { get { return is_end; } }
		public bool GetResult { get { return is_result; } }

		public void SetWeaponData(WeaponListData data) {
			_weaponListData = data;
		}
		public void SetCostumeData(CostumeListData data) {
			_costumeData = data;
		}
		public void SetAwakeData(WeaponData data) {
			_weaponData = data;
		}
		public void SetAwakeCostumeData(CostumeData data) {
			_awakeCostumeData = data;
		}

		/// <summary>
		/// 覚醒の確認を表示(itemValue: 覚醒素材の所持数)
		/// </summary>
		public void Show(Transform parent, LevelUpStepOne.DispState _type, int reinforcePoint, bool skill, int itemValue = 0, Action env = null) {
			is_end = false;
			is_result = false;
			// The parent is only stored here; the object is moved back to it when a close
			// finishes.
			_parent = parent;
			_DispType = _type;
			gameObject.SetActive(true);
			_Window.SetActive(true);
			_CloseObj.SetActive(false);
			LevelUpStepOne step = _Window.GetComponent<LevelUpStepOne>();
			Action onClose = () => {
				GameSystem.instance.cri_manager.PlaySE("common_se", "select");
				OnClose();
			};
			Action onOk = () => {
				GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
				ShowTake2();
			};
			// For a DispState other than the two awake types no step is initialized, though the
			// window still opens.
			if(_type == LevelUpStepOne.DispState.AwakeWeapon) {
				step.InitializeAwakeWeapon(_weaponListData, itemValue, onClose, onOk);
			} else if(_type == LevelUpStepOne.DispState.AwakeCostume) {
				step.InitializeAwakeCostume(_costumeData, itemValue, onClose, onOk);
			}
			_Window.GetComponent<TweenScale>().PlayForward();
		}

		/// <summary>
		/// 覚醒後の結果を表示(閉じるボタンで終了)
		/// </summary>
		public void ShowTake3(int beforePoint, int afterPoint, bool skill, LevelUpStepOne.DispState _type, int ItemId = 0, int beforeItemValue = 0, int afterItemValue = 0) {
			// is_result is not reset here, so it keeps the value from the confirmation flow.
			is_end = false;
			_Window.SetActive(true);
			_CloseObj.SetActive(true);
			// Set replaces the previous close handler, so reopening does not stack handlers.
			EventDelegate.Set(_CloseObj.GetComponent<UIButton>().onClick, () => {
				GameSystem.instance.cri_manager.PlaySE("common_se", "select");
				OnClose();
			});
			LevelUpStepOne step = _Window.GetComponent<LevelUpStepOne>();
			if(_type == LevelUpStepOne.DispState.AwakeWeapon) {
				step.InitializeAwakeWeaponStepThree(_weaponData, ItemId, beforeItemValue, afterItemValue);
			} else if(_type == LevelUpStepOne.DispState.AwakeCostume) {
				step.InitializeAwakeCostumeStepThree(_awakeCostumeData, ItemId, beforeItemValue, afterItemValue);
			}
		}

		/// <summary>
		/// 覚醒後のレベル上限を見せて最終確認
		/// </summary>
		private void ShowTake2() {
			LevelUpStepOne step = _Window.GetComponent<LevelUpStepOne>();
			Action onOk = () => {
				// The result flag is set before closing, so it is already true when isEndCheck
				// turns true.
				is_result = true;
				OnClose();
			};
			if(_DispType == LevelUpStepOne.DispState.AwakeWeapon) {
				// Cancelling here closes without setting the result.
				step.InitializeAwakeWeaponStepTwo(_weaponListData, onOk, OnClose);
			} else if(_DispType == LevelUpStepOne.DispState.AwakeCostume) {
				step.InitializeAwakeCostumeStepTwo(_costumeData, onOk, OnClose);
			}
		}

		private void OnClose() {
			// Set replaces any earlier finish handler, and OnScaleOutFinish clears it again so
			// later forward plays do not rerun it.
			EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished, OnScaleOutFinish);
			_Window.GetComponent<TweenScale>().PlayReverse();
		}

		private void OnScaleOutFinish() {
			_Window.GetComponent<TweenScale>().onFinished.Clear();
			// With no parent stored the object stays where it is.
			if(_parent != null) {
				transform.SetParent(_parent, false);
			}
			_Window.SetActive(false);
			is_end = true;
		}
	}
}
