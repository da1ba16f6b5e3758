/*
 * Renders one row of a duel opponent list and, when tapped, starts the check that leads to the
 * opponent confirmation. ShowItem stores the row's DuelListData, switches the background for
 * rivals, creates a single weapon icon child once, and fills the labels from master title data and
 * DuelDataManager lookups. OnClickButton treats main_ctrl.isTargetSelecet as a lock and checks
 * battle points. It then requests the opponent's party and builds an OpponentInfo from the stored
 * row and the response. That OpponentInfo goes to main_ctrl.OnOpponentConfirmation.
 */
using UnityEngine;
using WebClient.Struct;
using Common;
using WebClient.API;
using System.Linq;

public class DuelPartnerCell : BaseItem
{
    readonly string background_sprite_name = "duel_listbutton";
    readonly string rival_background_sprite_name = "duel_listbutton_pageone";

    public DuelPlayerSelectBase main_ctrl;
    [SerializeField]
    private ItemIcon weapon_icon_prefab;
    private ItemIcon weapon_icon;
    [SerializeField]
    private UILabel degree_name_label;
    [SerializeField]
    private UILabel player_name_label;
	[SerializeField]
	private UILabel player_level_label;
	[SerializeField]
    private UILabel defense_label;
    [SerializeField]
    private UILabel attack_label;
    [SerializeField]
    private UISprite class_icon;
    [SerializeField]
    private UILabel rank_label;
    [SerializeField]
    private UILabel order_label;
    [SerializeField]
    private UILabel record_label;
    [SerializeField]
    private UILabel win_label;
    [SerializeField]
    private UISprite rival_icon;
    [SerializeField]
    private UISprite background;
    [SerializeField]
    private UIButton cell_button;

    /// <summary>
    /// Replaced on every ShowItem call; OnClickButton and its success handler read whatever row was
    /// shown last.
    /// </summary>
    private DuelListData duel_data;

    /// <summary>
    /// Constant size for every cell; ShowItem never changes it.
    /// </summary>
    public override int GetWidth()
    {
        return 840;
    }

    public override int GetHeight()
    {
        return 200;
    }

    public override void ShowItem(object in_item)
    {
        // Input of any other type is logged and the cell keeps its previous contents.
        if (!(in_item is DuelListData))
        {
            Debug.LogError("in_item not DuelListData type : " + in_item.GetType());
            return;
        }
        var item = in_item as DuelListData;
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
        duel_data = item;
        background.spriteName = background_sprite_name;
        cell_button.normalSprite = background_sprite_name;
        // rivalFlg 0 means a normal opponent; any non-zero value switches to the rival sprite and
        // shows the rival icon. The button's normal sprite follows the background so both stay in
        // sync.
        if (duel_data.rivalFlg == 0)
        {
            background.spriteName = background_sprite_name;
            cell_button.normalSprite = background_sprite_name;
            rival_icon.gameObject.SetActive(false);
        }
        else
        {
            background.spriteName = rival_background_sprite_name;
            cell_button.normalSprite = rival_background_sprite_name;
            rival_icon.gameObject.SetActive(true);
        }
        // The icon is created once per cell and reused on later ShowItem calls, so showing a new
        // row only swaps its weapon image.
        if (null == weapon_icon)
        {
            weapon_icon = Instantiate(weapon_icon_prefab);
            var icon_transform = weapon_icon.transform;
            icon_transform.SetParent(transform, false);

            icon_transform.localPosition = new Vector3(-335.0f, 3.5f, 0.0f);
            icon_transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }
        weapon_icon.chanageIcon(ItemIcon.ItemCategory.Weapon, duel_data.weaponId);
        weapon_icon.setShadow(false);
        // If the title lookup yields null, the label falls back to a fixed placeholder text.
        MasterUserTitleData user_title_data = GameSystem.instance.master_data_service.masterUserTitle[duel_data.userTitleId];
        if (user_title_data != null)
        {
            degree_name_label.text = user_title_data.userTitleBody;
        }
        else
        {
            degree_name_label.text = "二つ名";
        }
        player_name_label.text = duel_data.userName;
		player_level_label.text = "プレイヤーLv " + duel_data.userLv.ToString();
        defense_label.text = duel_data.defence.ToString();
        attack_label.text = duel_data.attack.ToString();
        class_icon.spriteName = DuelDataManager.Instance.ClassName(duel_data.duelClass);
        rank_label.text = DuelDataManager.Instance.NowClassRank(duel_data.duelClass, duel_data.duelClassRank);
        // The ranking text depends on the controller's concrete type. The regular select screen
        // shows a class-based rank. Any other controller shows an event rank, where duelRank 0
        // means unranked and shows a dash.
        if (main_ctrl is DuelPlayerSelectMainCtrl)
        {
            order_label.text = DuelDataManager.Instance.DuelRank(duel_data.duelClass, duel_data.duelRank);
        }
        else
        {
            if (duel_data.duelRank == 0)
            {
                order_label.text = "ランク -位";
            }
            else
            {
                order_label.text = DuelDataManager.Instance.EventDuelRank(duel_data.duelRank);
            }
        }
        // The match count is wins plus losses; for example, 12 wins and 5 losses shows "17戦".
        record_label.text = string.Format("{0}戦", (duel_data.winTotal + duel_data.loseTotal));
        win_label.text = string.Format("{0}勝", duel_data.winTotal);
    }

