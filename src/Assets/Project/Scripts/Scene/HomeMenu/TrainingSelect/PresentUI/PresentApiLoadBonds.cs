/*
 * Fetches the bond level-up data for one character and keeps it in ResponseData. In tutorial mode,
 * Start fills in fixed data and finishes at once. Otherwise it wires the success and failure
 * handlers and sends the request, and IsResult turns true only after Success has copied the reply.
 * On failure, the loading indicator is hidden, input is re-enabled and an error window opens whose
 * callback always returns to the HomeMenu scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TrainingSelect_Present
{
    // 絆レベルアップUI用
    public class PresentApiLoadBonds
    {
        /// <summary>
        /// One request object is reused, and each Start call replaces its handlers.
        /// </summary>
        private WebClient.API.presentListAPI _API = new WebClient.API.presentListAPI();
        private WebClient.API.presentListRespons _ResponseData = new WebClient.API.presentListRespons();
        private bool is_result;
        public WebClient.API.presentListRespons ResponseData { set { _ResponseData = value; } get { return _ResponseData; } }

        // APIが成功し処理が行われたかどうか
        public bool IsResult { get { return is_result; } }

        public void Start(int charaId)
        {
            // チュートリアル用はダミー返す
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                // The tutorial data has bond level 1 with 200 points and three steps: level 2 for
                // 200, level 6 for 1200 and level 11 for 2000 points. Other fields stay at their
                // defaults.
                _ResponseData = new WebClient.API.presentListRespons();
                _ResponseData.afterLvInfo = new List<WebClient.API.presentListRespons.AfterLvInfo>();
                _ResponseData.nowDearLevel = 1;
                _ResponseData.userBondsPoint = 200;
                _ResponseData.experiencePoint = 0;
                {
                    WebClient.API.presentListRespons.AfterLvInfo data = new WebClient.API.presentListRespons.AfterLvInfo();
                    data.afterDearLevel = 2;
                    data.mustBondsPoint = 200;
                    _ResponseData.afterLvInfo.Add(data);
                }
                {
                    WebClient.API.presentListRespons.AfterLvInfo data = new WebClient.API.presentListRespons.AfterLvInfo();
                    data.afterDearLevel = 6;
                    data.mustBondsPoint = 1200;
                    _ResponseData.afterLvInfo.Add(data);
                }
                {
                    WebClient.API.presentListRespons.AfterLvInfo data = new WebClient.API.presentListRespons.AfterLvInfo();
                    data.afterDearLevel = 11;
                    data.mustBondsPoint = 2000;
                    _ResponseData.afterLvInfo.Add(data);
                }
                is_result = true;
                return;
            }
            // Cleared before the request so that a true left over from an earlier call is not read
            // while this one is pending.
            is_result = false;
            _API.success_handler = Success;
            _API.failure_handler = Error;
            _API.Request(charaId, 1);
        }

        private void Success(WebClient.API.presentListRespons response)
        {
            // A fresh object is built and only these seven fields are copied, so any earlier
            // ResponseData contents are dropped.
            _ResponseData = new WebClient.API.presentListRespons();
            _ResponseData.afterLvInfo = response.afterLvInfo;
            _ResponseData.nowDearLevel = response.nowDearLevel;
            _ResponseData.userBondsPoint = response.userBondsPoint;
            _ResponseData.experiencePoint = response.experiencePoint;
            _ResponseData.beforeLevelExp = response.beforeLevelExp;
            _ResponseData.nowExp = response.nowExp;
            _ResponseData.tutorialFlg = response.tutorialFlg;
            is_result = true;
        }

        private void Error(WebClient.API.ErrorClass responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
        }

        private void ErrorState(bool result)
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        }
    }
}
