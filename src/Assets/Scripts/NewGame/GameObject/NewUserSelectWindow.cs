/*
 * Shows one user's name, level and last login and reports which of two buttons was pressed through
 * a bool callback. Open fills the labels and starts OpenInner, which slides the window down from y
 * 500 while fading it in. Either button records the choice and calls Close, which fades and scales
 * the window out and then calls the callback. Global input stays off from Open until the slide-in
 * ends, and again from Close until the scale-out ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Title
{
	/// <summary>
	/// 新規・古い作業選択ダイアログ.
	/// </summary>
	public class NewUserSelectWindow : MonoBehaviour
	{
		[SerializeField] UIPanel panel_;
		
		[SerializeField] UIButton new_button_;
		[SerializeField] UIButton button_;

		[SerializeField] UILabel user_name_;
		[SerializeField] UILabel user_rank_;
		[SerializeField] UILabel user_login_;
		
		System.Action<bool> callback_;
		
		private EventDelegate new_event_;
		private EventDelegate event_;

		/// <summary>
		/// Starts true and each button overwrites it, so the callback gets true from the new button
		/// and false from the other.
		/// </summary>
		bool is_new_ = true;
		public bool is_open{get; private set;}
		public void Open(WebClient.Struct.LoginUserData user_data, System.Action<bool> callback){
			if (is_open)
			{
				return;
			}

			is_open	 = true;
			GameSystem.instance.input_service.isInputEnable	= false;
			callback_ = callback;
			
			this.user_name_.text = user_data.name;
			this.user_rank_.text = "Lv." + user_data.userLevel;
			this.user_login_.text = "最終プレイ " + user_data.loginTime;

			OnAlphaValue(0);
			this.gameObject.SetActive(true);
			StartCoroutine(OpenInner());
		}
		
		public void Close(){
			GameSystem.instance.input_service.isInputEnable	= false;
			LeanTween.value(this.gameObject, OnAlphaValue, 1, 0, 0.1f);
			// The close ends on the 0.25 s scale tween's completion, not on the 0.1 s fade, so
			// input comes back only after the scale-out.
			LeanTween.scale(this.gameObject, new Vector3(2.5f,2.5f,1), 0.25f).onComplete = ()=>{
				this.is_open = false;
				GameSystem.instance.input_service.isInputEnable	= true;
				if(null != callback_){
					// The callback is copied and the field cleared before the call, so an Open
					// made from inside the callback keeps its new callback.
					System.Action<bool> callback = callback_;
					callback_ = null;
					this.gameObject.SetActive(false);
					callback(is_new_);
				}
			};
		}
		
		private IEnumerator OpenInner()
		{
			bool is_open = false;
			this.transform.localPosition = new Vector3(0,500,0);
			this.transform.localScale = Vector3.one;
			yield return new WaitForSeconds(0.2f);
			LeanTween.value(this.gameObject, OnAlphaValue, 0, 1, 0.25f);
			LTDescr tween = LeanTween.move(this.gameObject, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
			
			tween.onComplete = ()=>{
				GameSystem.instance.input_service.isInputEnable = true;
				is_open = true;
			};
			yield return new WaitUntil(()=>is_open);
		}

		void OnClickNewButton()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			is_new_ = true;
			Close();
		}
		
		void OnClickButton()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			is_new_ = false;
			Close();
		}

		private void OnAlphaValue( float val ){
			this.panel_.alpha = val;
		}

		 private void Awake()
		{
			// Each delegate is built once, so OnDisable removes the same instance that OnEnable
			// added.
			new_event_ = new EventDelegate( OnClickNewButton );
			event_ = new EventDelegate( OnClickButton );
		}
		
		void OnEnable()
		{
			new_button_.onClick.Add(new_event_);
			button_.onClick.Add(event_);
		}

		void OnDisable()
		{
			new_button_.onClick.Remove(new_event_);
			button_.onClick.Remove(event_);
		}
	}
}
