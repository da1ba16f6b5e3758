/*
 * Fills the festa opponent select screen from the eventDuel list response and starts a battle
 * against the chosen opponent. Initialize shows the menus, writes rank and score, totals attack
 * and defence of the first party and fills the pooled scroll view with the enemy list.
 * OnOpponentConfirmation opens the confirm popup, and a yes leads to OnBattle, which requests the
 * battle and moves to the Battle scene with the festa top as the return scene. After a cancel or
 * an error, SetBackKey binds the Android back key to OnBackButton again.
 */
using System.Linq;
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

/// <summary>
/// 決闘祭の対戦相手選択
/// 決闘祭のデッキ(一つ目)で戦い、対戦は battles/eventDuel、終わると決闘祭トップへ戻る
/// </summary>
public class DuelFestaPlayerSelectMainCtrl : DuelPlayerSelectBase
{
	[SerializeField]
	private DuelCharaIconAreaCtrl chara_icon_area;
	[SerializeField]
	private UIButton back_button;
	[SerializeField]
	private UILabel rank_label;
	[SerializeField]
	private UILabel point_label;
	[SerializeField]
	private UILabel attack_label;
	[SerializeField]
	private UILabel defense_label;

	private eventDuelListRespons list_data;
	private int[] weapon_list;
	private int attack;
	private int defence;
	private int rival;

	public void Initialize(eventDuelListRespons in_data, characterListRespons in_chara_list, DuelFestaSettingParameter in_param)
	{
		foreach (Common.MenuUIBase menu in menu_base)
		{
			menu.showUI();
		}
		list_data = in_data;
		param = in_param;
		// event_type 1 selects Gryps; any other value selects Pheonix.
		DuelType = param.event_type == 1 ? EditType.Gryps : EditType.Pheonix;
		isTargetSelecet = false;

		// A userRank of 0 is shown with a dash in place of the rank number.
		rank_label.text = list_data.userRank == 0 ? "ランキング -位" : string.Format("ランキング {0}位", list_data.userRank);
		point_label.text = string.Format("スコア {0}P", list_data.userPoint);
		Party party = list_data.userData[0];
		attack = PartyCalculation.TotalAttack(party, in_chara_list.response);
		defence = PartyCalculation.TotalDefence(party, in_chara_list.response);
		attack_label.text = attack.ToString();
		defense_label.text = defence.ToString();
		// Weapon ids of 0 are dropped, so the list holds from zero to five ids.
		weapon_list = new int[] { party.weaponId1, party.weaponId2, party.weaponId3, party.weaponId4, party.weaponId5 }.Where(f => f != 0).ToArray();
		chara_icon_area.ViewSetting(weapon_list, 1);

		DuelPartnerCell cell = enemy_cell_prefabs.GetComponent<DuelPartnerCell>();
		cell.main_ctrl = this;
		pool_scroll_view.Initialize(cell, list_data.enemyList.ToArray());
		SetBackKey();
		Completed();
	}

	public void OnBackButton()
	{
		// Does nothing until Completed has run, or once a back press or battle has already been
		// chosen; setting isTargetSelecet makes a second press return here.
		if (!isCompleate || isTargetSelecet)
		{
			return;
		}
		isTargetSelecet = true;
		GameSystem.instance.android_backkey.Reset();
		back_button.isEnabled = false;
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		GameSystem.instance.scene_manager.NextScene(SceneName.DuelFestaTop, null, param);
	}

	public override void OnOpponentConfirmation(OpponentInfo enemy)
	{
		// rival is kept for OnBattle, which sends it as the fourth request argument.
		rival = enemy.rival;
		OpponentInfo my_data = new OpponentInfo();
		my_data.id = GameSystem.instance.user_parameter_.user_data_.userId;
		my_data.attack = attack;
		my_data.defence = defence;
		my_data.weapon_id = weapon_list;
		// A true flag starts the battle against id; false turns the back button on again and
		// rebinds the back key.
		popup.OnOpen(my_data, enemy, (int id, bool flg) =>
		{
			if (flg)
			{
				OnBattle(id);
			}
			else
			{
				AllButtonEnabledChange(true);
				SetBackKey();
			}
		});
	}

	public override void OnBattle(int target_id)
	{
		GameSystem.instance.android_backkey.Reset();
		battleEventDuelAPI api = new battleEventDuelAPI();
		api.failure_handler = (error) =>
		{
			GameSystem.instance.error_window.Open(error, false, true, (flg) =>
			{
				AllButtonEnabledChange(true);
				SetBackKey();
			});
		};
		api.success_handler = (success) =>
		{
			// The response's BP, BP max and recover time are stored before the scene change.
			GameSystem.instance.user_parameter_.user_data_.bp = success.serverResponse.userData.bp;
			GameSystem.instance.user_parameter_.setBP(success.serverResponse.userData.bp, success.serverResponse.userData.bpMax);
			GameSystem.instance.user_parameter_.setBpRecoverTime(success.serverResponse.userData.bpRecoverTime);
			GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(success.serverResponse, SceneName.DuelFestaTop, param));
		};
		// The arguments are the event id, the target id, a fixed "0" and the rival value, all as
		// strings.
		api.Request(param.event_id.ToString(), target_id.ToString(), "0", rival.ToString());
	}

	public override void AllButtonEnabledChange(bool enabled)
	{
		back_button.isEnabled = enabled;
	}

	public override void SetBackKey()
	{
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
		base.SetBackKey();
	}
}
