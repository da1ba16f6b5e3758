/*
 * Owns an HttpRequestManager on a child object and queues HTTP jobs on it with common headers.
 * Start has to run before AddOrder, begin or killAllTask, because it creates the manager they use.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.API;
public class APIManager : MonoBehaviour {

	private HttpRequestManager requestManager;

	private APIManager _instance = null;

	private APIManager() {}

	public APIManager instance
	{
		get
		{
			if( this._instance == null )
			{
				this._instance = null;
			}
			return this._instance;
		}
	}

	private void Start () {
		this._instance = this;
		// The manager lives on a child GameObject parented to this one.
		var obj = new GameObject("HTTPRequestManager");
		requestManager = obj.AddComponent<HttpRequestManager>();
		obj.transform.parent = gameObject.transform;

		requestManager.setCompleteFunc(this.Complete);
	}

	public bool createRequest<API_NAME>(API_NAME api) where API_NAME : ApiRequestBase
	{
		AddOrder(api.GetJobParam);
		return true;
	}

	public void AddOrder(HttpJobParam param){
		Debug.Log("AddOrder :" + param.url_);
		// The uuid and deviceId headers are added only when set; version and User-Agent2 are
		// always added.
		if(GameSystem.instance.uuid != null)
		{
			param.addHeader("uuid", GameSystem.instance.uuid);
		}
		if(GameSystem.instance.deviceId != null)
		{
			param.addHeader("deviceId", GameSystem.instance.deviceId);
		}
		param.addHeader("version"   , GameSystem.instance.httpHeaderVersion);
		param.addHeader("User-Agent2", _GetUserAgent2());
		requestManager.JobOrder(param);	
	}
	public void begin()
	{
		requestManager.Begin();
	}

	public void killAllTask()
	{
		Debug.Log("killAllTask");
		requestManager.DisConnection();
	}

	protected void Complete(Queue<HttpJobParam> compList){
	}

	public bool IsConnect(){
		return requestManager.IsConnect();
	}

	/// <summary>
	/// Returns a platform prefix followed by the screen height and then the width. An iPhone screen
	/// of height 1334 and width 750 gives iPhone/1334,750; on Android the model name is appended
	/// directly before the size.
	/// </summary>
	private string _GetUserAgent2()
	{
		string strRes = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			strRes = strRes + "Android/";
			strRes = strRes + AndroidUtility.GetModelName();

		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			strRes = strRes + "iPhone/";

		}
		else
		{			
			strRes = strRes + "?????/";
		}

		strRes = strRes + Screen.height + "," + Screen.width;
		return strRes;
	}
}
