/*==============================================================================
 * WWWから直接byteデータを戻してリクエスト送信側で変換処理を行う。
 * リクエストのマルチスレッド対応
 *============================================================================*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebClient
{
	/// <summary>
	/// One request pipe: it holds a single job at a time and drives it through a coroutine that
	/// creates the WWW, polls it each frame, retries on timeout and reports the outcome to the
	/// job's receiver. Status moves from IDLE to BUZY, then to SUCCESS, ERROR or TIME_OUT, or back
	/// to IDLE after a disconnect.
	/// </summary>
	public class HttpRequest : MonoBehaviour
	{
		HttpRequestStatus 	_status;			// ステータス
		float				_progress;			// ダウンロード進捗
		/// <summary>
		/// Retries used so far for the current job; compared against _MaxRetryCount on each
		/// timeout.
		/// </summary>
		int					_retry_cnt;			// 計算されたリトライ回数
		HttpElapseTime 		_elapseTime;		// HttpClient stopwatch component

		WWW					_www;
		HttpJobParam 		_param;
		/// <summary>
		/// Set true in Begin and cleared on every exit of the request coroutine; ResetHttpRequest
		/// also clears it.
		/// </summary>
		public bool is_buzy;

		public HttpRequest ()
		{
			enabled = false;
			// Each pipe owns its own stopwatch helper; TimeOut and the timeout check in
			// StartHttpRequest both read it.
			_elapseTime = new HttpElapseTime ();
		}

        /// <summary>
        /// Default of 1 means one retry, so two attempts in all; SetHttpJobParam overwrites it and
        /// ResetHttpRequest puts it back to 1.
        /// </summary>
        int _MaxRetryCount = 1;
		/// <summary>
		/// ステータスのチェック
		/// </summary>
		public bool IsConnect {
			get {
				// True only while a request is in flight; DISCONNECT, the result states and IDLE
				// all read as not connected, which is how the manager finds finished pipes.
				return GetStatus == HttpRequestStatus.BUZY;
			}
		}

		/// <summary>
		/// ステータスの取得
		/// </summary>
		/// <returns>The status.</returns>
		public HttpRequestStatus GetStatus {
			get {
				return _status;
			}
		}

		/// <summary>
		/// 進捗を戻す
		/// </summary>
		public float GetProgress {
			get {
				return _progress;
			}
		}

		/// <summary>
		/// ジョブパラメータの取得
		/// </summary>
		public HttpJobParam GetJobParam {
			get {
				return _param;
			}
		}

		/// <summary>
		/// 最大リトライ回数
		/// </summary>
		public int MaxRetryCnt {
			get { return _MaxRetryCount; }
			set { _MaxRetryCount = value; }
		}

		/// <summary>
		/// 通信タイムアウト時間
		/// </summary>
		public int TimeOut {
			get {
				return _elapseTime.TimeOutTime;
			}
			set {
				_elapseTime.TimeOutTime = value;
			}
		}

		/// <summary>
		///  アプリケーション内部から起動します。
		/// </summary>
		void Start ()
		{
			Debug.Log ("HttpRequest::Start");
		}

		/// <summary>
		/// Paramの設定
		/// </summary>
		/// <param name="param">ジョブパラメータ</param>
		public void SetHttpJobParam( HttpJobParam param )
		{
			_param = param;
			// Copies the job's retry count and timeout into this pipe, so both must be set on the
			// param before this call.
			MaxRetryCnt = param.retry_;
			_elapseTime.TimeOutTime = param.timeOut_;
		}

		/// <summary>
		/// WWWインスタンスを作成する
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="post_data">POSTデータ</param>
		/// <param name="headers">リクエストヘッダ情報</param>
		void createWWW( string url, byte[] post_data,Dictionary<string, string> headers )
		{
			if (headers != null) {
				foreach (var pair in headers) {
					Debug.Log (pair.Key + ":" + pair.Value);
				}
			}


			if (post_data == null) {
				// Three WWW forms: a plain request when there is neither body nor header, a
				// request with headers and a null body, or a POST when a body is given.
				if( headers == null || headers.Count == 0 ){
					_www = new WWW (url);
				}else{
					_www = new WWW ( url, null, headers );
				}
			}else{
				_www = new WWW (url, post_data, headers);
			}
		}

		/// <summary>
		/// プロパティを初期化する
		/// </summary>
		public void ResetHttpRequest ()
		{
			// While busy only the DISCONNECT flag is set; the running coroutine then disposes the
			// WWW and calls this again, which now takes the IDLE branch.
			if (IsConnect) {
				disConnection ();
			}else{
				_status = HttpRequestStatus.IDLE;
			}
			_progress = 0.0f;
			_MaxRetryCount	= 1;
			_retry_cnt = 0;
			_elapseTime.ResetStopWatch ();
			_param = null;
			is_buzy = false;
		}

		/// <summary>
		/// 切断
		/// </summary>
		public void disConnection ()
		{
			_status = HttpRequestStatus.DISCONNECT;
		}

		/// <summary>
		/// Http Request処理を開始する
		/// </summary>
		public bool Begin ()
		{
			// A job must be set through SetHttpJobParam and the pipe must be IDLE; otherwise
			// nothing starts and false is returned.
			if( _param == null ){
				return	false;
			}

			if( GetStatus != HttpRequestStatus.IDLE ){
				return false;
			}

			is_buzy = true;

			//デリゲート用のメソッド情報を登録
			_param.addMethodInfo();

			// StartCoroutine runs the coroutine up to its first yield right away, so status is
			// already BUZY when Begin returns.
			StartCoroutine (StartHttpRequest (_param.url_, _param.receive_ ,_param.requestData,_param.headers_));



			return true;
		}

		void OnApplicationQuite(){
			if (thread_ != null) {
				thread_.Abort ();
			}
		}

		/// <summary>
		/// Kept in a field so OnApplicationQuite can reach a dispose thread that is still running.
		/// </summary>
		System.Threading.Thread thread_;
		/// <summary>
		/// Disposes the WWW on a worker thread while the coroutine yields each frame, so the main
		/// thread keeps running; it resumes once the worker sets is_dispose, then joins the thread.
		/// </summary>
		IEnumerator WaitWWWDispose ()
		{
			bool is_dispose = false;
			thread_ = new System.Threading.Thread (() => {
				Debug.Log ("www dispose start-----------------------");
				_www.Dispose ();
				is_dispose = true;
				Debug.Log ("www dispose end-----------------------");
			});
			Debug.Log ("System.Threading.Thread Start----------------------");
			thread_.Start ();

			while (!is_dispose) {
				yield return null;
			}
			thread_.Join ();
			thread_ = null;
			Debug.Log ("System.Threading.Thread End----------------------");
			yield return null;
		}

		/// <summary>
		/// Main request loop: while the WWW is not done it checks for a disconnect, copies progress
		/// and handles timeouts, yielding once per frame.
		/// </summary>
		IEnumerator StartHttpRequest (string url, HttpReceiveInterface receive, byte[] post_data = null, Dictionary<string, string> headers = null)
		{

			_status = HttpRequestStatus.BUZY;
			// Each new job starts with a fresh retry count.
			_retry_cnt = 0 ;

			createWWW( url, post_data, headers );

			while ( !_www.isDone ){


				if (_status == HttpRequestStatus.DISCONNECT) {
					Debug.Log ("HTTPRequest DisConnect");
					// A disconnect takes priority over a timeout: the WWW is disposed, the pipe is
					// reset to IDLE and no receiver callback is made.
					yield return WaitWWWDispose ();
					ResetHttpRequest();
					yield break;
				}

				_progress = _www.progress;

				//---
				// timeoutの場合はリトライ処理を行う
				//---
				if (!_elapseTime.IsInCommunication ( _www.progress )) {
					// The stalled WWW is disposed before either retrying or giving up.
					yield return WaitWWWDispose ();
					// With the default max of 1, the first timeout finds 0 < 1, raises the count
					// to 1 and rebuilds the WWW; a second timeout finds 1 >= 1 and reports TimeOut
					// to the receiver.
					if( _retry_cnt >= _MaxRetryCount ){
						Debug.LogError ("Retry失敗");
						receive.TimeOut ();
						_status = HttpRequestStatus.TIME_OUT;
						is_buzy = false;
						yield break;
					}
					_retry_cnt++;
					// The retry reuses the same url, body and headers.
					createWWW( url, post_data, headers );
					Debug.Log ("retry:" + url );
				}

				yield return 0;
			}


			_progress = _www.progress;

			// Any non-empty WWW error goes to Failure and ends in ERROR; the receiver gets the WWW
			// before it is disposed, so it must read what it needs during the callback.
			if ( !string.IsNullOrEmpty ( _www.error ) ) {
				Debug.LogError (_www.error);
				Debug.LogError (_www.text);
				receive.Failure ( _www );
				_www.Dispose ();
				_status = HttpRequestStatus.ERROR;
				is_buzy = false;
				yield break;
			}
			// The success path follows the same order: callback first, dispose after, then SUCCESS
			// for the manager to collect.
			receive.Success (_www);
			_www.Dispose ();
			_status = HttpRequestStatus.SUCCESS;
			is_buzy = false;
		}

		/// <summary>
		/// Releases the current WWW, if any, and the stopwatch helper; the list overload of
		/// HttpRequestManager.HttpRequestDispose calls this before destroying the component.
		/// </summary>
		public void Dispose ()
		{
			if (_www != null) {
				_www.Dispose ();
			}
			_elapseTime.Dispose ();

		}
	}
}
