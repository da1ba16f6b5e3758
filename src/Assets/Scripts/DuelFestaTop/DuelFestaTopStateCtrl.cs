/*
 * Runs the duel festa top screen as a state machine: an init state, a start state and a main
 * state. The init state picks the festa parameter, places the event icon and sets the background.
 * The start state fetches the event duel data and, when a deck is registered, the party used to
 * pick a voice character. The main state hands the collected data to the main controller. The
 * states share data only through the controller's fields. The loading indicator stays on from init
 * until the scene start callback, or until an error path hides it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient;
using API = WebClient.API;
using DuelFesta;

public class DuelFestaTopStateCtrl : StateMachineBase<DuelFestaTopStateCtrl>
{
	/// <summary>
	/// Filled by the start state's event duel response and read by the main state, which is only
	/// entered after that response arrives.
	/// </summary>
	protected API.eventDuelRespons duel_data;
	/// <summary>
	/// Taken from the scene parameter or from DuelDataManager. event_type picks the icon, the
	/// background slot and the party request type, and event_id keys the duel request.
	/// </summary>
	protected DuelFestaSettingParameter festa_param;

	[SerializeField] GameObject icon_position = null;
	[SerializeField] DuelFestaKindData icon_data = null;
	[SerializeField] protected UITexture background = null;
	[SerializeField] protected DuelFestaTopMainCtrl main_ctrl = null;

	/// <summary>
	/// A randomly picked party character id, or -1 when deckFlag is 0; the main state plays a voice
	/// only when deckFlag is nonzero.
	/// </summary>
	protected int voice_chara_id;


	protected override void Start()
	{
		SetState<DuelFestaTopInitState>();
	}

	protected override void OnDestroy()
	{
		// Frees assets no longer referenced, then hides the indicator in case the scene is left
		// while still loading.
		Resources.UnloadUnusedAssets();

		GameSystem.instance.loading_indicator.SetActive (false);

		base.OnDestroy();
	}

	public class DuelFestaTopInitState : StateBase<DuelFestaTopStateCtrl>
	{
		public override void OnEnter()
		{
			// Hidden again only by the scene start callback, the error handlers or OnDestroy.
			GameSystem.instance.loading_indicator.SetActive(true);

			// The runtime type must match exactly, so a subclass parameter falls to the else
			// branch. The parameter is also stored on DuelDataManager so that a later visit with
			// no scene parameter can reuse it.
			if (GameSystem.instance.scene_manager.GetParameter<object>() != null && GameSystem.instance.scene_manager.GetParameter<object>().GetType() == typeof(DuelFestaSettingParameter))
			{
				state_machine_.festa_param = GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>();
				DuelDataManager.Instance.festa_param = GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>();
			}
			else
			{
				// With no stored parameter, or a negative event_id, there is nothing to request.
				// The popup's OK button returns home, and the early return leaves the machine in
				// this state.
				if (DuelDataManager.Instance.festa_param == null || DuelDataManager.Instance.festa_param.event_id < 0)
				{
					Debug.LogError("No Parameter");
					List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>> dg_list=new List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>>();
					dg_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
						() =>
						{
							GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
							GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
						} ));
					GameSystem.instance.common_popup_window.Open("イベント情報が取得できませんでした。",dg_list);
					return;
				}
				state_machine_.festa_param = DuelDataManager.Instance.festa_param;
			}

			// An event_type of 1 uses icon entry 0 and the gryps background slot; any other value
			// uses entry 1 and the phoenix slot. Either way, the start state is entered only after
			// both the icon and the background are ready.
			if (state_machine_.festa_param.event_type == 1)
			{	//gryps
				LoadFestaIcon(state_machine_.icon_data.data_[0].object_name_, (icon_obj =>
				{
					var duel_icon = GameObject.Instantiate(icon_obj) as GameObject;
					// SetParent keeps the world position, so scale and position are reset
					// afterwards to put the icon at the anchor's origin at unit scale.
					duel_icon.transform.SetParent(state_machine_.icon_position.transform);
					duel_icon.transform.localScale = Vector3.one;
					duel_icon.transform.localPosition = Vector3.zero;

					// The background is cached on DuelDataManager. The first visit loads and
					// stores it, and later visits reuse the stored texture without loading.
					if (DuelDataManager.Instance.gryps_background == null)
					{
						DuelDataManager.Instance.LoadFestaBg(state_machine_.festa_param.event_type, (texture =>
						{
							DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.gryps, texture);
							state_machine_.background.mainTexture = texture;

							state_machine_.SetState<DuelFestaTopSceneStartState>();
						}));
					}
					else
					{
						state_machine_.background.mainTexture = DuelDataManager.Instance.gryps_background;

						state_machine_.SetState<DuelFestaTopSceneStartState>();
					}
				}));
			}
			else
			{   //phoenix
				LoadFestaIcon(state_machine_.icon_data.data_[1].object_name_, (icon_obj =>
				{
					var duel_icon = GameObject.Instantiate(icon_obj) as GameObject;
					duel_icon.transform.SetParent(state_machine_.icon_position.transform);
					duel_icon.transform.localScale = Vector3.one;
					duel_icon.transform.localPosition = Vector3.zero;

					if (DuelDataManager.Instance.phoenix_background == null)
					{
						DuelDataManager.Instance.LoadFestaBg(state_machine_.festa_param.event_type, (texture =>
						{
							DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.phoenix, texture);
							state_machine_.background.mainTexture = texture;
							state_machine_.SetState<DuelFestaTopSceneStartState>();
						}));
					}
					else
					{
						state_machine_.background.mainTexture = DuelDataManager.Instance.phoenix_background;

						state_machine_.SetState<DuelFestaTopSceneStartState>();
					}
				}));
			}
		}

		public override void OnUpdate()
		{

		}

		public override void OnExit()
		{

		}

		/// <summary>
		/// Loads the bundle asynchronously and passes the callback the bundle's first GameObject,
		/// or null when the bundle is null.
		/// </summary>
		private void LoadFestaIcon(string load_name, System.Action<GameObject> call_back)
		{
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(load_name, ((AssetBundle asset) =>
			{
				call_back(LoadFestaIconAsset(asset));
			}));
		}

		public GameObject LoadFestaIconAsset(AssetBundle in_asset)
		{
			if (in_asset != null)
			{
				return LoadAsset(in_asset);
			}
			Debug.LogError(" LoadBgAsset in in_asset is null ");
			return null;
		}

		public GameObject LoadAsset(AssetBundle in_asset)
		{
			if (in_asset == null)
			{
				return null;
			}
			// The first name from GetAllAssetNames is taken as the icon prefab.
			string[] asset_names = in_asset.GetAllAssetNames();
			return in_asset.LoadAsset<GameObject>(asset_names[0]);
		}
	}

	public class DuelFestaTopMainState : StateBase<DuelFestaTopStateCtrl>
	{
		public override void OnEnter()
		{
			Debug.Log("DuelFestaTop Main");

			GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);

			//デッキが登録済みならボイス再生
			if (state_machine_.duel_data.userData.deckFlag != 0)
				DuelDataManager.Instance.DuelPartnerVoicePlaye(state_machine_.voice_chara_id,"Top");

			// Both the response and the festa parameter are set by now, because this state is
			// entered only from the start state's scene start callback.
			state_machine_.main_ctrl.Initialize(state_machine_.duel_data,state_machine_.festa_param);
		}

		public override void OnUpdate()
		{

		}

		public override void OnExit()
		{
			Debug.Log("DuelFestaTop Exit");
		}

		private void _backHome()
		{
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
		}
	}

	public class DuelFestaTopSceneStartState : StateBase<DuelFestaTopStateCtrl>
	{
		public override void OnEnter()
		{
			// This state stays idle until the response arrives; the success path ends by switching
			// to the main state.
			EventDuel();
		}

		public override void OnUpdate()
		{

		}

		public override void OnExit()
		{

		}

		//ダミーデータ
		private API.eventDuelRespons DummyData()
		{
			var dummy=new API.eventDuelRespons();
			dummy.userData.deckFlag = 1;
			dummy.userData.duelPoint = 999;
			dummy.userData.duelRank = 999;
			dummy.userData.eventType = 2;
			dummy.userData.updateDate = string.Empty;
			dummy.userData.endTime = string.Empty;
			dummy.userData.startTime = string.Empty;
			dummy.userData.winTotal = 0;
			dummy.userData.loseTotal = 0;

			return dummy;
		}

		private void EventDuel()
		{
			var send = new API.eventDuelAPI();
			send.failure_handler = ResponsError;
			send.success_handler = DuelDataComplet;

			// The duel request is keyed by the event id of the chosen festa parameter.
			send.Request(state_machine_.festa_param.event_id);
		}

		/// <summary>
		/// Battle points are updated first, then the response is kept on the controller before
		/// VoiceDataLoad, which reads deckFlag from it.
		/// </summary>
		private void DuelDataComplet(API.eventDuelRespons res)
		{
			GameSystem.instance.user_parameter_.setBP(res.userBattlePoint, res.userBattlePointMax);
			GameSystem.instance.user_parameter_.setBpRecoverTime(res.userBattlePointRepairBase);
			state_machine_.duel_data = res;

			VoiceDataLoad();
		}

		private void ResponsError(API.ErrorClass error)
		{
			// Both branches end by returning home, so the indicator is hidden before either popup
			// opens.
			GameSystem.instance.loading_indicator.SetActive(false);

			// Code 3010 gets its own fixed message popup; every other error goes to the generic
			// error window.
			if (error.code == 3010)
			{   //デュエル出現に必要なキャラ条件エラー
				string error_message ="グリプスに参戦するためには、女の子が５人以上開放されていることが必要です。";

				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> dialog = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				dialog.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
				}));
				GameSystem.instance.common_popup_window.Open(error_message, dialog);
			}
			else
			{
				GameSystem.instance.error_window.Open(error, false, true,
					(bool isRecall) =>
					{
						Debug.LogError("duel Respons Error: "+error.message);

						GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);
					});
			}
		}

		//ボイスファイルロード
		private void VoiceDataLoad()
		{
			// When a deck is registered, the party list is fetched to choose a voice; otherwise
			// the voice id becomes -1. Both paths finish in the same scene start callback.
			if (state_machine_.duel_data.userData.deckFlag != 0)
			{
				var send = new API.partyListAPI();
				send.failure_handler = ResponsError;
				send.success_handler = (
										(success) =>
										{
											int[] party_chara = new int[]
											{
												success.responce.parties[0].characterId1,
												success.responce.parties[0].characterId2,
												success.responce.parties[0].characterId3,
												success.responce.parties[0].characterId4,
												success.responce.parties[0].characterId5
											};
											// Zero ids are dropped before the random pick;
											// Random.Range with ints excludes its upper bound.
											// Example: ids {12,0,7,0,0} give {12,7}, and
											// Range(0,2) returns 0 or 1.
											int[] party_get = party_chara.Where(f => f != 0).ToArray();
											int voice = Random.Range(0, party_get.Length);
											int chara_id = party_get[voice];
										
											state_machine_.voice_chara_id = chara_id;

											DuelDataManager.Instance.DuelPartnerVoiceLoad(chara_id);

											// Hides the indicator and enters the main state only
											// once the scene has started.
											GameSystem.instance.scene_manager.StartScene(() =>
											{
												GameSystem.instance.loading_indicator.SetActive(false);
												state_machine_.SetState<DuelFestaTopMainState>();
											});
										});

				// The party request type is the reverse of event_type: 1 sends 2, and any other
				// value sends 1.
				int festa_type = (state_machine_.festa_param.event_type == 1) ? 2 : 1;
				send.Request(festa_type);
			}
			else
			{
				state_machine_.voice_chara_id = -1; //デュエルデッキ未使用
				
				GameSystem.instance.scene_manager.StartScene(() =>
				{
					GameSystem.instance.loading_indicator.SetActive(false);
					state_machine_.SetState<DuelFestaTopMainState>();
				});
			}
		}
	}
}
