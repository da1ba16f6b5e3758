/*
 * Loads a character's bond level data and makes it available through ResponseData once IsResult is
 * true. Start either fills fixed tutorial values right away or sends a request. A successful reply
 * goes to Success, which copies it and raises the flag. On failure, Error opens the error window
 * and IsResult stays false; closing the window moves to the home menu.
 */
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;
using System.Collections.Generic;

namespace Present{
	public class PresentApiLoadBonds{

		/// <summary>
		/// This flag is set only when data is ready. Start clears it before each request, so a
		/// caller polling it waits for the new reply.
		/// </summary>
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

			//チュートリアルの場合、はじめから代入済みのデータを返す
			if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
			{
				// Tutorial data is built synchronously, so IsResult is already true when Start
				// returns. It gives level 1 with 200 points, and three steps that reach levels 2,
				// 6 and 11 at 200, 1200 and 2000 points.
				_ResponseData = new presentListRespons();
				_ResponseData.afterLvInfo = new List<presentListRespons.AfterLvInfo>();
				_ResponseData.nowDearLevel = 1;
				_ResponseData.userBondsPoint = 200;
				_ResponseData.experiencePoint = 0;
				presentListRespons.AfterLvInfo data = new presentListRespons.AfterLvInfo();
				data.afterDearLevel = 2;
				data.mustBondsPoint = 200;
				_ResponseData.afterLvInfo.Add(data);

				data = new presentListRespons.AfterLvInfo();
				data.afterDearLevel = 6;
				data.mustBondsPoint = 1200;
				_ResponseData.afterLvInfo.Add(data);

				data = new presentListRespons.AfterLvInfo();
				data.afterDearLevel = 11;
				data.mustBondsPoint = 2000;
				_ResponseData.afterLvInfo.Add(data);
				is_result = true;
			}
			//通常時　APIから受け取り
			else
			{
				is_result = false;
				// The handlers are assigned before Request so that the reply reaches Success or
				// Error. The second argument here is 1, compared with 2 in the weapon loader and 3
				// in the costume loader.
				_API.success_handler = new presentListAPI.SuccessHandle(Success);
				_API.failure_handler = new presentListAPI.FailureHandle(Error);
				_API.Request(charaId,1);
			}
		}

		private void Success(presentListRespons response)
		{
			//受け取ったデータを保存する
			_ResponseData = new presentListRespons();
			// A new object replaces the old one, so only these four fields are kept and anything
			// else in ResponseData is dropped.
			_ResponseData.afterLvInfo = response.afterLvInfo;
			_ResponseData.nowDearLevel = response.nowDearLevel;
			_ResponseData.userBondsPoint = response.userBondsPoint;
			_ResponseData.experiencePoint = response.experiencePoint;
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
