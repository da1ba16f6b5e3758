using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>The duel, the duel festa, the relief list, the event rankings and the guild war, each opened through AppSceneManager
	/// as the home menu or its banners open it, against the server stand-in.</summary>
	public class EventsTests
	{
		/// <summary>Boots to Title, takes the master data and the user and lets the input on as the title's game start does, then opens the scene.</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null)
		{
			Assert.True(boot.StepUntil(() => GameSystem.instance != null && GameSystem.instance.scene_manager.current == SceneName.Title));
			titleMasterListRespons list = null;
			titleMasterListAPI list_api = new titleMasterListAPI();
			list_api.success_handler = r => list = r;
			list_api.Request("0");
			Assert.True(boot.StepUntil(() => list != null));
			foreach (string name in list.masterData)
			{
				string json = string.Empty;
				titleMasterResponse response = null;
				for (int page = 0; response == null || page < response.masterData.maxPage; page++)
				{
					response = null;
					titleMasterAPI api = new titleMasterAPI();
					api.success_handler = r => response = r;
					api.Request(name, page.ToString());
					Assert.True(boot.StepUntil(() => response != null), name);
					json += response.masterData.stringData;
				}
				GameSystem.instance.master_data_service.SetMaster(name, json);
			}
			titleHomeRespons home = null;
			titleHomeAPI home_api = new titleHomeAPI();
			home_api.success_handler = r => home = r;
			home_api.Request();
			Assert.True(boot.StepUntil(() => home != null));
			GameSystem.instance.user_parameter_.SetUserData(home.userData);
			GameSystem.instance.input_service.isInputEnable = true;
			Go(boot, scene, param);
		}

		static void Go(GameBoot boot, SceneName scene, object param = null)
		{
			GameSystem.instance.scene_manager.NextScene(scene, null, param);
			Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == scene));
			EngineHost.Step();
		}

		/// <summary>The errors logged, but those of the scenes that have not joined yet (Title, Battle).</summary>
		static string[] Errors(GameBoot boot)
		{
			return boot.Errors.Where(e => !e.Contains("Title.TitleStateControl") && !e.Contains("Battle")).ToArray();
		}

		static void Tap(GameBoot boot, string path)
		{
			GameObject target = null;
			bool ok = boot.StepUntil(() => (target = boot.Find(path)) != null && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable"));
			Assert.True(ok, path + " found=" + (boot.Find(path) != null) + " input=" + GameBoot.Value(GameSystem.instance.input_service, "isInputEnable") + " errors=" + string.Join("|", boot.Errors));
			target.SendMessage("OnClick");
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject target = boot.Find(path);
			return target == null ? null : target.GetComponent<UILabel>().text;
		}

		static bool Requested(GameBoot boot, string path)
		{
			return boot.Server.Requests.Any(r => r.Path == path);
		}

		/// <summary>Job 43: the duel top shows the player's grade; a rival is picked, its party asked for and confirmed; the duel battle
		/// is asked for with the deck and the battle scene follows with its log, to come back to the duel top.</summary>
		[Fact]
		public void DuelPicksARivalAndGoesToTheBattle()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.DuelTop);
				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/rank_point_label") == "250pt"));
				Assert.Equal("グレード3", Text(boot, "DuelTopStateCtrl/main_ctrl/user_grade_label"));
				Assert.Equal("あと 50pt", Text(boot, "DuelTopStateCtrl/main_ctrl/next_rank_point_label"));
				Assert.True(Requested(boot, "api/duel"));

				Tap(boot, "DuelTopStateCtrl/main_ctrl/rival_btn");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.DuelPlayerSelect));
				Transform list = null;
				Assert.True(boot.StepUntil(() => boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/pool_scroll_view") != null
					&& (list = boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/pool_scroll_view").transform).GetComponentsInChildren<DuelPartnerCell>().Length == 2));
				DuelPartnerCell rival = list.GetComponentsInChildren<DuelPartnerCell>()[0];
				Assert.Equal("ユウキ", rival.transform.Find("player_name_label").GetComponent<UILabel>().text);

				rival.transform.Find("cell_button").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Requested(boot, "api/duel/partyInfo/2/0")));
				OpponentConfirmationPopup popup = (OpponentConfirmationPopup)GameBoot.Value(boot.Find("DuelPlayerSelectStateCtrl/main_ctrl").GetComponent<DuelPlayerSelectMainCtrl>(), "popup");
				Assert.True(boot.StepUntil(() => popup.IsOpen));
				popup.transform.Find("ok_button").gameObject.SendMessage("OnClick");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle));
				Assert.True(Requested(boot, "api/battles/duel/2/0"));
				BattleSceneParameter battle = GameSystem.instance.scene_manager.GetParameter<BattleSceneParameter>();
				Assert.Equal(SceneName.DuelTop, battle.pop_scene_name_);
				Assert.Equal(1, battle.server_response_.winning);
				Assert.Equal(3, battle.server_response_.logs.Length);
				Assert.Equal(2, GameSystem.instance.user_parameter_.current_bp);
				Assert.Empty(Errors(boot));
			}
		}
	}
}
