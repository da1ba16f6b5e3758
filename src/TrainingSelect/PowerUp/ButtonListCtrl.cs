/*
 * Coordinates three ButtonParamCtrl tabs, level, skill and awake, so that selecting one returns
 * each other enabled tab to Active. Each Set*Enable method sets one tab's ButtonType and, on
 * Selected, demotes the other tabs whose IsButton is true, leaving Disabled tabs as they are. The
 * on*Push methods hand a click callback to the matching tab.
 */
using System;
using UnityEngine;

namespace TrainingSelect_PowerUp {
	public class ButtonListCtrl : MonoBehaviour {
		#region staticParam
		#endregion

		#region const params
		#endregion

		#region serializeFields
		[SerializeField] private ButtonParamCtrl _Level;
		[SerializeField] private ButtonParamCtrl _Skill;
		[SerializeField] private ButtonParamCtrl _Awake;

		#endregion

		#region public params
		#endregion

		#region private params
		#endregion

		#region MonoBehaviour Functions
		#endregion

		#region public Functions
		/// <summary>
		/// True for a tab that is Active or Selected, false for Disabled.
		/// </summary>
		public bool isLevelActive
		{
			get {
				return _Level.IsButton;
			}
		}

		public bool isSkillActive
		{
			get {
				return _Skill.IsButton;
			}
		}

		public bool isAwakeActive
		{
			get {
				return _Awake.IsButton;
			}
		}
		
		/// <summary>
		/// Switches only the colliders, skipping unassigned tabs; ButtonType, IsButton and colour
		/// stay unchanged.
		/// </summary>
		public void SetButtonEnable(bool in_enalbe)
		{
			if(_Level != null) {
				_Level.isEnable(in_enalbe);
			}
			if(_Skill != null) {
				_Skill.isEnable(in_enalbe);
			}
			if(_Awake != null) {
				_Awake.isEnable(in_enalbe);
			}
		}
		#endregion

		#region public Functions
		public void SetLevelEnable(ButtonParamCtrl.ButtonType in_type)
		{
			_Level.SetEnable(in_type);

			if(in_type == ButtonParamCtrl.ButtonType.Selected) {
				if(_Skill != null && _Skill.IsButton) {
					_Skill.SetEnable(ButtonParamCtrl.ButtonType.Active);
				}
				if(_Awake != null && _Awake.IsButton) {
					_Awake.SetEnable(ButtonParamCtrl.ButtonType.Active);
				}
			}
		}

		public void onLevelPush(Action env)
		{
			_Level.onPush(env);
		}
		#endregion

		#region public Functions
		public void SetSkillEnable(ButtonParamCtrl.ButtonType in_type)
		{
			_Skill.SetEnable(in_type);

			if(in_type == ButtonParamCtrl.ButtonType.Selected) {
				if(_Level != null && _Level.IsButton) {
					_Level.SetEnable(ButtonParamCtrl.ButtonType.Active);
				}
				if(_Awake != null && _Awake.IsButton) {
					_Awake.SetEnable(ButtonParamCtrl.ButtonType.Active);
				}
			}
		}
		public void onSkillPush(Action env)
		{
			_Skill.onPush(env);
		}
		#endregion

		#region public Functions
		public void SetAwakeEnable(ButtonParamCtrl.ButtonType in_type)
		{
			// The awake tab's object is switched on before its state is set, so it shows even when
			// made Disabled.
			_Awake.gameObject.SetActive(true);
			_Awake.SetEnable(in_type);

			if(in_type == ButtonParamCtrl.ButtonType.Selected) {
				if(_Level != null && _Level.IsButton) {
					_Level.SetEnable(ButtonParamCtrl.ButtonType.Active);
				}
				if(_Skill != null && _Skill.IsButton) {
					_Skill.SetEnable(ButtonParamCtrl.ButtonType.Active);
				}
			}
		}
		public void onAwakePush(Action env)
		{
			_Awake.onPush(env);
		}
		#endregion
	}
}
