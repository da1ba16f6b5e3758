using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>The training scene (TrainingSelect) and team edit, opened through AppSceneManager as the home menu opens them,
	/// against the server stand-in.</summary>
	public class TrainingTests
	{
		/// <summary>Boots to Title, takes the master data, the resources (the download scene's way) and the user as the title's game
		/// start does, then opens the scene.</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null)
		{
			boot.TakeMasterData();
			boot.TakeResources();
			boot.TakeHome();
			GameSystem.instance.input_service.isInputEnable = true;
			boot.Open(scene, param);
		}

		static void Tap(GameBoot boot, string path)
		{
			GameObject target = null;
			Assert.True(boot.StepUntil(() => (target = boot.Find(path)) != null && GameSystem.instance.input_service.isInputEnable), path);
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The body of the common popup, once one has opened.</summary>
		static string PopupText(GameBoot boot)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			List<UILabel> texts = (List<UILabel>)GameBoot.Value(popup, "_TextList");
			Assert.True(boot.StepUntil(() => popup.IsOpen && GameSystem.instance.input_service.isInputEnable));
			return texts[1].text;
		}

		/// <summary>Presses a button of the open common popup and plays until it has closed.</summary>
		static void PopupPress(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			Assert.True(boot.StepUntil(() => popup.IsOpen && GameSystem.instance.input_service.isInputEnable));
			((List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
			Assert.True(boot.StepUntil(() => !popup.IsOpen));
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

		const string kRoot = "TrainingSelect/_Root/";

		/// <summary>Job 37: the member list lists both characters; one opens its detail (profile and model); back in the list, a newly
		/// joined one clears its new flag on the server and goes to its joining story, which returns to its detail.</summary>
		[Fact]
		public void MemberListOpensTheDetailAndTheNewCharactersStory()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				Assert.True(boot.StepUntil(() => boot.Find(kRoot + "TrainingSelectState(Clone)").GetComponent<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>() != null));
				Assert.Equal("項目選択", Text(boot, kRoot + "TrainingSelectState(Clone)/_TrainingSelectRoot/TitleBase(Clone)/_Label"));
				Assert.True(Requested(boot, "api/character/list"));

				Tap(boot, kRoot + "TrainingSelectState(Clone)/_UpperButtonList/MemberList");
				string grid = kRoot + "MemberListState(Clone)/_MemberListRoot/InfoWindow/_Grid/";
				Assert.True(boot.StepUntil(() => boot.Find(grid + "FaceIcon_1") != null));
				Assert.Equal("ユリス", Text(boot, grid + "FaceIcon_0/_Name"));
				Assert.Equal("Lv.6", Text(boot, grid + "FaceIcon_1/_Level"));

				Tap(boot, grid + "FaceIcon_0");
				Assert.True(boot.StepUntil(() => Text(boot, kRoot + "CharaDetailState(Clone)/_Profile/_Profile") == "炎を操る星導館学園の剣士。"));
				Assert.True(boot.StepUntil(() => boot.Find(kRoot + "CharaDetailState(Clone)").GetComponent<TrainingSelect_CharaDetail.CharaDetailState.CharaDetailDispState>() != null));
				Assert.NotNull(boot.Find("TrainingSelect/_3DRoot/_CenterPatChara/CharacterCtrl(Clone)").GetComponent<CharaController>());
				Assert.False(Requested(boot, "api/character/offNewFlag/1"));

				Tap(boot, kRoot + "CharaDetailState(Clone)/_Back");
				Assert.True(boot.StepUntil(() => boot.Find(grid + "FaceIcon_1") != null));
				TrainingSelect.CharacterData.First(c => c.characterId == 2).newFlag = 1;
				Tap(boot, grid + "FaceIcon_1");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Adventure));
				Assert.True(Requested(boot, "api/character/offNewFlag/2"));
				Assert.Equal("detail_event_newjoin_saya", Adventure.AdventureSystem.adventure_data.script_name);
				Assert.Equal(SceneName.TrainingSelect, Adventure.AdventureSystem.adventure_data.next_scene_name);
				MoveParamData back = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();
				Assert.Equal(2, back.characterId);
				Assert.Equal(0, back.NextState);
				Assert.Equal(0, TrainingSelect.CharacterData.First(c => c.characterId == 2).newFlag);
				Assert.Empty(boot.Errors.Where(e => !e.Contains("load script error")));
			}
		}

		/// <summary>Job 42: the school badge screen lists the character's three skills; deleting the first one, once confirmed, asks the
		/// server, tells that it is gone and offers to make a new one there.</summary>
		[Fact]
		public void SchoolBadgeDeletesASkill()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				Assert.True(boot.StepUntil(() => boot.Find(kRoot + "TrainingSelectState(Clone)").GetComponent<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>() != null));
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/SchoolBadge");
				string info = kRoot + "SchoolBadgePowerUpState(Clone)/_InfoWindow/";
				Assert.True(boot.StepUntil(() => Text(boot, info + "_One/_ButtonLabel") == "削除"));
				Assert.Equal("攻撃アップ", Text(boot, info + "_One/_Name"));
				Assert.Equal("新規生成", Text(boot, info + "_Two/_ButtonLabel"));

				Tap(boot, info + "_One/_Button");
				Assert.Equal("スキルを削除しますか？", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => Requested(boot, "api/badge/delete/1/1")));
				Assert.Equal("スキルを削除しました！", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => Text(boot, info + "_One/_ButtonLabel") == "新規生成"));
				Assert.Equal(0, TrainingSelect.CharacterData.First(c => c.characterId == 1).skillOne);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Waits until the sub-state machine of that object is in that state.</summary>
		static void WaitState<TState>(GameBoot boot, string path) where TState : Component
		{
			Assert.True(boot.StepUntil(() => boot.Find(path) != null && boot.Find(path).GetComponent<TState>() != null), typeof(TState).Name);
		}

		/// <summary>Job 40: the weapon list lists the weapons; one opens the weapon power-up with its level and materials; a material,
		/// checked and dropped on the weapon and confirmed, is sent with weapon/strength2 and the weapon comes back a level up.</summary>
		[Fact]
		public void WeaponPowerUpLevelsUpWithAMaterial()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/Weapon");
				WaitState<TrainingSelect_WeaponList.WeaponListState.WeaponListDispState>(boot, kRoot + "WeaponListState(Clone)");
				Assert.True(Requested(boot, "api/weapon/list"));
				Transform list = boot.Find(kRoot + "WeaponListState(Clone)/_WeaponListRoot/InfoWindow/_ScrollableGrid").transform;
				Assert.Equal(3, list.GetComponentsInChildren<TrainingSelect_Present.PresentItem>().Length);

				Tap(boot, kRoot + "WeaponListState(Clone)/_WeaponListRoot/InfoWindow/_ScrollableGrid/_IconData");
				string power_up = kRoot + "WeaponPowerUpState(Clone)";
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);
				Assert.Equal("紅焔の細剣", Text(boot, power_up + "/_StatusWindow/_BottomUI/_Name"));
				Assert.Equal("1", Text(boot, power_up + "/_StatusWindow/_UpperUI/_Level/_LevelLabel"));
				Assert.True(Requested(boot, "api/present/list/1/2"));
				TrainingSelect_Present.PresentItem[] materials = boot.Find(power_up + "/_GridList/_Grid").GetComponentsInChildren<TrainingSelect_Present.PresentItem>();
				Assert.Equal(3, materials.Length);

				Tap(boot, power_up + "/_GridList/_Grid/_IconData(Clone)");
				Assert.True(materials[0].isCheckIcon);
				Player.Program.Drag(power_up + "/_GridList/_Grid/_IconData(Clone)", power_up + "/DropCollider");
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpAlertState>(boot, power_up);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpLevelUpState>(boot, power_up);
				Assert.Equal("{\"baseId\":1002,\"weapon\":[{\"weaponId\":1001,\"cnt\":1}],\"costume\":[]}", boot.Server.Requests.Single(r => r.Path == "api/weapon/strength2").Body);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);
				Assert.Equal("2", Text(boot, power_up + "/_StatusWindow/_UpperUI/_Level/_LevelLabel"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Job 41: the costume list lists the costumes; one opens the costume power-up with the character in it and the
		/// materials; a material dropped on it and confirmed is sent with costume/strength2 and the costume comes back a level up.</summary>
		[Fact]
		public void CostumePowerUpLevelsUpWithAMaterial()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/Costume");
				WaitState<TrainingSelect_CostumeList.CostumeListState.CostumeListDispState>(boot, kRoot + "CostumeListState(Clone)");
				Assert.True(Requested(boot, "api/costume/list"));
				Assert.Equal(3, boot.Find(kRoot + "CostumeListState(Clone)/_CostumeListRoot/InfoWindow/_ScrollableGrid").GetComponentsInChildren<TrainingSelect_Present.PresentItem>().Length);

				Tap(boot, kRoot + "CostumeListState(Clone)/_CostumeListRoot/InfoWindow/_ScrollableGrid/_IconData");
				string power_up = kRoot + "CostumePowerUpState(Clone)";
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpDispState>(boot, power_up);
				Assert.Equal("1", Text(boot, power_up + "/_StatusWindow/_UpperUI/_Level/_LevelLabel"));
				Assert.True(Requested(boot, "api/present/list/1/3"));
				Assert.NotNull(boot.Find("TrainingSelect/_3DRoot/_CenterPatChara/CharacterCtrl(Clone)"));
				TrainingSelect_Present.PresentItem[] materials = boot.Find(power_up + "/_GridList/_Grid").GetComponentsInChildren<TrainingSelect_Present.PresentItem>();
				Assert.Equal(3, materials.Length);

				Player.Program.Drag(power_up + "/_GridList/_Grid/_IconData(Clone)", power_up + "/DropCollider");
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpAlertState>(boot, power_up);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpLevelUpState>(boot, power_up);
				Assert.Contains("\"baseId\":202", boot.Server.Requests.Single(r => r.Path == "api/costume/strength2").Body);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpDispState>(boot, power_up);
				Assert.Equal("2", Text(boot, power_up + "/_StatusWindow/_UpperUI/_Level/_LevelLabel"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Job 39: character power opens the member list and then the presents for the chosen character, the bonds tab
		/// first with the player's bond points; a bond dropped on the character plays its reaction line, is sent with present/add
		/// and shows the bond level up.</summary>
		[Fact]
		public void PresentGivesBondsToACharacter()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/CharaPow");
				string grid = kRoot + "MemberListState(Clone)/_MemberListRoot/InfoWindow/_Grid/";
				Assert.True(boot.StepUntil(() => boot.Find(grid + "FaceIcon_0") != null));
				Tap(boot, grid + "FaceIcon_0");
				string present = kRoot + "PresentState(Clone)";
				WaitState<TrainingSelect_Present.PresentState.PresentDispState>(boot, present);
				Assert.True(Requested(boot, "api/present/list/1/1"));
				Assert.Equal("絆", Text(boot, present + "/_GridList/_WindowRoot/_Title"));
				Assert.Equal("150", Text(boot, present + "/_GridList/_WindowRoot/_Num"));
				TrainingSelect_Present.PresentItem[] bonds = boot.Find(present + "/_GridList/_Grid").GetComponentsInChildren<TrainingSelect_Present.PresentItem>();
				Assert.Equal(2, bonds.Length);

				Player.Program.Drag(present + "/_GridList/_Grid/_IconData(Clone)", present + "/DropCollider");
				WaitState<TrainingSelect_Present.PresentState.PresentScriptState>(boot, present);
				string talk = present + "/_PresentRoot/PresentGetWindow/_TalkWindowCtrl/_Player";
				Assert.True(boot.StepUntil(() => boot.Find(present).GetComponent<TrainingSelect_Present.PresentState.PresentDearUpState>() != null || TapIfThere(boot, talk + "/screen_button_")));
				Assert.True(Requested(boot, "api/present/add/1/1/90"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_Present.PresentState.PresentDispState>(boot, present);
				Assert.Equal("60", Text(boot, present + "/_GridList/_WindowRoot/_Num"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Job 36: team edit shows the first party's members; tapping the first one opens the character list, where the second
		/// character takes its place (the two swap); back asks first, as the change is unsaved; save posts the party (api/parties) and,
		/// once the completion is confirmed, the team edit reloads with the saved party.</summary>
		[Fact]
		public void TeamEditSwapsMembersAndSavesTheParty()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TeamEdit, new TeamEditSetting { edit_type_ = 0, scene_name_ = SceneName.TrainingSelect });
				WaitState<TeamEdit.TeamEditStateControl.TeamEditMainState>(boot, "TeamEdit");
				Assert.True(Requested(boot, "api/costume/list"));
				Assert.True(Requested(boot, "api/character/list"));
				Assert.True(Requested(boot, "api/parties/0"));
				string party = "TeamEdit/TeamList/Teams/TeamItem(Clone)/Main/";
				Assert.Equal("ユリス", Text(boot, party + "MemberItem00/Name"));
				Assert.Equal("紗夜", Text(boot, party + "MemberItem01/Name"));

				Tap(boot, party + "MemberItem00/Detail");
				Assert.True(boot.StepUntil(() => boot.Find("TeamEdit/CharaList/Grid/CharaItem(Clone)") != null));
				GameObject saya = boot.Find("TeamEdit/CharaList/Grid").GetComponentsInChildren<TeamEdit.CharacterItem>().Single(i => i.GetComponentsInChildren<UILabel>().Any(l => l.text == "紗夜")).gameObject;
				saya.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, party + "MemberItem00/Name") == "紗夜"));
				Assert.Equal("ユリス", Text(boot, party + "MemberItem01/Name"));

				Tap(boot, "TeamEdit/Header/Back");
				Assert.Equal("チーム情報に変更があります。\n破棄されますがよろしいですか？", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.Cancel);
				WaitState<TeamEdit.TeamEditStateControl.TeamEditMainState>(boot, "TeamEdit");

				Tap(boot, "TeamEdit/Header/Save");
				Assert.Equal("チーム編成完了しました！", PopupText(boot));
				LitJson.JsonData body = LitJson.JsonMapper.ToObject(boot.Server.Requests.Single(r => r.Path == "api/parties" && r.Method == "POST").Body);
				Assert.Equal(2, (int)body["characterId1"]);
				Assert.Equal(1, (int)body["characterId2"]);
				Assert.Equal(2001, (int)body["weaponId1"]);
				Assert.Equal(101, (int)body["costumeId2"]);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path == "api/parties/0") == 2));
				WaitState<TeamEdit.TeamEditStateControl.TeamEditMainState>(boot, "TeamEdit");
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Job 38: the training scene's change-clothes button lists the members; the first one opens team edit in its equip-only
		/// mode on the costume tab; the other costume, dropped on the character, is equipped through character/equip once confirmed, and
		/// made the everyday costume through costumeChange/change; back returns to the member list of the training scene.</summary>
		[Fact]
		public void CostumeChangeEquipsAndSetsTheEverydayCostume()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_UpperButtonList/Equip");
				string grid = kRoot + "MemberListState(Clone)/_MemberListRoot/InfoWindow/_Grid/";
				Tap(boot, grid + "FaceIcon_0");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TeamEdit));
				WaitState<TeamEdit.TeamEditStateControl.TeamEditEquipMenuMainState>(boot, "TeamEdit");
				Assert.True(Requested(boot, "api/specialeffect"));
				Assert.NotNull(boot.Find("TeamEdit/Model").GetComponentInChildren<CharaController>());

				Tap(boot, "TeamEdit/EquipMenu/CostumeTab");
				TeamEdit.EquipMenu.EquipItem[] items = null;
				Assert.True(boot.StepUntil(() => (items = boot.Find("TeamEdit/EquipMenu/Lower/List/Grid").GetComponentsInChildren<TeamEdit.EquipMenu.EquipItem>()).Length == 2));
				Assert.Equal(new[] { 102, 101 }, items.Select(i => i.equip_data.equip_id_));
				UIButton ok = boot.Find("TeamEdit/EquipMenu/Buttons/OK").GetComponent<UIButton>();
				Assert.False(ok.isEnabled);
				Player.Program.Drag("TeamEdit/EquipMenu/Lower/List/Grid/EquipItem(Clone)", "TeamEdit/EquipMenu/DropCollider");
				Assert.True(boot.StepUntil(() => ok.isEnabled));

				Tap(boot, "TeamEdit/EquipMenu/Buttons/OK");
				Assert.Equal("装備を変更しました！", PopupText(boot));
				Assert.True(Requested(boot, "api/character/equip/1/1001/102"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				Assert.Equal("普段着にする", Text(boot, "TeamEdit/EquipMenu/Buttons/Favorite/Label"));
				Tap(boot, "TeamEdit/EquipMenu/Buttons/Favorite");
				Assert.StartsWith("ホームやクエストでバトルとは別の衣装", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("普段着を変更しました！", PopupText(boot));
				Assert.True(Requested(boot, "api/costumeChange/change/1/102/"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("普段着を解除する", Text(boot, "TeamEdit/EquipMenu/Buttons/Favorite/Label"));

				Tap(boot, "TeamEdit/EquipMenu/Buttons/Back");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TrainingSelect));
				Assert.True(boot.StepUntil(() => boot.Find(grid + "FaceIcon_0") != null));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Job 36's look-up: from the equip menu with an unconfirmed costume, the look-up opens the training scene's viewer on
		/// the character; back returns to team edit, which restores the costume still to be confirmed.</summary>
		[Fact]
		public void LookUpKeepsTheUnconfirmedEquipment()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TeamEdit, new TeamEditSetting { edit_type_ = 99, equipment_character_id_ = 1, scene_name_ = SceneName.TrainingSelect, parameter_ = new MoveParamData { NextState = 10 } });
				WaitState<TeamEdit.TeamEditStateControl.TeamEditEquipMenuMainState>(boot, "TeamEdit");
				Tap(boot, "TeamEdit/EquipMenu/CostumeTab");
				TeamEdit.EquipMenu.EquipItem[] items = null;
				Assert.True(boot.StepUntil(() => (items = boot.Find("TeamEdit/EquipMenu/Lower/List/Grid").GetComponentsInChildren<TeamEdit.EquipMenu.EquipItem>()).Length == 2));
				Player.Program.Drag("TeamEdit/EquipMenu/Lower/List/Grid/EquipItem(Clone)", "TeamEdit/EquipMenu/DropCollider");
				Assert.True(boot.StepUntil(() => boot.Find("TeamEdit/EquipMenu/Buttons/OK").GetComponent<UIButton>().isEnabled));

				Tap(boot, "TeamEdit/EquipMenu/Buttons/LookUp");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TrainingSelect));
				WaitState<TrainingSelect_LookUp.LookUpState.LookUpDispState>(boot, kRoot + "LookUpState(Clone)");
				Assert.NotNull(boot.Find("TrainingSelect/_3DRoot/_CenterPatChara/CharacterCtrl(Clone)"));
				Tap(boot, kRoot + "LookUpState(Clone)/_LookUpRoot/Back(Clone)");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TeamEdit));
				WaitState<TeamEdit.TeamEditStateControl.TeamEditEquipMenuMainState>(boot, "TeamEdit");
				Assert.Equal(102, boot.Find("TeamEdit/EquipMenu").GetComponent<TeamEdit.EquipMenu.EquipItemMenuManager>().getEquipCostumeId);
				Assert.True(boot.Find("TeamEdit/EquipMenu/Buttons/OK").GetComponent<UIButton>().isEnabled);
				Assert.False(Requested(boot, "api/character/equip/1/1001/102"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Taps the object if it is there (false: to go on waiting).</summary>
		static bool TapIfThere(GameBoot boot, string path)
		{
			GameObject target = boot.Find(path);
			if (target != null)
			{
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			return false;
		}
	}
}
