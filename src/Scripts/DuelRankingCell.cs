/*
 * Fills one ranking row from a DuelUserData item: weapon icon, top-three decoration, frame style
 * by class rank, title, name, level, stats, class and rank text, points and win record. The icon
 * is created on the first ShowItem and reused afterwards. A click reports the row's user id to
 * main_ctrl, which whoever creates the cell must assign, and ShowItem must have run first so that
 * my_data is set.
 */
using UnityEngine;
using WebClient.Struct;

public class DuelRankingCell:BaseItem
{
    public DuelRankingListMainCtrl main_ctrl;
    [SerializeField]
    private Common.ItemIcon item_icon_prefab;
    private Common.ItemIcon item_icon;
    [SerializeField]
    private UISprite decoration;
    [SerializeField]
    private UISprite ranking_frame;
    [SerializeField]
    private GameObject other_ranking_icon;
    [SerializeField]
    private GameObject pageone_ranking_icon;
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
    private UILabel point_label;
    [SerializeField]
    private UILabel record_label;
    [SerializeField]
    private UILabel win_label;
    [SerializeField]
    private UILabel label;
    private readonly string other_frame_sprite_name = "duel_listbutton";
    private readonly string pageone_frame_sprite_name = "duel_listbutton_pageone";
    private readonly string decoration_first = "duel_first";
    private readonly string decoration_second = "duel_second";
    private readonly string decoration_third = "duel_third";
    DuelUserData my_data;
    public override int GetWidth()
    {
        return 850;
    }
    public override int GetHeight()
    {
        return 205;
    }
    public override void ShowItem(object in_item)
    {
        // Items of any other type leave the row unchanged.
        if (!(in_item is DuelUserData))
        {
            return;
        }
        my_data = in_item as DuelUserData;
        // The icon is created once and placed at a fixed offset and scale inside the row; later
        // calls only change its image.
        if (null == item_icon)
        {
            item_icon = Instantiate(item_icon_prefab);
            Transform transform = item_icon.transform;
            transform.SetParent(this.transform, false);
            transform.localPosition = new Vector3(-326, -18, 0);
            transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }
        MasterCharacterWeaponsData weapon_param = GameSystem.instance.master_data_service.masterCharacterWeapons[my_data.weaponId];
        // A zero weapon id or a missing master entry logs an error and shows a fixed fallback
        // weapon icon.
        if (my_data.weaponId != 0 && weapon_param != null)
        {
            item_icon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, my_data.weaponId);
            item_icon.setShadow(false);
        }
        else
        {
            Debug.LogError("武器情報が取得できませんでした。 WeaponId: " + my_data.weaponId);
            item_icon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, 1000);
            item_icon.setShadow(false);
        }
        // Ranks 1 to 3 show a medal decoration; any other rank hides it.
        if (my_data.duelRank == 1)
        {
            decoration.gameObject.SetActive(true);
            decoration.spriteName = decoration_first;
        }
        else if (my_data.duelRank == 2)
        {
            decoration.gameObject.SetActive(true);
            decoration.spriteName = decoration_second;
        }
        else if (my_data.duelRank == 3)
        {
            decoration.gameObject.SetActive(true);
            decoration.spriteName = decoration_third;
        }
        else
        {
            decoration.gameObject.SetActive(false);
        }
        // Class rank 2 or higher uses the normal frame, and lower ranks use the first-page frame.
        // The button's normal sprite matches, so its idle look agrees. The two icons below test >
        // 1 and < 2, so for an integer rank exactly one is active.
        ranking_frame.spriteName = my_data.duelClassRank >= 2 ? other_frame_sprite_name : pageone_frame_sprite_name;
        this.GetComponent<UIButton>().normalSprite = my_data.duelClassRank >= 2 ? other_frame_sprite_name : pageone_frame_sprite_name;
        other_ranking_icon.SetActive(my_data.duelClassRank > 1);
        pageone_ranking_icon.SetActive(my_data.duelClassRank < 2);
        // A missing title entry falls back to fixed placeholder text.
        MasterUserTitleData user_title_param = GameSystem.instance.master_data_service.masterUserTitle[my_data.userTitleId];
        if (user_title_param != null)
        {
            degree_name_label.text = user_title_param.userTitleBody;
        }
        else
        {
            degree_name_label.text = "二つ名";
        }
        player_name_label.text = my_data.userName;
        player_level_label.text = "プレイヤーLv " + my_data.userLv;
        defense_label.text = my_data.defence.ToString();
        attack_label.text = my_data.attack.ToString();
        class_icon.spriteName = DuelDataManager.Instance.ClassName(2);
        rank_label.text = DuelDataManager.Instance.NowClassRank(2, my_data.duelClassRank);
        point_label.text = DuelDataManager.Instance.RankingPoint(my_data.duelPoint);
        // The match count is wins plus losses, e.g. 12 wins and 5 losses give 17戦 and 12勝.
        record_label.text = string.Format("{0}戦", (my_data.winTotal + my_data.loseTotal));
        win_label.text = string.Format("{0}勝", my_data.winTotal);
        label.text = my_data.duelRank.ToString() + "位";
    }
    public void OnClickButton()
    {
        main_ctrl.OnCellClick(my_data.userId);
    }
}
