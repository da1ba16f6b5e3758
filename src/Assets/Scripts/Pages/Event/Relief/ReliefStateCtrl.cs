/*
 * Drives the relief scene through three states. ReliefInitState takes a ReliefSettingParameter
 * from the scene manager, ReliefSceneStartState fetches the help list and loads a background, and
 * ReliefMainState passes the list and parameter to ReliefMainCtrl.Initialize. The fetched list and
 * the parameter live on the controller, and the states read them through state_machine_. The main
 * state is entered only after the background bundle has loaded and StartScene has run its
 * callback.
 */
using UnityEngine;

public class ReliefStateCtrl : StateMachineBase<ReliefStateCtrl>
{
	[SerializeField]
	private UITexture background;

	[SerializeField]
	private ReliefMainCtrl main_ctrl;
	
	private WebClient.API.battlesHelpListRespons help_list;

	private ReliefSettingParameter	param;


	protected override void Start()
	{
		SetState<ReliefInitState>();
	}
	

	/// <summary>
	/// 初期化ステート
	/// </summary>
	public class ReliefInitState : StateBase<ReliefStateCtrl>
	{
		public override void OnEnter()
		{
			// The parameter is taken only when its runtime type is exactly ReliefSettingParameter;
			// otherwise param stays null and SettingBackground falls back to event id 0.
			if(GameSystem.instance.scene_manager.GetParameter<object>() != null &&
			   GameSystem.instance.scene_manager.GetParameter<object>().GetType() == typeof(ReliefSettingParameter))
			{
				state_machine_.param = GameSystem.instance.scene_manager.GetParameter<ReliefSettingParameter>();
			}

			state_machine_.SetState<ReliefSceneStartState>();
		}

		public override void OnUpdate()
		{
		}

		public override void OnExit()
		{
		}
	}


	/// <summary>
	/// メインステート
	/// </summary>
	public class ReliefMainState : StateBase<ReliefStateCtrl>
	{
		public override void OnEnter()
		{
			Debug.Log("Relief Main");
			
			state_machine_.main_ctrl.Initialize(state_machine_.help_list, state_machine_.param);
		}


		public override void OnUpdate()
		{
		}

		public override void OnExit()
		{
			Debug.Log("Relief Exit");
		}

		
		private void _backHome()
        {
            GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null);
        }
	}


	public class ReliefSceneStartState : StateBase<ReliefStateCtrl>
	{
		public override void OnEnter()
		{
			// request battlesHelpListAPI
			BattlesHelpListRequest();
		}


		public override void OnUpdate(){}
		public override void OnExit() {}


		private void BattlesHelpListRequest()
		{
			// request battlesHelpListAPI
			GameSystem.instance.loading_indicator.SetActive(true);
			WebClient.API.battlesHelpListAPI api = new WebClient.API.battlesHelpListAPI();
			api.failure_handler = new WebClient.APIRequest<WebClient.API.battlesHelpListRespons>.FailureHandle(ErrorResponse);
			api.success_handler = new WebClient.APIRequest<WebClient.API.battlesHelpListRespons>.SuccessHandle(SettingBackground);
			api.Request();
		}


		private void ErrorResponse(WebClient.API.ErrorClass error)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			// A true result from the error window retries the request; anything else leaves for
			// the home menu.
			GameSystem.instance.error_window.Open(error, true, true, (bool flg)=>{
				if(flg)
				{
					BattlesHelpListRequest();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
				}
			});
		}
		
		
		/// <summary>
		/// Chooses the background. The event id comes from param, or from the first help entry when
		/// param gives 0; with no entries it loads "bg_courtyard". For example, a null param and
		/// one entry with eventId 12 gives 12, and that master event's scoreRewardId picks the
		/// quest set that supplies the BGM and background. A null event or quest set also falls
		/// back to "bg_courtyard".
		/// </summary>
		private void SettingBackground(WebClient.API.battlesHelpListRespons res)
		{
			// 救援パラメータ設定
			state_machine_.help_list = res;

			// 背景設置
			string sprite_name = string.Empty;
			int event_id = state_machine_.param != null ? state_machine_.param.event_id : 0;
			if(event_id == 0)
			{
				if(res.helpList == null || res.helpList.Length <= 0)
				{
					sprite_name = "bg_courtyard";
					BackgroundLoadAssetBundle(sprite_name);
				}
				else
				{
					// サーバーで一つしか救援先を作らないから大丈夫
					event_id = res.helpList[0].eventId;
				}
			}

			if(event_id != 0)
			{
				MasterEventData me_data = GameSystem.instance.master_data_service.masterEvents[event_id];
				if(me_data == null)
				{
					Debug.LogWarning("Not Get MasterEvent: ID ⇒ " + event_id);
					sprite_name = "bg_courtyard";
					BackgroundLoadAssetBundle(sprite_name);
				}
				else
				{
					MasterQuestSetData mq_data = GameSystem.instance.master_data_service.masterQuestSets[me_data.scoreRewardId];
					if(mq_data == null)
					{
						Debug.LogWarning("Not Get MasterQuestSets: scoreRewardID ⇒ " + me_data.scoreRewardId);
						sprite_name = "bg_courtyard";
						BackgroundLoadAssetBundle(sprite_name);
					}
					else
					{
						// BGM変更
						GameSystem.instance.cri_manager.PlayBGM(mq_data.bgmSheet, mq_data.bgmQue, null, 500);

						// bg
						BackgroundLoadAssetBundle(mq_data.background);
					}
				}
			}
		}
		

		/// <summary>
		/// Once the bundle is loaded it sets the texture, hides the loading indicator and starts
		/// the scene, whose callback switches to ReliefMainState.
		/// </summary>
		private void BackgroundLoadAssetBundle(string sprite_name)
		{
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(sprite_name, (AssetBundle asset)=>
			{
				state_machine_.background.mainTexture = LoadBgAsset(asset);
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.scene_manager.StartScene(()=>{
					state_machine_.SetState<ReliefMainState>();
				});
			});
		}


		private Texture LoadBgAsset(AssetBundle in_asset)
		{
			if(in_asset != null)
			{
				return LoadAsset(in_asset);
			}
			Debug.LogError(" LoadBgAsset in in_asset is null ");
			return null;
		}
		
		
		/// <summary>
		/// Loads the first asset name the bundle lists as a Texture.
		/// </summary>
		private Texture LoadAsset(AssetBundle in_asset)
		{
			if(in_asset == null)
			{
				return null;
			}
			
			string[] _names	= in_asset.GetAllAssetNames();
			return in_asset.LoadAsset<Texture>(_names[0]);
		}

	}
}
