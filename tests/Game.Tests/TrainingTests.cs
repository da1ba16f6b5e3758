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

		/// <summary>The member list lists both characters; one opens its detail (profile and model); back in the list, a newly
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
				Tap(boot, grid + "FaceIcon_1");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Adventure));
				Assert.True(Requested(boot, "api/character/offNewFlag/2"));
				Assert.Equal("detail_event_newjoin_saya", Adventure.AdventureSystem.adventure_data.script_name);
				Assert.Equal(SceneName.TrainingSelect, Adventure.AdventureSystem.adventure_data.next_scene_name);
				MoveParamData back = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();
				Assert.Equal(2, back.characterId);
				Assert.Equal(0, back.NextState);
				Assert.Equal(0, TrainingSelect.CharacterData.First(c => c.characterId == 2).newFlag);
				Assert.True(boot.StepUntil(() => Text(boot, "AdventureScene/adventure_system_/message_ctrl_/ui_bottom_/Message(Clone)/body_/scale_anime_/label_message_") == "沙々宮紗夜。今日からこのチームに入る。"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The member list's sort window lists the orders; one picked and the window closed, the window is back
		/// under the list's root, hidden, and the list is in that order.</summary>
		[Fact]
		public void MemberListSortsInThePickedOrder()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_UpperButtonList/MemberList");
				string list = kRoot + "MemberListState(Clone)/_MemberListRoot/";
				Assert.True(boot.StepUntil(() => boot.Find(list + "InfoWindow/_Grid/FaceIcon_1") != null));
				Tap(boot, list + "UpperSort");
				Transform lines = boot.Find(list + "SortWindow_Single/_LineGrid").transform;
				Assert.Equal(4, lines.childCount);
				Assert.Equal("ID降順", lines.GetChild(1).Find("Label").GetComponent<UILabel>().text);
				lines.GetChild(1).SendMessage("OnClick");
				Tap(boot, list + "SortWindow_Single/_CloseButton");
				Assert.True(boot.StepUntil(() => Text(boot, list + "UpperSort/_Label") == "ID降順"));
				Assert.Equal("FaceIcon_1", boot.Find(list + "InfoWindow/_Grid").GetComponent<UIGrid>().GetChildList()[0].name);
				Assert.Null(boot.Find(list + "SortWindow_Single"));
				Assert.NotNull(boot.Find(list.TrimEnd('/')).transform.Find("SortWindow_Single"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The school badge screen lists the character's three skills; deleting the first one, once confirmed, asks the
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

		/// <summary>The school badge's free slot opens the skill creation on the character's badges (badge/list); a
		/// badge, the strength parameter and a material dropped on the character make the skill through badge/success2 once confirmed,
		/// and the school badge screen shows it in that slot.</summary>
		[Fact]
		public void SchoolBadgeCreatesASkill()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/SchoolBadge");
				string info = kRoot + "SchoolBadgePowerUpState(Clone)/_InfoWindow/";
				Assert.True(boot.StepUntil(() => Text(boot, info + "_Two/_ButtonLabel") == "新規生成"));
				// as a player sees the character stand before touching the slot
				Assert.True(boot.StepUntil(() => boot.Find("TrainingSelect").GetComponent<TrainingSelect>()._CharaDetailModel.CharaCtr != null));
				Tap(boot, info + "_Two/_Button");
				string create = kRoot + "SkillCreateState(Clone)";
				WaitState<TrainingSelect_PowerUp.SkillCreateState.SkillCreateDispState>(boot, create);
				Assert.True(Requested(boot, "api/badge/list/1"));
				Assert.Equal("2", Text(boot, create + "/_GridList/_Num"));

				Tap(boot, create + "/_GridList/_Grid/_IconData(Clone)");
				WaitState<TrainingSelect_PowerUp.SkillCreateState.SkillCreateSecondDispState>(boot, create);
				Assert.Equal("100", Text(boot, create + "/_InfoWindow/_TopNumLabel"));
				Assert.False(boot.Find(create + "/_SecondDescription/Endurance").GetComponent<UIButton>().isEnabled);
				Tap(boot, create + "/_SecondDescription/Strength");
				WaitState<TrainingSelect_PowerUp.SkillCreateState.SkillCreateThirdDispState>(boot, create);
				TrainingSelect_Present.PresentItem[] materials = boot.Find(create + "/_SecondGridList/_Grid").GetComponentsInChildren<TrainingSelect_Present.PresentItem>();
				Assert.Equal(3, materials.Length);
				Player.Program.Drag(create + "/_SecondGridList/_Grid/_IconData(Clone)", create + "/DropCollider");
				UIButton ok = boot.Find(create + "/_OkButton").GetComponent<UIButton>();
				Assert.True(boot.StepUntil(() => ok.isEnabled));
				Assert.NotEqual("0", Text(boot, create + "/_SecondDescription/Strength/_PointLabel"));

				Tap(boot, create + "/_OkButton");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.SkillCreateState.SkillCreateResultState>(boot, create);
				LitJson.JsonData body = LitJson.JsonMapper.ToObject(boot.Server.Requests.Single(r => r.Path == "api/badge/success2/").Body);
				Assert.Equal(2, (int)body["target"]);
				Assert.Equal(1, (int)body["baseId"]);
				Assert.Equal(1, (int)body["paramType"]);
				Assert.Equal(1001, (int)body["weapon"][0]["weaponId"]);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => Text(boot, info + "_Two/_ButtonLabel") == "削除"));
				Assert.Equal("攻撃アップ", Text(boot, info + "_Two/_Name"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Waits until the sub-state machine of that object is in that state.</summary>
		static void WaitState<TState>(GameBoot boot, string path) where TState : Component
		{
			Assert.True(boot.StepUntil(() => boot.Find(path) != null && boot.Find(path).GetComponent<TState>() != null), typeof(TState).Name);
		}

		/// <summary>The weapon list lists the weapons; one opens the weapon power-up with its level and materials; a material,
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

		/// <summary>Opens the power-up of the weapon (or costume) of that id from its list, once the list is open.</summary>
		static string OpenPowerUp(GameBoot boot, string list, string state, int id)
		{
			Assert.True(boot.StepUntil(() => boot.Find(kRoot + list + "ListState(Clone)/_" + list + "ListRoot/InfoWindow/_ScrollableGrid") != null));
			TrainingSelect_Present.PresentItem item = null;
			Assert.True(boot.StepUntil(() => (item = boot.Find(kRoot + list + "ListState(Clone)/_" + list + "ListRoot/InfoWindow/_ScrollableGrid").GetComponentsInChildren<TrainingSelect_Present.PresentItem>().FirstOrDefault(i => i.ItemId == id)) != null));
			item.SendMessage("OnClick");
			return kRoot + state + "(Clone)";
		}

		/// <summary>Goes back to the list, opens the power-up of that item (at its maximum level) and its awake window: its OK button.
		/// clone: what the power-up's loaded objects' names end with.</summary>
		static UIButton OpenAwake(GameBoot boot, string list, string power_up, int id, string clone = "")
		{
			Tap(boot, power_up + "/_Root/Back" + clone);
			OpenPowerUp(boot, list, power_up.Substring(kRoot.Length, power_up.Length - kRoot.Length - "(Clone)".Length), id);
			Assert.True(boot.StepUntil(() => boot.Find(power_up + "/_ButtonList/_Awake/_ButtonCtrl") != null && GameSystem.instance.input_service.isInputEnable && boot.Find(power_up).GetComponents<Component>().Any(c => c.GetType().Name.EndsWith("DispState"))));
			Tap(boot, power_up + "/_ButtonList/_Awake/_ButtonCtrl");
			string step = power_up + "/_Root/WeaponLevelUp" + clone + "/_Window/_Awake/StepOne/_GridCtrl/_OKButton";
			Assert.True(boot.StepUntil(() => boot.Find(step) != null));
			return boot.Find(step).GetComponent<UIButton>();
		}

		/// <summary>The skill tab takes a material dropped on the weapon into weapon/skill2 and the skill comes
		/// back a level up; a weapon at its maximum level cannot awake with fewer awake materials than it needs (the window's OK is off),
		/// one with enough awakes (weapon/evol), the window's two steps confirmed.</summary>
		[Fact]
		public void WeaponPowerUpSkillsUpAndAwakes()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/Weapon");
				string power_up = OpenPowerUp(boot, "Weapon", "WeaponPowerUpState", 1002);
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);
				Tap(boot, power_up + "/_ButtonList/_Skill/_ButtonCtrl");
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);
				Player.Program.Drag(power_up + "/_GridList/_Grid/_IconData(Clone)", power_up + "/DropCollider");
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpAlertState>(boot, power_up);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpSkillLevelUpState>(boot, power_up);
				Assert.Contains("\"baseId\":1002", boot.Server.Requests.Single(r => r.Path == "api/weapon/skill2").Body);
				// only the first skill went up a level: the second shows no gain
				TrainingSelect_Present.SkillLevelUpMng skill_up = Object.FindObjectOfType<TrainingSelect_Present.SkillLevelUpMng>();
				Assert.Equal("(1", ((UILabel)GameBoot.Value(GameBoot.Value(skill_up, "_AfterSkill1"), "_Diff")).text);
				Assert.NotEqual("(1", ((UILabel)GameBoot.Value(GameBoot.Value(skill_up, "_AfterSkill2"), "_Diff")).text);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);
				Assert.Equal(102, Object.FindObjectOfType<TrainingSelect>().WeaponList.weaponData.skillLvUpId1);

				string awake = power_up + "/_Root/WeaponLevelUp/_Window/_Awake/";
				UIButton ok = OpenAwake(boot, "Weapon", power_up, 1001);
				Assert.Equal("1", Text(boot, awake + "StepOne/_CenterCtrl/_HaveNumLabel"));
				Assert.Equal("2", Text(boot, awake + "StepOne/_CenterCtrl/_NeedNumLabel"));
				Assert.False(ok.isEnabled);
				Tap(boot, awake + "StepOne/_GridCtrl/_CancelButton");
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);

				ok = OpenAwake(boot, "Weapon", power_up, 2001);
				Assert.Equal("2", Text(boot, awake + "StepOne/_CenterCtrl/_HaveNumLabel"));
				Assert.True(ok.isEnabled);
				Tap(boot, awake + "StepOne/_GridCtrl/_OKButton");
				Tap(boot, awake + "StepTwo/_GridCtrl/_OKButton");
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpAwakeResultState>(boot, power_up);
				Assert.True(Requested(boot, "api/weapon/evol/2001"));
				Tap(boot, power_up + "/_Root/WeaponLevelUp/_CloseObj");
				WaitState<TrainingSelect_PowerUp.WeaponPowerUpState.WeaponPowerUpDispState>(boot, power_up);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The costume list lists the costumes; one opens the costume power-up with the character in it and the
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

		/// <summary>The skill tab takes a material dropped on the costume into costume/skill2; the costume at its
		/// maximum level awakes with its awake material (costume/evol).</summary>
		[Fact]
		public void CostumePowerUpSkillsUpAndAwakes()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/Costume");
				string power_up = OpenPowerUp(boot, "Costume", "CostumePowerUpState", 202);
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpDispState>(boot, power_up);
				Tap(boot, power_up + "/_ButtonList/_Skill/_ButtonCtrl");
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpDispState>(boot, power_up);
				Player.Program.Drag(power_up + "/_GridList/_Grid/_IconData(Clone)", power_up + "/DropCollider");
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpAlertState>(boot, power_up);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpSkillLevelUpState>(boot, power_up);
				Assert.Contains("\"baseId\":202", boot.Server.Requests.Single(r => r.Path == "api/costume/skill2").Body);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpDispState>(boot, power_up);

				UIButton ok = OpenAwake(boot, "Costume", power_up, 201, "(Clone)");
				Assert.True(ok.isEnabled);
				string awake = power_up + "/_Root/WeaponLevelUp(Clone)/_Window/_Awake/";
				Tap(boot, awake + "StepOne/_GridCtrl/_OKButton");
				Tap(boot, awake + "StepTwo/_GridCtrl/_OKButton");
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpAwakeResultState>(boot, power_up);
				Assert.True(Requested(boot, "api/costume/evol/201"));
				Tap(boot, power_up + "/_Root/WeaponLevelUp(Clone)/_CloseObj");
				WaitState<TrainingSelect_PowerUp.CostumePowerUpState.CostumePowerUpDispState>(boot, power_up);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Character power opens the member list and then the presents for the chosen character, the bonds tab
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

				// back and in again: the destroyed copies of the first visit have left the moving UI
				Tap(boot, present + "/_PresentRoot/Back");
				Assert.True(boot.StepUntil(() => boot.Find(grid + "FaceIcon_0") != null));
				Tap(boot, grid + "FaceIcon_0");
				WaitState<TrainingSelect_Present.PresentState.PresentDispState>(boot, present);
				Assert.DoesNotContain((List<Common.MenuUIBase>)GameBoot.Value(boot.Find(present).GetComponent<TrainingSelect_Present.PresentState>(), "_MoveList"), m => m == null);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The second character's weapon tab lists the weapons; one dropped on her and confirmed plays
		/// her reaction, is sent with present/equip and shows her bond level up.</summary>
		[Fact]
		public void PresentGivesAWeaponToTheSecondCharacter()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TrainingSelect);
				WaitState<TrainingSelect_TrainingSelect.TrainingSelectState.TrainingSelectDispState>(boot, kRoot + "TrainingSelectState(Clone)");
				Tap(boot, kRoot + "TrainingSelectState(Clone)/_BottomButtonList/CharaPow");
				Tap(boot, kRoot + "MemberListState(Clone)/_MemberListRoot/InfoWindow/_Grid/FaceIcon_1");
				string present = kRoot + "PresentState(Clone)";
				WaitState<TrainingSelect_Present.PresentState.PresentDispState>(boot, present);
				Tap(boot, present + "/_TabList/_CenterTab");
				Assert.True(boot.StepUntil(() => Text(boot, present + "/_GridList/_WindowRoot/_Title") == "武装所持数" && boot.Find(present).GetComponent<TrainingSelect_Present.PresentState.PresentDispState>() != null));
				Assert.True(Requested(boot, "api/present/list/2/2"));
				Player.Program.Drag(present + "/_GridList/_Grid/_IconData(Clone)", present + "/DropCollider");
				WaitState<TrainingSelect_Present.PresentState.PresentAlertState>(boot, present);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				string talk = present + "/_PresentRoot/PresentGetWindow/_TalkWindowCtrl/_Player";
				Assert.True(boot.StepUntil(() => boot.Find(present).GetComponent<TrainingSelect_Present.PresentState.PresentDearUpState>() != null || TapIfThere(boot, talk + "/screen_button_")));
				LitJson.JsonData body = LitJson.JsonMapper.ToObject(boot.Server.Requests.Single(r => r.Path == "api/present/equip").Body);
				Assert.Equal(2, (int)body["baseId"]);
				Assert.Equal(1, body["weapon"].Count);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TrainingSelect_Present.PresentState.PresentDispState>(boot, present);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Team edit shows the first party's members; tapping the first one opens the character list, where the second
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

		/// <summary>In the third party (ユリス alone), the sub members' first cheer slot opens the cheer list with the
		/// cheer effects; a tap centres 紗夜, who is free, a second tap sets her as the cheer; another party discards her, unsaved, and
		/// the slot shows none again, and ユリス's meteor arts, switched on meanwhile, off again; set once more, save posts her.</summary>
		[Fact]
		public void TeamEditSetsACheerCharacter()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TeamEdit, new TeamEditSetting { edit_type_ = 0, scene_name_ = SceneName.TrainingSelect });
				WaitState<TeamEdit.TeamEditStateControl.TeamEditMainState>(boot, "TeamEdit");
				Tap(boot, "TeamEdit/TeamList/Team3");
				boot.Find("TeamEdit/TeamList/Teams").transform.GetChild(2).Find("Main/MemberItem00/MeteoArts").SendMessage("OnClick");
				Tap(boot, "TeamEdit/TeamList/SubButton");
				Transform slot = boot.Find("TeamEdit/TeamList/Teams").transform.GetChild(2).Find("Support/MemberItem00");
				slot.Find("Detail").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find("TeamEdit/CheerList/CharaView/Grid/CharaItem(Clone)") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.Equal("メンバーの中で応援できるキャラクター", Text(boot, "TeamEdit/CheerList/InfoView/Grid/Info(Clone)/Title"));
				TeamEdit.CheerCharacterItem saya = boot.Find("TeamEdit/CheerList/CharaView/Grid").GetComponentsInChildren<TeamEdit.CheerCharacterItem>()[1];
				Assert.Equal(2, saya.chara_id);

				saya.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => ((System.Collections.IList)GameBoot.Value(saya.GetComponent<UIEventTrigger>(), "onClick")).Count > 0));
				saya.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => slot.Find("Name").GetComponent<UILabel>().text == "紗夜"));

				Tap(boot, "TeamEdit/TeamList/Team1");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				WaitState<TeamEdit.TeamEditStateControl.TeamEditMainState>(boot, "TeamEdit");
				Assert.Equal("", slot.Find("Name").GetComponent<UILabel>().text);
				Tap(boot, "TeamEdit/TeamList/Team3");
				Tap(boot, "TeamEdit/TeamList/SubButton");
				slot.Find("Detail").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find("TeamEdit/CheerList/CharaView/Grid/CharaItem(Clone)") != null && GameSystem.instance.input_service.isInputEnable));
				saya = boot.Find("TeamEdit/CheerList/CharaView/Grid").GetComponentsInChildren<TeamEdit.CheerCharacterItem>()[1];
				saya.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => ((System.Collections.IList)GameBoot.Value(saya.GetComponent<UIEventTrigger>(), "onClick")).Count > 0));
				saya.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => slot.Find("Name").GetComponent<UILabel>().text == "紗夜"));

				Tap(boot, "TeamEdit/Header/Save");
				Assert.Equal("チーム編成完了しました！", PopupText(boot));
				LitJson.JsonData body = LitJson.JsonMapper.ToObject(boot.Server.Requests.Single(r => r.Path == "api/parties" && r.Method == "POST").Body);
				Assert.Equal(2, (int)body["partyNo"]);
				Assert.Equal(2, (int)body["supportCharacterId1"]);
				Assert.Equal(0, (int)body["skillFlg1"]);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The training scene's change-clothes button lists the members; the first one opens team edit in its equip-only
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

		/// <summary>From the equip menu with an unconfirmed costume, the look-up opens the training scene's viewer on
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
