/*
 * Drives the episode screen through three network states. EpisodeIndex fetches the index on start
 * and passes it to the manager. EpisodeListSet is entered through GetList and returns a type's
 * list to a stored callback. EpisodeComplete is entered through SetEpisodeComplete; it reports the
 * episode, stores adventure data and loads the Adventure scene. The public entry points store what
 * the state needs on the controller before switching, because each state's OnEnter reads it
 * immediately.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.API;
using System;
public class EpisodeStateControl : StateMachineBase<EpisodeStateControl> {

	/// <summary>
	/// 管理スクリプト
	/// </summary>
	[SerializeField]
	private EpisodeManager manager;

	/// <summary>
	/// ローディング
	/// </summary>
	[SerializeField]
	private GameObject loadingObject;
	/// <summary>
	/// 移動データ
	/// </summary>
	private MoveParamData moveParam;

	/// <summary>
	/// リスト取得次処理
	/// </summary>
	private System.Action<List<EpisodeData.Episode_List>> nextAction;

	/// <summary>
	/// indexデータ保持
	/// </summary>
	private List<EpisodeData.Episode_New> episodeIndexDatas;

	/// <summary>
	/// リストデータ保持
	/// </summary>
	private List<EpisodeData.Episode_List> episodeListDatas;

	/// <summary>
	/// エピソードデータ
	/// </summary>
	private EpisodeData episodeData;

	/// <summary>
	/// Id, type and advName are written by SetEpisodeComplete or GetList and read by the state
	/// entered next; type is shared by both, so the latest call wins.
	/// </summary>
	private string Id = string.Empty;
	private string type = string.Empty;

	private string advName = string.Empty;
	protected override void Start()
	{
		// The back key is reset on start and again before leaving for the Adventure scene.
		GameSystem.instance.android_backkey.Reset();
		loadingObject.SetActive(true);
		SetState<EpisodeIndex>();
	}

	protected override void OnDestroy()
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		base.OnDestroy();
	}

	/// <summary>
	/// indexデータセット
	/// </summary>
	private void SetData()
	{
		// Called after the index arrives; the same list is returned by GetNewData, which gives
		// null before then.
		manager.EpisodeDataSetting(episodeIndexDatas);
	}

	/// <summary>
	/// エピソード終了処理
	/// </summary>
	/// <param name="episodeType">エピソード種別</param>
	/// <param name="episodeID">エピソードID</param>
	/// <param name="adv">アドベンチャー名</param>
	/// <param name="data">エピソードデータ</param>
	/// <param name="param">移動データ</param>
	public void SetEpisodeComplete(string episodeType,string episodeID,string adv,EpisodeData  data,MoveParamData  param)
	{
		// The back key event is cleared while the completion request is pending, and all fields
		// are stored before SetState because EpisodeComplete.OnEnter uses them at once.
		GameSystem.instance.android_backkey.SetEvent(null);
		moveParam = param;
		advName = adv;
		type = episodeType;
		Id = episodeID;
		episodeData = data;
        SetState<EpisodeComplete>();
    }

	/// <summary>
	/// エピソードリスト取得
	/// </summary>
	/// <param name="episodeType">エピソード種別</param>
	/// <param name="action">取得後処理</param>
	public void GetList( string episodeType,Action<List<EpisodeData.Episode_List>>action)
	{
		// Stores the type and the callback, then shows the loading object; EpisodeListSet hides it
		// on success.
		type = episodeType;
		loadingObject.SetActive(true);
		nextAction = action;
		SetState<EpisodeListSet>();
	}

    /// <summary>
    /// Called by EpisodeListSet's success handler to hand the fetched list to the callback from
    /// GetList.
    /// </summary>
    public void SetEpisodeData()
	{
		if (nextAction == null)
		{
			Debug.LogError("notActionSet");
		}

		nextAction(episodeListDatas);
	}
	/// <summary>
	/// indexデータ取得
	/// </summary>
	/// <returns></returns>
	public List<EpisodeData.Episode_New> GetNewData()
	{
		return episodeIndexDatas;
	}
	/// <summary>
	/// エピソード終了状態
	/// </summary>
    public class EpisodeComplete : StateBase<EpisodeStateControl>
    {
        /// <summary>
        /// Created once per state instance, so every retry through Connect reuses this request
        /// object.
        /// </summary>
        WebClient.API.episodeCompleteAPI episode_Complete_Data =new episodeCompleteAPI();
        public override void OnEnter()
        {
			Connect();
        }

		/// <summary>
		/// 通信開始
		/// </summary>
		private void Connect()
		{
			GameSystem.instance.loading_indicator.SetActive(true);
			episode_Complete_Data.success_handler = Success;
			episode_Complete_Data.failure_handler = Error;
			// Sends the user id together with the stored type and Id strings.
			episode_Complete_Data.Request(GameSystem.instance.userId,state_machine_.type,state_machine_.Id);
		}

		/// <summary>
		/// 通信成功
		/// </summary>
		/// <param name="responce">データ</param>
		private void Success(episodeCompleteRespons responce)
        {
		    
            Debug.Log(state_machine_.advName);
	        state_machine_.loadingObject.SetActive(false);
			// next_scene_name is set to the Episode scene for the script named by advName, and the
			// data is stored before the scene change.
			Adventure.AdventureData advData = new Adventure.AdventureData();
			advData.next_scene_name = SceneName.Episode;
			advData.script_name = state_machine_.advName;
			Adventure.AdventureSystem.adventure_data = advData;
			// The skill and reward values from the response are copied into the stored episode
			// data before it is handed to GameSystem.
			state_machine_.episodeData.skillId = responce.skillId;
			state_machine_.episodeData.skillLevel = responce.skillLevel;
			state_machine_.episodeData.rewardId = responce.rewardId;
			GameSystem.instance.SetEpisodeData(state_machine_.episodeData);
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.scene_manager.NextScene(SceneName.Adventure,null, state_machine_.moveParam);
			GameSystem.instance.loading_indicator.SetActive(false);
		}

		/// <summary>
		/// 通信エラー
		/// </summary>
		/// <param name="responce">エラー内容</param>
		private void Error(ErrorClass responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);

			GameSystem.instance.input_service.isInputEnable = true;
			// Closing the error window calls EndError, which retries Connect with the same type
			// and Id.
			GameSystem.instance.error_window.Open(responce, false, true, EndError);
			GameSystem.instance.loading_indicator.SetActive(false);
		}
		private void EndError(bool result)
		{
			Connect();
		}
	}
	/// <summary>
	/// エピソードindex 状態
	/// </summary>
	public class EpisodeIndex : StateBase<EpisodeStateControl>
    {
        episodeIndexAPI episode_Index_Data = new episodeIndexAPI();
        public override void OnEnter()
		{
			GameSystem.instance.loading_indicator.SetActive(true);
			episode_Index_Data.success_handler = Success;
			episode_Index_Data.failure_handler = Error;
            // The index is requested per user id.
            episode_Index_Data.Request(GameSystem.instance.userId);
        }
		/// <summary>
		/// 通信成功
		/// </summary>
		/// <param name="responce">取得データ</param>
		private void Success(episodeIndexRespons responce)
		{
			GameSystem.instance.loading_indicator.SetActive((false));
			// The list is stored before SetData passes it to the manager.
			state_machine_.episodeIndexDatas = responce.episodeList;
            state_machine_.loadingObject.SetActive (false);
			state_machine_.SetData ();
		}

		/// <summary>
		/// 通信失敗
		/// </summary>
		/// <param name="responce">エラー内容</param>
		private void Error(ErrorClass responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.loading_indicator.SetActive(false);

			GameSystem.instance.input_service.isInputEnable = true;
			// Whatever the window returns, ErrorState leaves for the home menu.
			GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
		}
		private void ErrorState( bool result )
		{
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);
		}
	}
	/// <summary>
	/// エリアごとのエピソードリスト
	/// </summary>
	public class EpisodeListSet : StateBase<EpisodeStateControl>
    {
        episodeListAPI episode_List_Data = new episodeListAPI();
        public override void OnEnter()
        {
			episode_List_Data.success_handler = Success;
			episode_List_Data.failure_handler = Error;
            // No indicator is turned on here; GetList has already shown the loading object.
            episode_List_Data.Request(state_machine_.type);
        }
		/// <summary>
		/// 取得成功
		/// </summary>
		/// <param name="responce">取得データ</param>
		private void Success(episodeListRespons responce)
		{
			// The list is stored first, because SetEpisodeData reads it to call the callback.
			state_machine_.episodeListDatas = responce.episodeList;
			state_machine_.loadingObject.SetActive(false);
			state_machine_.SetEpisodeData();
		}

		/// <summary>
		/// 取得失敗
		/// </summary>
		/// <param name="responce">エラー内容</param>
		private void Error(ErrorClass responce)
		{
			GameSystem.instance.loading_indicator.SetActive(false);

			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
		}
		private void ErrorState(bool result)
		{
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);
		}

	}
}
