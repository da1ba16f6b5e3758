/*
 * Requests a character's costume list and makes it available through ResponseData once IsResult is
 * true. On failure the error window opens and IsResult stays false; closing the window moves to
 * the home menu.
 */
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

namespace Present{
	public class PresentApiLoadCostume{

		private bool is_result = false;
		presentListAPI _API = new presentListAPI();
		private presentListRespons _ResponseData = new presentListRespons();

		public presentListRespons ResponseData{
			get{ return _ResponseData;}
			set{ _ResponseData = value;}
		}

		public bool IsResult{
			get{ return is_result ;}
		}

		public void Start(int charaId){

			is_result = false;
			_API.success_handler = new presentListAPI.SuccessHandle(Success);
			_API.failure_handler = new presentListAPI.FailureHandle(Error);
			// This is the same request as in the weapon and bond loaders, except that the second
			// argument is 3.
			_API.Request(charaId,3);
		}

		/// <summary>
		/// Only costumeList is written into the existing object, so other fields already in
		/// ResponseData are kept.
		/// </summary>
		private void Success(presentListRespons response)
		{
			//受け取ったデータを保存する
			_ResponseData.costumeList = response.costumeList;
			is_result = true;
		}

		private void Error(ErrorClass responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.error_window.Open( responce, true, false, ErrorState );
		}

		private void ErrorState(bool result)
		{
			//ロビーへ戻る
			GameSystem.instance.scene_manager.NextScene (SceneName.HomeMenu,null);
		}
	}
}
