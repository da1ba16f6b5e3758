/*
 * Sends the draw request for the gacha id and count stored on the state machine, saves the
 * response on the scene and moves to DrawResultState. In tutorial mode the scene's built-in draw
 * response is used and no request is sent. While a request is in flight, a mask and the loading
 * indicator cover the screen. Each outcome hides them again before it picks the next state.
 */
using System;
using System.Collections.Generic;

namespace Gacha2.States
{
    public class DrawAPIState : StateBase<StateMachine>
    {
        /// <summary>
        /// Whole seconds of DateTime.Now's tick count, since ticks are 100 ns and 25,000,000 ticks
        /// give "2". It is computed once in OnEnter, so a retry from the error window sends the
        /// same value as the first attempt.
        /// </summary>
        string hash_;

        public override void OnEnter()
        {
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                state_machine_.scene.SetTutorialDrawResponse();
                state_machine_.SetState<DrawResultState>();
                return;
            }

            DateTime now_datatime = DateTime.Now;
            hash_ = (now_datatime.Ticks / 10000000).ToString();

            Request();
        }

        void Request()
        {
            state_machine_.scene.uiRoot.mask.SetActive(true);
            GameSystem.instance.loading_indicator.SetActive(true);
            var api = new WebClient.API.gachaDrawAPI();
            api.success_handler = Success;
            api.failure_handler = Error;
            api.Request(state_machine_.drawGachaId.ToString(), state_machine_.drawGachaCount.ToString(), hash_);
        }

        void Success(WebClient.API.gachaDrawResponse responce)
        {
            state_machine_.scene.uiRoot.mask.SetActive(false);
            GameSystem.instance.loading_indicator.SetActive(false);
            state_machine_.scene.SetDrawResponse(responce);
            // A nonzero reset flag records the drawn gacha id on the scene. After the result
            // screen, LoadState sees resetGachaId above zero, clears it and shows the reset popup.
            if (responce.responce.resetFlg != 0)
            {
                state_machine_.scene.resetGachaId = state_machine_.drawGachaId;
            }
            state_machine_.SetState<DrawResultState>();
        }

        void Error(WebClient.API.ErrorClass responce)
        {
            state_machine_.scene.uiRoot.mask.SetActive(false);
            GameSystem.instance.loading_indicator.SetActive(false);
            var code = (WebClient.ErrorCode)responce.code;
            // There are three outcomes. A finished or unopened gacha shows the error window and
            // then reloads the list through ListAPIState. A full weapon, costume or gift box shows
            // a fixed message whose OK button returns to MainState without drawing. Any other
            // error shows the error window, and its callback sends the same request again.
            if (code == WebClient.ErrorCode.kGashaIsFinished || code == WebClient.ErrorCode.kGashaIsNotOpen)
            {
                GameSystem.instance.error_window.Open(responce, false, true, OnInvalidGachaWindowCallback);
            }
            else if (code == WebClient.ErrorCode.kMaxWeapon || code == WebClient.ErrorCode.kMaxCostume || code == WebClient.ErrorCode.kMaxGift)
            {
                var message = string.Empty;
                switch (code)
                {
                    case WebClient.ErrorCode.kMaxWeapon:
                        message = "武装の所持数がいっぱいなため\nガシャが引けません。\n武装の所持数を減らすかショップで所持数を増やしてください。";
                        break;
                    case WebClient.ErrorCode.kMaxCostume:
                        message = "衣装の所持数がいっぱいなため\nガシャが引けません。\n衣装の所持数を減らすかショップで所持数を増やしてください。";
                        break;
                    case WebClient.ErrorCode.kMaxGift:
                        message = "プレゼントボックスの空きが足りないため、\nガシャを引くことができません。\nプレゼントボックスの中身を整理してから再度お試しください。";
                        break;
                    default:
                        break;
                }
                var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, OnCantDrawErrorWindowCallback));
                GameSystem.instance.common_popup_window.Open(message, buttons);
            }
            else
            {
                GameSystem.instance.error_window.Open(responce, false, true, OnErrorWindowCallback);
            }
        }

        void OnInvalidGachaWindowCallback(bool result)
        {
            state_machine_.SetState<ListAPIState>();
        }

        void OnCantDrawErrorWindowCallback()
        {
            state_machine_.SetState<MainState>();
        }
        
        void OnErrorWindowCallback(bool result)
        {
            Request();
        }
    }
}
