/*
 * Drives one tab button's clickability and tint from a three-state ButtonType and attaches its
 * click handler.
 */
using System;
using UnityEngine;

namespace TrainingSelect_PowerUp {
	public class ButtonParamCtrl : MonoBehaviour {
		#region public params
		public enum ButtonType {
			Disable,
			Active,
			Selected,
		}
		#endregion
		#region serializeFields
		[SerializeField] private UIEventTrigger _ButtonCtrl;
		[SerializeField] private Color _EnableColor = Color.white;
		[SerializeField] private Color _DisableColor = Color.gray;
		[SerializeField] private Color _SelectedColor = new Color(1.0f,232.0f/255.0f,180.0f/255.0f);
		#endregion

		#region private params
		/// <summary>
		/// True for Active and Selected, false for Disabled; only SetEnable changes it.
		/// </summary>
		private bool isButton;
		#endregion

		#region MonoBehaviour Functions
		#endregion

		#region public Functions
		public bool IsButton
		{
			get {
				return isButton;
			}
		}

		public void isEnable(bool in_enable)
		{
			_ButtonCtrl.GetComponent<BoxCollider>().enabled = in_enable;
		}

		/// <summary>
		/// Disable turns the collider off with _DisableColor and IsButton false; Active turns it on
		/// with _EnableColor; Selected turns it off with _SelectedColor and IsButton true, so a
		/// selected tab cannot be clicked again until set back to Active.
		/// </summary>
		public void SetEnable(ButtonType in_type)
		{
			if(in_type == ButtonType.Disable) {
				isButton = false;
				_ButtonCtrl.GetComponent<BoxCollider>().enabled = false;
				_ButtonCtrl.GetComponent<UISprite>().color = _DisableColor;
			} else if(in_type == ButtonType.Active) {
				isButton = true;
				_ButtonCtrl.GetComponent<BoxCollider>().enabled = true;
				_ButtonCtrl.GetComponent<UISprite>().color = _EnableColor;
			} else if(in_type == ButtonType.Selected) {
				isButton = true;
				_ButtonCtrl.GetComponent<BoxCollider>().enabled = false;
				_ButtonCtrl.GetComponent<UISprite>().color = _SelectedColor;
			}
		}
		#endregion

		#region public Functions
		public void onPush(Action env)
		{
			// Set replaces any earlier handler; a click plays the SE and tints the sprite
			// _SelectedColor but leaves IsButton and the collider unchanged, and a null env is
			// skipped.
			EventDelegate.Set(_ButtonCtrl.onClick, () => {
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
				_ButtonCtrl.GetComponent<UISprite>().color = _SelectedColor;
				if(env != null) {
					env();
				}
			});
		}
		#endregion
	}
}