    /// <summary>
    /// ボタンが押された時に呼ばれる
    /// </summary>
    public void OnClickButton()
    {
        // The lock is set before anything else, so repeated taps are ignored. It stays set until
        // SetBackKey clears it, which happens after the error window or the BP window closes.
        if (main_ctrl.isTargetSelecet)
            return;
        GameSystem.instance.android_backkey.Reset();
        main_ctrl.isTargetSelecet = true;
        GameSystem.instance.cri_manager.PlaySE(cri_info.se.common_se.ToString(), "select");
        // When battle points are short, the lock stays set; the BP window's callbacks release it
        // through SetBackKey.
        if (!BattlePointCheck())
        {
            main_ctrl.LackPointPopupOpen();
            return;
        }
        // Buttons are disabled while the request is in flight. On failure, the lock is released
        // only after the error window closes.
        main_ctrl.AllButtonEnabledChange(false);
        duelPartyInfoAPI rest_api = new duelPartyInfoAPI();
        rest_api.failure_handler = (error) => 
        {
            GameSystem.instance.error_window.Open(error, false, true, (flg) =>
            {
                main_ctrl.SetBackKey();
            });
        };
        rest_api.success_handler = (success) =>
        {
            var opponent = new OpponentInfo();
            opponent.id = duel_data.userId;
            opponent.attack = duel_data.attack;
            opponent.defence = duel_data.defence;
            // The response always carries five slots, and empty slots come back as 0. The filter
            // below drops them, so {12,0,34,0,0} becomes {12,34}.
            int[] weapon_list = { success.partyList.weaponId1, success.partyList.weaponId2, success.partyList.weaponId3, success.partyList.weaponId4, success.partyList.weaponId5 };
            //0がついてくるので取り出して代入。
            int[] weapon_list2 = weapon_list.Where(f => !f.Equals(0)).ToArray();
            opponent.weapon_id = weapon_list2;
            opponent.rival = duel_data.rivalFlg;
            main_ctrl.OnOpponentConfirmation(opponent);
        };
        // The request is keyed by the opponent's user id and the controller's DuelType, both sent
        // as strings.
        rest_api.Request(duel_data.userId.ToString(), main_ctrl.DuelType.ToString());
    }
    
    /// <summary>
    /// 戦闘pが足りてるか
    /// </summary>
    /// <returns>true 足りている false 足りていない</returns>
    private bool BattlePointCheck()
    {
        // Returns true when at least 1 BP remains; a current_bp of 0 gives -1, which yields false.
        return GameSystem.instance.user_parameter_.current_bp - 1 >= 0;
    }
}

/// <summary>
/// Carries attack, defence and weapon ids for one side. OpponentConfirmationPopup receives one for
/// the player and one for the opponent, and it skips zero ids, so arrays may keep empty slots.
/// </summary>
public class OpponentInfo
{
    public int id;
    public int rival;
    public int[] weapon_id;
    public int attack;
    public int defence;
}
