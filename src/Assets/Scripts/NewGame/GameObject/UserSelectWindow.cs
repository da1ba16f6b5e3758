/*
 * Shows a list of user entries as buttons and returns the one the user picks. Open initialises one
 * button per entry, in order, with OnClickButton as the handler. A click stores the chosen data,
 * disables input and starts Close. When Close's 0.25 s scale-out completes, input is re-enabled,
 * the window is hidden and the stored data is passed to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WebClient.API;

namespace Title
{
	/// <summary>
	/// ユーザー選択ダイアログ.
	/// </summary>
	public class UserSelectWindow : MonoBehaviour
	{
		[SerializeField] UIPanel panel_;
		
		[SerializeField] private List<UserSelectButton> select_button_ = new List<UserSelectButton>();
		loginCheckRespons.UserData select_data_;
		
		System.Action<loginCheckRespons.UserData> callback_;
		public bool is_open{get; private set;}
		
		public void Open(List<loginCheckRespons.UserData> user_data_list, System.Action<loginCheckRespons.UserData> callback){
			if (is_open)
			{
				return;
			}

			is_open	 = true;
			// Entry i goes to button i; buttons past the list's count keep whatever an earlier
			// Init gave them.
			for(int i=0; i<user_data_list.Count;++i)
			{
				select_button_[i].Init(user_data_list[i], OnClickButton);
			}

			GameSystem.instance.input_service.isInputEnable	= false;
			callback_ = callback;
			
			OnAlphaValue(0);
			this.gameObject.SetActive(true);
			StartCoroutine(OpenInner());
		}
		
		public void Close(){
			LeanTween.value(this.gameObject, OnAlphaValue, 1, 0, 0.1f);
			LeanTween.scale(this.gameObject, new Vector3(2.5f,2.5f,1), 0.25f).onComplete = ()=>{
				this.is_open = false;
				GameSystem.instance.input_service.isInputEnable	= true;
				if(null != callback_){
					this.gameObject.SetActive(false);
					callback_(select_data_);
				}
			};
		}
		
		private IEnumerator OpenInner()
		{
			// This local flag tracks only the move tween; it shadows the is_open property, which
			// stays true until Close completes.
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
		
		void OnClickButton(loginCheckRespons.UserData user_data)
		{
			select_data_ = user_data;
			GameSystem.instance.input_service.isInputEnable = false;
			Close();
		}

		private void OnAlphaValue( float val ){
			this.panel_.alpha = val;
		}
	}
}
