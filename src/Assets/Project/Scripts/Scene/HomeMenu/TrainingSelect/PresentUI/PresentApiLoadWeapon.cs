/*
 * Fetches the weapon list and experience campaign data for one character, passing 2 as the
 * request's second argument; IsResult turns true only once Success has copied the reply. On
 * failure it hides the loading indicator, re-enables input and opens the error window, whose
 * callback always returns to HomeMenu whatever its result.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 武器UI用
    public class PresentApiLoadWeapon
    {
        private WebClient.API.presentListAPI _API = new WebClient.API.presentListAPI();
        private WebClient.API.presentListRespons _ResponseData = new WebClient.API.presentListRespons();
        public WebClient.API.presentListRespons ResponseData { set { _ResponseData = value; } get { return _ResponseData; } }
        private bool is_result;
        public bool IsResult { set { is_result = value; } get { return is_result; } }

        public void Start(int charaId)
        {
            // Reset first so that a true left from an earlier call does not pass for this one.
            is_result = false;
            _API.success_handler = Success;
            _API.failure_handler = Error;
            _API.Request(charaId, 2);
        }

        private void Success(WebClient.API.presentListRespons response)
        {
            // Fields are copied into the existing object, so anything else in ResponseData is
            // kept.
            _ResponseData.weaponList = response.weaponList;
            _ResponseData.normalUpExp = response.normalUpExp;
            _ResponseData.campaignUpExp = response.campaignUpExp;
            _ResponseData.campaignType = response.campaignType;
            _ResponseData.campaignParam = response.campaignParam;
            _ResponseData.campaignInfo = response.campaignInfo;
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
