/*
 * Shows the terms dialog and reports through a bool callback whether the user agreed. Open
 * subscribes to label link clicks and runs the same slide-down and fade-in as the other title
 * dialogs. The agree button or the OpenTOSWebview link closes it. When the 0.25 s scale-out
 * completes, the link handler is unsubscribed, input is re-enabled, the object is hidden and the
 * callback runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Title
{
	/// <summary>
	/// 利用規約ダイアログ.
	/// </summary>
	public class TOSWindow : MonoBehaviour
	{
		[SerializeField] UIPanel panel_;
		
		[SerializeField] UILabelClick label_click_;
		
		System.Action<bool> callback_;
		/// <summary>
		/// Only OnClickButton sets this to true and nothing resets it, so once the user has agreed,
		/// later closes also report true.
		/// </summary>
		bool is_agree_ = false;
		public bool is_open{get; private set;}
		public void Open(System.Action<bool> callback){
			if (is_open)
			{
				return;
			}

			is_open	 = true;
			GameSystem.instance.input_service.isInputEnable	= false;
			callback_ = callback;
			
			label_click_.OnClickHandler += OnClickLabel;
			
			OnAlphaValue(0);
			this.gameObject.SetActive(true);
			StartCoroutine(OpenInner());
		}
		
		public void Close(){
			LeanTween.value(this.gameObject, OnAlphaValue, 1, 0, 0.1f);
			LeanTween.scale(this.gameObject, new Vector3(2.5f,2.5f,1), 0.25f).onComplete = ()=>{
				this.is_open = false;
				label_click_.OnClickHandler -= OnClickLabel;
				
				GameSystem.instance.input_service.isInputEnable	= true;
				this.gameObject.SetActive(false);
				// The callback runs after the object is deactivated, and the field is cleared only
				// after the call returns.
				if(null != callback_){
					callback_(is_agree_);
					callback_ = null;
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

		public void OnClickButton()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			is_agree_ = true;
			GameSystem.instance.input_service.isInputEnable = false;
			Close();
		}
		
		void OnClickLabel(string url)
		{
			// Any other link string is ignored; this one closes the dialog without changing
			// is_agree_.
			if("OpenTOSWebview" == url)
			{
				GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
				GameSystem.instance.input_service.isInputEnable = false;
				Close();
			}
		}
		
		private void OnAlphaValue( float val ){
			this.panel_.alpha = val;
		}
	}
}
