/*
 * Generic base for typed API wrappers. Request queues a job on the game's APIManager and starts
 * it, and Success, Failure and TimeOut route each outcome to the caller's success_handler or
 * failure_handler.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;



//APIリクエストクラス
namespace WebClient
{
    //APIリクエスト抽象クラス
    public abstract class APIRequest<RES> where RES : ApiStructBase
    {
        /// <summary>
        /// Handlers can be set but not read from outside; when one is unset, the outcome is only
        /// logged as a warning.
        /// </summary>
        public SuccessHandle success_handler { private get; set; }
        public FailureHandle failure_handler { private get; set; }
 
        //コンストラクタ
        protected APIRequest()
        {
        }

        //APIをリクエストする
        protected void Request<T>(T in_request_data) where T : ApiRequestBase
        {
            GameSystem.instance.api_manager.AddOrder(in_request_data.GetJobParam);
            // begin is called after every order, so processing starts right away.
            GameSystem.instance.api_manager.begin();
        }

        //レスポンスを受け取った時に呼び出す
        protected void Success(RES in_response, ErrorClass in_error)
        {
            // An error takes priority: with a non-null in_error the failure handler runs even if a
            // response was passed.
            if (in_error == null) {
                RES res = in_response;
                _CommandSuccess(res);
            } else {
                _CommandFailure(in_error);
            }
        }

        //通信に失敗した場合、呼び出す
        protected void Failure(ErrorClass error)
        {
            // Sends the error through Success with a null response, so the routing stays in one
            // place.
            Debug.LogWarning("APIRequest.Failure().");
            //失敗
			this.Success(null, error);
        }

        //タイムアウトした場合、呼び出す
        protected void TimeOut(ErrorClass error)
        {
            Debug.LogWarning("APIRequest.TimeOut().");
            
            // A timeout is handled exactly like a failure.
            this.Failure(error);
        }



        //APIレスポンス成功した時の処理
        private void _CommandSuccess(RES in_response)
        {
            if (success_handler != null) {
                success_handler.Invoke(in_response);
            } else {
                Debug.LogWarning("success_handler_ == null.");
            }
        }
        //APIレスポンスがエラーだったときの処理
        private void _CommandFailure(ErrorClass in_error)
        {
            if (failure_handler != null) {
                failure_handler.Invoke(in_error);
            } else {
                Debug.LogWarning("failure_handler_ == null.");
            }
        }

        //成功時の処理
        public delegate void SuccessHandle(RES in_response) ;
		//失敗時の処理
		public delegate void FailureHandle(ErrorClass in_error);
    }
}
