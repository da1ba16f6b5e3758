/*
 * Wraps each guild-battle API call in a coroutine that a state can yield on until the call ends.
 * Every coroutine builds an APIRequestAutoRetryYieldInstruction from a success handler, a failure
 * handler and a request action, calls Request, then yields the instruction itself. The base
 * instruction creates the request object, routes its callbacks through its own Success and
 * Failure, and keeps the coroutine waiting until one of them runs. The subclass also keeps it
 * waiting while an error window is open, and it sends the request again when the player retries.
 * Results reach the game only through the handlers, which write into GvG2Scene or its scene
 * parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

namespace GvG2
{
    /// <summary>
    /// GvG2のコルーチン
    /// </summary>
    public static class APICoroutines
    {
        /// <summary>
        /// エリアリスト取得API
        /// </summary>
        /// <param name="scene">ゲーム中のデータ</param>
        /// <returns></returns>
        public static IEnumerator GetGuildListCotouine(GvG2Scene scene)
        {
            // Declared null and assigned on the next line so the failure lambda can capture the
            // variable and call StopRetry on this same instruction.
            APIRequestAutoRetryYieldInstruction<eventGvgGetGuildListAPI, eventGvgGetGuildListResponse> api_request = null;
            api_request = new APIRequestAutoRetryYieldInstruction<eventGvgGetGuildListAPI, eventGvgGetGuildListResponse>(
                response =>
                {
                    // The indicator turned on in the request action is turned off in both
                    // handlers. On success the scene stores the response and its timestamp, and
                    // clears the enemy-list cache.
                    GameSystem.instance.loading_indicator.SetActive(false);
                    scene.SetGetGuildListResponse(response);
                },
                response =>
                {
                    // Any code not matched below only hides the indicator here, and the subclass
                    // then opens the error window.
                    GameSystem.instance.loading_indicator.SetActive(false);

                    // Code 3010 shows a message popup instead of the error window. The popup's OK
                    // button stops the BGM and returns to the home menu.
                    if (response.code == 3010)
                    {
                        string message = 
                            "このイベントに参加するためには\n" +
                            "女の子が４人以上開放されていることが必要です。";

                        var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                        buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                            CommonPopUpWindow.ButtonType.OK,
                            () =>
                            {
                                GameSystem.instance.cri_manager.StopBGM(500);
                                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                            }
                        ));

                        GameSystem.instance.common_popup_window.Open(message, buttons);
                        // StopRetry runs inside base.Failure, after waiting_ is cleared and before
                        // the subclass checks stop_retry_. So no error window opens, and the yield
                        // ends while the popup stays up.
                        api_request.StopRetry();
                    }
                    else if (response.code == 20201)
                    {
                        // Code 20201 is treated as an empty result. Storing null clears the guild
                        // list cache and the enemy lists and hides the user information panel.
                        // Retry is stopped so the caller sees a finished request.
                        scene.SetGetGuildListResponse(null);
                        api_request.StopRetry();
                    }
                },
                request =>
                {
                    // Runs on every attempt, including each retry, so the indicator comes back on
                    // each time.
                    GameSystem.instance.loading_indicator.SetActive(true);
                    request.Request(scene.scene_parameter.event_id_);
                }
            );
            api_request.Request();
            // Keeps this coroutine suspended until keepWaiting turns false. That happens after a
            // success, after a failure whose retry was stopped, or after a retried attempt
            // succeeds.
            yield return api_request;
        }


        /// <summary>
        /// ギルド選択API
        /// </summary>
        /// <param name="scene">ゲーム中のデータ</param>
        /// <returns></returns>
        public static IEnumerator SelectGuildCoroutine(GvG2Scene scene, int guild_id)
        {
            APIRequestAutoRetryYieldInstruction<eventGvgSelectGuildAPI, eventGvgSelectGuildResponse> api_request = null;
            api_request = new APIRequestAutoRetryYieldInstruction<eventGvgSelectGuildAPI, eventGvgSelectGuildResponse>(
                DisableLoadingIndicator,
                DisableLoadingIndicator,
                request =>
                {
                    GameSystem.instance.loading_indicator.SetActive(true);
                    // guild_id is captured by the lambda, so every retry sends the same guild.
                    request.Request(scene.scene_parameter.event_id_, guild_id);
                }
            );
            api_request.Request();
            yield return api_request;
        }


        /// <summary>
        /// 対戦相手リストAPI
        /// </summary>
        /// <param name="scene">ゲーム中のデータ</param>
        /// <returns></returns>
        public static IEnumerator GetEnemyListCoroutine(GvG2Scene scene)
        {
            APIRequestAutoRetryYieldInstruction<eventGvgGetEnemyListAPI, eventGvgGetEnemyListResponse> api_request = null;
            api_request = new APIRequestAutoRetryYieldInstruction<eventGvgGetEnemyListAPI, eventGvgGetEnemyListResponse>(
                response =>
                {
                    GameSystem.instance.loading_indicator.SetActive(false);
                    scene.SetGetEnemyListResponse(response);
                },
                response =>
                {
                    GameSystem.instance.loading_indicator.SetActive(false);
                    // Code 20205 stores null. SetGetEnemyListResponse keeps null out of the
                    // per-guild cache but records it as the last response, and EnemyListAPIState
                    // reads that to go back to the guild list.
                    if (response.code == 20205)
                    {
                        scene.SetGetEnemyListResponse(null);
                        api_request.StopRetry();
                    }
                },
                request =>
                {
                    GameSystem.instance.loading_indicator.SetActive(true);
                    // The guild picked in the area select state is sent here. The cached result is
                    // later keyed by the same select_guild_id_.
                    request.Request(scene.scene_parameter.event_id_, scene.scene_parameter.select_guild_id_);
                }
            );
            api_request.Request();
            yield return api_request;
        }


        /// <summary>
        /// パーティ情報取得API
        /// </summary>
        /// <param name="scene">ゲーム中のデータ</param>
        /// <returns></returns>
        public static IEnumerator GetParties(GvG2Scene scene)
        {
            // Read once, before the instruction is built, so every attempt sends the same party
            // type from the master event data.
            MasterEventData event_data = GameSystem.instance.master_data_service.masterEvents[scene.scene_parameter.event_id_];

            APIRequestAutoRetryYieldInstruction<partyListAPI, partyListRespons> api_request = new APIRequestAutoRetryYieldInstruction<partyListAPI, partyListRespons>
                (
                    response =>
                    {
                        GameSystem.instance.loading_indicator.SetActive(false);
                        // Only the parties list from the response body is kept, in the scene
                        // parameter.
                        scene.scene_parameter.parties_ = response.responce.parties;
                    },
                    DisableLoadingIndicator,
                    request =>
                    {
                        GameSystem.instance.loading_indicator.SetActive(true);
                        request.Request(event_data.partyType);
                    }
                 );

            api_request.Request();
            yield return api_request;
        }

        public static IEnumerator GetCharacters(GvG2Scene scene)
        {
            APIRequestAutoRetryYieldInstruction<characterListAPI, characterListRespons> api_request = new APIRequestAutoRetryYieldInstruction<characterListAPI, characterListRespons>
                (
                    response =>
                    {
                        GameSystem.instance.loading_indicator.SetActive(false);
                        // Stored in the scene parameter; ClearPartyCache sets it back to null.
                        scene.scene_parameter.characters_ = response.response;
                    },
                    DisableLoadingIndicator,
                    request =>
                    {
                        GameSystem.instance.loading_indicator.SetActive(true);
                        request.Request();
                    }
                 );

            api_request.Request();
            yield return api_request;
        }



        /// <summary>
        /// バトルAPI
        /// </summary>
        /// <param name="scene">ゲーム中のデータ</param>
        /// <returns></returns>
        public static IEnumerator BattleCoroutine(GvG2Scene scene)
        {
            APIRequestAutoRetryYieldInstruction<battleEventDuelAPI, battleEventDuelResponse> api_request = null;
            api_request = new APIRequestAutoRetryYieldInstruction<battleEventDuelAPI, battleEventDuelResponse>(
                response =>
                {
                    GameSystem.instance.loading_indicator.SetActive(false);
                    scene.SetBattleEvenetDuelResponse(response);
                },
                response =>
                {
                    GameSystem.instance.loading_indicator.SetActive(false);
                    // Code 2003 stores null. BattleAPIState takes that null as its cue to open the
                    // BP recovery window instead of starting a battle.
                    if (response.code == 2003)
                    {
                        scene.SetBattleEvenetDuelResponse(null);
                        api_request.StopRetry();
                    }
                },
                request =>
                {
                    GameSystem.instance.loading_indicator.SetActive(true);
                    // All three values are sent as strings: the event id, the chosen opponent's
                    // user id and the party index. select_enemy_data must be set before this runs.
                    request.Request(scene.scene_parameter.event_id_.ToString(), scene.select_enemy_data.userId.ToString(),scene.scene_parameter.party_index_.ToString());
                }
            );
            api_request.Request();
            yield return api_request;
        }


        /// <summary>
        /// Generic, so one method group converts to both the success and failure delegate types.
        /// Its argument is ignored.
        /// </summary>
        private static void DisableLoadingIndicator<T>(T value)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
        }
    }


    /// <summary>
    /// リトライ機能付きAPIリクエスト。
    /// エラー画面表示まで行う。
    /// </summary>
    public class APIRequestAutoRetryYieldInstruction<RequestType, ResponseType> : APIRequestYieldInstruction<RequestType, ResponseType> where RequestType : AppAPIRequest<ResponseType>, new()
        where ResponseType : ApiStructBase
    {
        /// <summary>
        /// Set when a failure opens the error window and cleared when retry is pressed. While it is
        /// true the yield keeps waiting even though no request is in flight.
        /// </summary>
        private bool window_open_;
        /// <summary>
        /// Set by a failure handler through StopRetry to hold back the error window for that
        /// failure. Every Request clears it, so it applies to one attempt only.
        /// </summary>
        private bool stop_retry_;

        public APIRequestAutoRetryYieldInstruction(APIRequest<ResponseType>.SuccessHandle success_handle, APIRequest<ResponseType>.FailureHandle failure_handle, Action<RequestType> request_action)
            : base(success_handle, failure_handle, request_action)
        {
        }

        public override bool keepWaiting
        {
            get
            {
                // Example: after a failure with code 9999, waiting_ is false but window_open_ is
                // true, so the coroutine stays suspended until the player presses retry.
                return base.keepWaiting || this.window_open_;
            }
        }

        public override void Request()
        {
            // Cleared so that a StopRetry from an earlier attempt does not hide the error window
            // for this one.
            this.stop_retry_ = false;
            base.Request();
        }

        public void StopRetry()
        {
            this.stop_retry_ = true;
        }

        protected override void Failure(WebClient.API.ErrorClass error)
        {
            // The base runs first. It clears waiting_ and calls the caller's failure handler,
            // which is where StopRetry can be called, so the check below sees it.
            base.Failure(error);

            if (!this.stop_retry_)
            {
                this.window_open_ = true;

                Action<bool> retry_handle = this.OnErrorWindowButtonClickRetry;
                // With code 9999 the window's button retries. With any other code it leads home,
                // and window_open_ stays true, so the yield does not finish.
                if (error.code != 9999)
                {//通信エラー以外のエラーの場合は強制的に戻る
                    retry_handle = this.OnErrorWindowButtonClickBreak;
                }
                GameSystem.instance.error_window.Open(error, false, true, retry_handle);
            }
        }

        private void OnErrorWindowButtonClickRetry(bool b)
        {
            // Cleared before Request so a later failure sets it afresh. waiting_ is already false
            // here, so Request is not skipped.
            this.window_open_ = false;
            Request();
        }

        private void OnErrorWindowButtonClickBreak(bool b)
        {
            // window_open_ is left true, so the coroutine stays suspended while the scene changes.
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }


    /// <summary>
    /// コルーチンでAPIを簡単に扱えるようにしたもの
    /// </summary>
    /// <typeparam name="RequestType"></typeparam>
    /// <typeparam name="ResponseType"></typeparam>
    public class APIRequestYieldInstruction<RequestType, ResponseType> : CustomYieldInstruction where RequestType : AppAPIRequest<ResponseType>, new()
        where ResponseType : ApiStructBase
    {
        private bool waiting_;//リクエスト中かどうか
        private APIRequest<ResponseType>.SuccessHandle success_handle_;
        private APIRequest<ResponseType>.FailureHandle failure_handle_;
        private Action<RequestType> request_action_;//リクエスト時に直で回すアクション


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="success_handle">成功</param>
        /// <param name="failure_handle">失敗</param>
        /// <param name="request_action">リクエストアクション</param>
        public APIRequestYieldInstruction(APIRequest<ResponseType>.SuccessHandle success_handle, APIRequest<ResponseType>.FailureHandle failure_handle, Action<RequestType> request_action)
            : base()
        {
            this.success_handle_ = success_handle;
            this.failure_handle_ = failure_handle;
            this.request_action_ = request_action;
        }


        /// <summary>
        /// リクエスト完了以外は常に待機する
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                return this.waiting_;  //リクエストが完了するか、失敗するまで、待機する
            }
        }


        /// <summary>
        /// リクエストを送信する
        /// </summary>
        public virtual void Request()
        {
            // A call while a request is in flight is ignored, so each instruction has at most one
            // request outstanding.
            if (!this.waiting_)
            {
                this.waiting_ = true;

                // A new request object for every attempt. The new() constraint on RequestType
                // ensures a parameterless constructor exists.
                RequestType request = (RequestType)Activator.CreateInstance(typeof(RequestType));
                // Sending the callbacks through Success and Failure lets subclasses hook them and
                // keeps waiting_ in step with the request.
                request.success_handler = this.Success;
                request.failure_handler = this.Failure;

                this.request_action_(request);//指定したリクエストアクションを回す
            }
        }

        /// <summary>
        /// 成功時のハンドル
        /// </summary>
        /// <param name="response">レスポンスをデシリアライズしたもの</param>
        protected virtual void Success(ResponseType response)
        {
            // Cleared before the handler runs, so a handler that calls Request again starts a new
            // attempt instead of being ignored.
            this.waiting_ = false;

            if (this.success_handle_ != null)
            {
                this.success_handle_(response);
            }
        }

        /// <summary>
        /// 失敗時のハンドル
        /// </summary>
        /// <param name="error"></param>
        protected virtual void Failure(WebClient.API.ErrorClass error)
        {
            // Cleared before the handler, so keepWaiting turns false unless a subclass keeps it
            // true, as the retry subclass does with window_open_.
            this.waiting_ = false;

            if (this.failure_handle_ != null)
            {
                this.failure_handle_(error);
            }
        }
    }
}
