/*
 * Runs batches of HTTP jobs over a fixed set of HttpRequest pipes: callers queue jobs with
 * JobOrder, then Begin hands waiting jobs to free pipes and enables Update. Each frame Update
 * sorts the jobs of finished pipes into success, failure or timeout queues, resets those pipes and
 * gives them new jobs. When no job waits and no pipe is busy, Update disables itself and passes
 * the success queue to the callback set by setCompleteFunc. The result queues are handed out live
 * and cleared by the next Begin or DisConnection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// HttpRequestManager処理
/// structのcompListから受け取るようにしてください。
/// </summary>
namespace WebClient
{

    public class HttpRequestManager : MonoBehaviour
	{
		/// <summary>
		/// Number of pipes Start creates; it is read only there, so later changes do not alter
		/// execList.
		/// </summary>
		public int MaxRequestCnt = 5;
		List<HttpRequest> execList = new List<HttpRequest>();				// 通信を行うパイプ
		Queue<HttpJobParam> waitList = new Queue<HttpJobParam>();			// 通信前のJOBリスト
		Queue<HttpJobParam>	compList = new Queue<HttpJobParam>();			// 完了したJOBリスト
		Queue<HttpJobParam>	timeOutList = new Queue<HttpJobParam>();		// 通信タイムアウトJOBリスト
		Queue<HttpJobParam>	failureList = new Queue<HttpJobParam>();		// 失敗したリスト
		/// <summary>
		/// Callback run once at the end of a batch; it may stay null.
		/// </summary>
		DelegateComplete del_comp;

        //JOB総数
        int totalRequestCnt = 0;

        void Awake()
		{
			// Starts disabled so Update runs only between Begin and the end of a batch or
			// DisConnection.
			enabled = false;
		}

		/// <summary>
		///  アプリケーション内部から起動します。
		/// </summary>
		public void Start(){
			// All pipes are components on this same GameObject.
			for (int i = 0; i < MaxRequestCnt; i++) {
				execList.Add (gameObject.AddComponent<HttpRequest> ());
			}
		}

		/// <summary>
		/// 通信中の監視処理
		/// ======================================
		/// 注意
		/// ======================================
		/// Update自体は通信を行うJOBが全て通信を終えるまで無効になります。
		/// </summary>
		void Update(){

			// is_receive records whether any pipe is still busy this frame; ls collects the pipes
			// that are free once their results are sorted.
			bool is_receive = false;
			List<HttpRequest> ls = new List<HttpRequest>();
			foreach (HttpRequest req in execList) {
				
				if (!req.IsConnect) {
					AssortEndJobParam (req);
					ls.Add (req);
				} else {
					is_receive = true;
				}
			}


			if (ls.Count > 0) {
				// The batch ends only when nothing waits and nothing is in flight; Complete is
				// then called once, and the following JobStart finds an empty queue and starts
				// nothing.
				if (waitList.Count <= 0 && !is_receive) {
					enabled = false;
					Complete ();
				}

				// Free pipes pick up any jobs ordered while the batch is running.
				JobStart (ls);
			}
		}

		/// <summary>
		/// Jobの登録処理
		/// パラメータの内容で処理結果を返します。
		/// </summary>
		/// <param name="param">ジョブパラメータ</param>
		public void JobOrder( HttpJobParam param )
		{
			// Only queues the job; nothing is sent until Begin, or the next Update of a running
			// batch.
			waitList.Enqueue (param);
		}

		/// <summary>
		/// 通信を開始する
		/// </summary>
		public void Begin(){
			
			//既に通信中の場合はスルー
			if (enabled) {
				// A running batch is left alone; extra JobOrder calls join it through Update.
				return;
			}

			//通信JOBが設定されていない場合はスルー
			if (waitList.Count <= 0) {
				return;
			}

            //job総数を取得
            totalRequestCnt = waitList.Count;

            // The job total is fixed just above, so jobs ordered later are not counted in
            // progress; results of the previous batch are cleared here, so read them before
            // calling Begin again.
            HttpRequestDispose (compList);
			HttpRequestDispose (timeOutList);
			HttpRequestDispose (failureList);

			//通信開始
			JobStart (execList);

			enabled = true;
		}

		/// <summary>
		/// 通信を開始する
		/// </summary>
		void JobStart( List<HttpRequest> list ){

			// Hands out waiting jobs in queue order, one per pipe that is not connected, until the
			// queue is empty.
			foreach(HttpRequest req in list ){
				if (!req.IsConnect ) {
					if (waitList.Count <= 0) {
						break;
					}
					req.SetHttpJobParam (waitList.Dequeue ());
					req.Begin ();
				}
			}
		}

		/// <summary>
		/// 通信終了後のアクションを行う
		/// </summary>
		/// <param name="obj">Object.</param>
		void AssortEndJobParam( HttpRequest obj )
		{
			// An IDLE pipe has no finished job to sort, so it is reused without a reset.
			if ( obj.GetStatus == HttpRequestStatus.IDLE) {
				return;
			}

			if (obj.GetStatus == HttpRequestStatus.TIME_OUT) {
				timeOutList.Enqueue( obj.GetJobParam);
			}else if(obj.GetStatus == HttpRequestStatus.ERROR ){
				failureList.Enqueue(obj.GetJobParam );
			}else if(obj.GetStatus == HttpRequestStatus.SUCCESS){
				compList.Enqueue( obj.GetJobParam);
			}

			// After the job is queued by its status, the reset clears the pipe's job reference and
			// returns it to IDLE.
			obj.ResetHttpRequest ();
		}

		/// <summary>
		/// 通信中かを戻す
		/// </summary>
		public bool IsConnect(){
			// True from Begin until the batch completes or DisConnection is called.
			return enabled;
		}

        /// <summary>
        /// HTTPリクエストの進行割合
        /// 0.0～1.0
        /// </summary>
        public double GetHttpRequestTotalProgress()
        {
            return GetProgressComplete();
        }

        /// <summary>
        /// すべてのオブジェクトのプログレスを戻す
        /// </summary>
        /// <returns>The progress.</returns>
		public double GetProgressComplete(){

			float totalprogress = 0.0f;

			// Before any Begin there is no total, which reads as fully done.
			if (totalRequestCnt == 0) {
				return 1.0f;
			}

			// Only successes count: with 4 jobs, 3 successes and 1 timeout, the result stays at
			// 0.75.
			totalprogress = compList.Count;
			return ( totalprogress / totalRequestCnt );
		}

		/// <summary>
		/// すべてのオブジェクトのプログレスを戻す
		/// </summary>
		/// <returns></returns>
		public int GetPercentComplete(){
			// Truncates, so 0.666 becomes 66.
			return (int)(GetProgressComplete() * 100);
		}

		/// <summary>
		/// 送受信が成功したリストを戻す
		/// </summary>
		/// <returns>The succes list.</returns>
		public Queue<HttpJobParam> GetSuccesList(){
			// The live queue, cleared by the next Begin or DisConnection.
			return compList;
		}

		/// <summary>
		/// 送受信に失敗したリストを戻す
		/// </summary>
		/// <returns>The failure list.</returns>
		public Queue<HttpJobParam> GetFailureList(){
			return failureList;
		}

		/// <summary>
		/// タイムアウトになったリストを戻す
		/// </summary>
		/// <returns>The time out list.</returns>
		public Queue<HttpJobParam> GetTimeOutList(){
			return timeOutList;
		}

		/// <summary>
		/// 通信を中止する
		/// </summary>
		public void DisConnection(){
			// Busy pipes are flagged DISCONNECT and finish their cleanup in their own coroutines;
			// pipes that are not busy return to IDLE at once.
			foreach (HttpRequest req in execList) {
				req.ResetHttpRequest ();
			}

			HttpRequestDispose (waitList);
			HttpRequestDispose (compList);
			HttpRequestDispose (timeOutList);
			HttpRequestDispose (failureList);

			// With Update off, the batch callback is not called.
			enabled = false;
		}

		/// <summary>
		/// リストのDispose処理
		/// </summary>
		public void HttpRequestDispose( Queue<HttpJobParam> list ){
			// The queues hold only job params, so clearing them is all this overload does.
			list.Clear ();
		}

		/// <summary>
		/// リストのDispose処理
		/// </summary>
		public void HttpRequestDispose( List<HttpRequest> list ){
			// Disposes and destroys each pipe component, then empties the list.
			foreach (HttpRequest elm in list) {
				elm.Dispose ();
				Destroy (elm);
			}
			list.Clear ();
		}

		protected void Complete(){
            if (del_comp != null)
            {
                // Receives the live success queue, which the next Begin clears.
                del_comp(GetSuccesList());
            }
        }

        /// <summary>
        /// デリゲートメソッドのセット
        /// </summary>
        /// <param name="func"></param>
        public void setCompleteFunc(DelegateComplete func)
        {
            del_comp = func;
        }

        public delegate void DelegateComplete(Queue<HttpJobParam> compList);
	}
}
