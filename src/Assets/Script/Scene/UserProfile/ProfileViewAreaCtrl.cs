/*
 * Fills a profile panel from a server profile response and handles its buttons: renaming, editing
 * the self-introduction, choosing a title, copying the id and sending a friend request.
 * MyViewSetting or OtherViewSetting must run first; they store the user and duel data, choose
 * which controls are visible, keep the back-key callback and finish with ViewSetting, which writes
 * the labels. Each edit action first disables the buttons through AllButtonEnabled(false), then
 * opens a keyboard, a list window or an API request. Its finishing paths (popup OK, error window
 * close or cancel) re-enable the buttons and invoke the stored callback. Update hides the title
 * list window once it reports that it has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;
using TrainingSelect_Common;

public class ProfileViewAreaCtrl : MonoBehaviour
{

    /// <summary>
    /// Taken from the on_backkey or on_friend argument of the setup methods and invoked, when not
    /// null, after each edit, request or error dialog finishes; it stays null until a setup method
    /// has run.
    /// </summary>
    private Action on_set_backkey;

    [SerializeField]
    private GameObject manadite_area;
    [SerializeField]
    private UILabel manadite_label;
    [SerializeField]
    private UILabel free_manadite_label;


    [SerializeField]
    private GameObject id_area;
    [SerializeField]
    private UILabel user_id_label;
    [SerializeField]
    private UILabel name_label;
    [SerializeField]
    private UILabel level_label;
    [SerializeField]
    private UILabel user_profile_label;

    [SerializeField]
    private UILabel record_label;
    [SerializeField]
    private UILabel win_label;
    [SerializeField]
    private UILabel hp_label;
    [SerializeField]
    private UILabel attack_label;

    [SerializeField]
    private UISprite duel_class_sprite;
    [SerializeField]
    private UILabel duel_rank_label;
    [SerializeField]
    private UILabel duel_class_rank_label;
    [SerializeField]
    private UILabel duel_winner_label;

    [SerializeField]
    private UILabel nick_name_label;

    [SerializeField]
    private CharacterIconCtrl my_icon;
    [SerializeField]
    private CharacterIconCtrl partner_icon;

    [SerializeField]
    private UIButton name_button;

    [SerializeField]
    private UIButton nick_name_button;
    [SerializeField]
    private UIButton profile_button;

    [SerializeField]
    private UIButton friend_send_button;

    [SerializeField]
    private UIButton back_button;

    [SerializeField]
    private UIButton id_copy_button;

    [SerializeField]
    private AppTouchScreenKeyboard namechange_keyboard;

    [SerializeField]
    private AppTouchScreenKeyboard profile_keyboard;

    [SerializeField]
    private SortWindow_Single nickname_window;

    /// <summary>
    /// Both setup methods set this to true, and AllButtonEnabled mirrors its argument into it, so
    /// it reads false while an edit, request or popup is in progress.
    /// </summary>
    public bool is_long_tap { get; private set; }

    private UserData user_data;
    private DuelData duel_data;

    /// <summary>
    /// Title ids the user owns, filled only by MyViewSetting; their order fixes the row order of
    /// the title list and maps a selected row back to an id.
    /// </summary>
    private List<int> user_titles = new List<int>();

    /// <summary>
    /// Holds the submitted name from the request until its success handler writes it to the label
    /// and icon; NameKeybordSetting resets it to empty when the keyboard opens.
    /// </summary>
    private string change_name = string.Empty;
    private string change_profile = string.Empty;

    #region ---------------- Setting

    /// <summary>
    /// Sets up the panel for the signed-in user: shows the manadite and id areas and the name,
    /// title and profile edit buttons, hides the friend request button, and copies the owned title
    /// ids before filling the labels.
    /// </summary>
    public void MyViewSetting(usersProfilesRespons my, Action on_backkey)
    {
        back_button.isEnabled = true;

        user_data = my.response.user;
        duel_data = my.response.duelData;
        // Only the ids are kept here; their display names are looked up in master data when the
        // title list is opened.
        foreach (usersProfilesRespons.UserHaveTitle user_title in my.response.title)
        {
            user_titles.Add(user_title.titleId);
        }

        manadite_area.SetActive(true);
        id_area.SetActive(true);

        manadite_label.text = user_data.rareManadite.ToString();
        free_manadite_label.text = user_data.rareManaditeFree.ToString();

        name_button.gameObject.SetActive(true);
        name_button.isEnabled = true;
        nick_name_button.gameObject.SetActive(true);
        nick_name_button.isEnabled = true;

        friend_send_button.gameObject.SetActive(false);
        profile_button.gameObject.SetActive(true);
        profile_button.isEnabled = true;

        is_long_tap = true;

        SetIcon(user_data, my.response.partner);
        // Armor and attack come from totals in the response, not from user_data, so ViewSetting
        // does not touch these two labels.
        hp_label.text = my.response.totalArmor.ToString();
        attack_label.text = my.response.totalAttack.ToString();

        on_set_backkey = on_backkey;

        ViewSetting();
    }

    /// <summary>
    /// Sets up the panel for another player: the currency, id and edit controls are hidden and
    /// user_titles is left as it is. The friend request button is enabled only when response.friend
    /// is 0 and friend_type is neither 0 nor 1. For example, friend 0 with friend_type 2 enables
    /// it, while friend 0 with friend_type 1 disables it.
    /// </summary>
    public void OtherViewSetting(othersProfilesRespons other, int friend_type ,Action on_friend)
    {
        is_long_tap = true;

        back_button.isEnabled = true;

        user_data = other.response.user;
        duel_data = other.response.duelData;

        manadite_area.SetActive(false);
        id_area.SetActive(false);

        name_button.gameObject.SetActive(false);
        nick_name_button.gameObject.SetActive(false);

        friend_send_button.gameObject.SetActive(true);
        friend_send_button.isEnabled = other.response.friend == 0 ? true : false; 

        // This check runs after the line above, so friend_type 0 or 1 disables the button whatever
        // response.friend holds.
        if (friend_type == 0 || friend_type == 1)
        {
            friend_send_button.isEnabled = false;
        }

        profile_button.isEnabled = false;
        profile_button.gameObject.SetActive(false);

        SetIcon(user_data, other.response.partner);
        hp_label.text = other.response.totalArmor.ToString();
        attack_label.text = other.response.totalAttack.ToString();

        on_set_backkey = on_friend;

        ViewSetting();
    }

    #endregion


    #region ----------------- Button

    /// <summary>
    /// Toggles every button, including those the setup methods hid. Enabling here ignores the
    /// friend state computed in OtherViewSetting, so FriendViewButtonSet or the friend success
    /// handler set that button again afterwards.
    /// </summary>
    public void AllButtonEnabled(bool isEnabled)
    {
        name_button.isEnabled = isEnabled;

        nick_name_button.isEnabled = isEnabled;

        friend_send_button.isEnabled = isEnabled;

        back_button.isEnabled = isEnabled;

        id_copy_button.isEnabled = isEnabled;

        profile_button.isEnabled = isEnabled;

        is_long_tap = isEnabled;
    }

    /// <summary>
    /// Sets only the back button from isEnabled; the friend button is recomputed from
    /// response.friend alone (0 gives enabled), with no friend_type condition.
    /// </summary>
    public void FriendViewButtonSet(othersProfilesRespons other ,bool isEnabled)
    {
        back_button.isEnabled = isEnabled;

        friend_send_button.isEnabled = other.response.friend == 0 ? true : false;
    }

    /// <summary>
    /// Copies the label text, which ViewSetting filled from publicId, through ClipBoard; unlike the
    /// edit actions it leaves the buttons enabled.
    /// </summary>
    public void OnIdCopyClick()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        string friendId = user_id_label.text;
        ClipBoard clip_board = new ClipBoard();
        clip_board.ExportString(friendId);
    }

    /// <summary>
    /// The buttons stay disabled until NameKeyboardResult, which the keyboard calls back with the
    /// entered text, restores them.
    /// </summary>
    public void OnNameChangeClick()
    {
        GameSystem.instance.android_backkey.Reset();

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        AllButtonEnabled(false);

        NameKeybordSetting();
    }

    /// <summary>
    /// With no owned titles, shows a message popup whose OK restores the buttons and runs the
    /// callback. Otherwise it builds display names in user_titles order, finds the row of the
    /// current title and opens the list window with that row preselected.
    /// </summary>
    public void OnNickNameChangeClick()
    {
        GameSystem.instance.android_backkey.Reset();

        AllButtonEnabled(false);

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        if (user_titles.Count == 0)
        {
            List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list =
                new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            result_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK,
                () =>
                {
                    if (on_set_backkey != null)
                    {
                        this.on_set_backkey();
                    }

                    AllButtonEnabled(true);
                    return;
                }));

            GameSystem.instance.common_popup_window.Open(
             "所持している二つ名がありません。", result_list);
        }
        else
        {
            List<string> name_list = new List<string>();

            int now_id = user_data.userTitleId;
            // Stays 0 when the current title id is not among the owned ids, so the first row is
            // preselected.
            int current_user_title_id_index = 0;

            foreach (int user_title in user_titles)
            {
                // The index is taken before Add, so name_list.Count is the row the current title
                // is about to get. For example, titles [5, 9, 12] with current 9 give index 1.
                if (user_title == now_id) current_user_title_id_index = name_list.Count;
                MasterUserTitleData x = GameSystem.instance.master_data_service.masterUserTitle[user_title];
                // A missing master entry still adds an empty row, so row indexes keep lining up
                // with user_titles.
                name_list.Add(x == null ? string.Empty : x.userTitleBody);
            }

            nickname_window.gameObject.SetActive( true);
            nickname_window.Initialize(string.Empty);
            // Runs once a row is confirmed; GetLineSortID returns the chosen row index, which is
            // used to index both user_titles and name_list.
            nickname_window.Show(name_list, current_user_title_id_index, () =>
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                nickname_window.ReleasePoolData();

                int select_id = nickname_window.GetLineSortID();
                
                // Choosing the same row sends nothing and only restores the panel. Choosing
                // another row updates user_data and the label before the request, and the request
                // then sends the new id read back from user_data.
                if (current_user_title_id_index != select_id)
                {
                    user_data.userTitleId = user_titles[select_id];
                    nick_name_label.text = name_list[select_id];

                    usersUpdateUserTitleAPI api = new usersUpdateUserTitleAPI();
                    api.failure_handler = Error;
                    api.success_handler = (usersUpdateUserTitleRespons success) =>
                    {
                        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list =
                            new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                        result_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                            CommonPopUpWindow.ButtonType.OK,
                            () =>
                            {
                                if (on_set_backkey != null)
                                {
                                    this.on_set_backkey();
                                }

                                AllButtonEnabled(true); 
                                return;
                            }));

                        GameSystem.instance.common_popup_window.Open(
                         "二つ名を変更しました。", result_list);
                    };
                    api.Request(user_data.userTitleId);
                }
                else
                {
                    if (on_set_backkey != null)
                    {
                        this.on_set_backkey();
                    }

                    AllButtonEnabled(true);
                }

                // The success handler does not read name_list, and the label was already set, so
                // the list can be cleared here.
                name_list.Clear();

                return; 
            });
        }
    }

    /// <summary>
    /// Sends the request with the internal userId, not the publicId shown in the id label. On the
    /// popup OK, the buttons are restored and the friend button is then kept disabled.
    /// </summary>
    public void OnFriendSendClick()
    {
        GameSystem.instance.android_backkey.Reset();

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        AllButtonEnabled(false);

        friendRequestAPI api = new friendRequestAPI();
        api.failure_handler = Error;
        api.success_handler = (friendApplicationRespons success) =>
        {
            string message = "フレンド申請を送りました。";

            List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list =
                new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            result_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK,
                () =>
                {
                    AllButtonEnabled(true);
                    // This must come after AllButtonEnabled(true), which would otherwise turn the
                    // friend button back on.
                    friend_send_button.isEnabled = false;

                    if (on_set_backkey != null)
                    {
                        this.on_set_backkey();
                    }
                    return;
                }));

            GameSystem.instance.common_popup_window.Open(
                message, result_list, true);
        };
        api.Request(user_data.userId.ToString());
    }

    public void OnProfileClick()
    {
        GameSystem.instance.android_backkey.Reset();

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        AllButtonEnabled(false);

        ProfileKeybordSetting();
    }

    #endregion


    #region -----------------　ErrorResponse

    /// <summary>
    /// Shared failure handler for the update and friend APIs. When the error window closes, the
    /// buttons are restored and the callback runs whatever flag the window passes.
    /// </summary>
    private void Error(ErrorClass error)
    {
        GameSystem.instance.error_window.Open(error, false, true, (bool flg) =>
          {
              AllButtonEnabled(true);

              if (on_set_backkey != null)
              {
                    on_set_backkey();
              }
              return;
          });
    }

    #endregion


    #region --------------- Private Method

    /// <summary>
    /// Writes the labels from user_data and duel_data. The title name comes from master data, with
    /// a fixed placeholder when the lookup returns null. The total battles are wins plus losses, so
    /// 12 wins and 8 losses show "20戦" and "12勝". The class sprite and rank strings come from
    /// DuelDataManager.
    /// </summary>
    private void ViewSetting()
    {
        user_id_label.text = user_data.publicId.ToString();
        name_label.text = user_data.userName;

        MasterUserTitleData title = GameSystem.instance.master_data_service.masterUserTitle[user_data.userTitleId];
        nick_name_label.text = title != null ? title.userTitleBody : "二つ名";
        level_label.text = user_data.userLevel.ToString();
        user_profile_label.text = user_data.userProfile;

        duel_class_sprite.spriteName = DuelDataManager.Instance.ClassName(duel_data.duelClass);
        duel_rank_label.text = DuelDataManager.Instance.NowClassRank( duel_data.duelClass, duel_data.duelClassRank);
        duel_class_rank_label.text = DuelDataManager.Instance.DuelRank( duel_data.duelClass ,duel_data.duelRank);
        duel_winner_label.text = string.Format("{0}戦", duel_data.winTotal + duel_data.loseTotal);
        win_label.text = string.Format("{0}勝", duel_data.winTotal);

    }

    /// <summary>
    /// Handles the text the keyboard returns. If checkSpace rejects it, the result is logged and
    /// the panel is restored. If it equals the current name, a cancel popup is shown. Otherwise the
    /// name is stored in change_name and sent, and on success both the label and my_icon are
    /// updated.
    /// </summary>
    private void NameKeyboardResult(string in_result)
    {
        if (namechange_keyboard.checkSpace(in_result) == true)
        {
            // The label holds the current name because ViewSetting and the success handler keep it
            // in step with the server.
            if (name_label.text == in_result)
            {
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list =
                new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                result_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                  CommonPopUpWindow.ButtonType.OK, () =>
                  {
                      AllButtonEnabled(true);
                      if (on_set_backkey != null) this.on_set_backkey();
                      return;
                  }));

                GameSystem.instance.common_popup_window.Open(
                 "名前が変更されていません。\nキャンセルをします。", result_list);
            }
            else
            {
                change_name = in_result;

                usersUpdateUserNameAPI api = new usersUpdateUserNameAPI();
                api.failure_handler = Error;
                api.success_handler = (usersUpdateUserNameRespons success) =>
                {
                    name_label.text = change_name;

                    my_icon.ChangeName(change_name);

                    List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list_ =
                        new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                    result_list_.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                      CommonPopUpWindow.ButtonType.OK,
                      () =>
                      {
                          AllButtonEnabled(true); 

                          if (on_set_backkey != null)
                          {
                              this.on_set_backkey();
                          }
                      }));

                    GameSystem.instance.common_popup_window.Open(
                    "名前を変更しました。", result_list_);
                };
                api.Request(change_name);
            }
        }
        else
        {
            Debug.Log("Name KeyboardResult Check False: " + in_result);

            AllButtonEnabled(true);

            if (on_set_backkey != null)
            {
                on_set_backkey();
            }
        }
    }

    /// <summary>
    /// Opens a name-pad keyboard prefilled with the current name, with message_max_ set to 8, and
    /// routes the result to NameKeyboardResult.
    /// </summary>
    private void NameKeybordSetting()
    {
        change_name = string.Empty;

        AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
        info.type = TouchScreenKeyboardType.NamePhonePad;
        info.delegate_result = NameKeyboardResult;
        info.message_max_ = 8;
        info.init_message_ = name_label.text;
        info.debug_message_ = name_label.text;
        namechange_keyboard.stertKeyboard(info);
    }

    /// <summary>
    /// Follows the same checkSpace, unchanged and update flow as NameKeyboardResult, but for the
    /// self-introduction; on success only user_profile_label changes.
    /// </summary>
    private void ProfileKeyboardResult(string in_result)
    {
        if (profile_keyboard.checkSpace(in_result) == true)
        {
            if (user_profile_label.text == in_result)
            {
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list =
                new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                result_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                  CommonPopUpWindow.ButtonType.OK, () =>
                  {
                      AllButtonEnabled(true);
                      if (on_set_backkey != null) this.on_set_backkey();
                      return;
                  }));

                GameSystem.instance.common_popup_window.Open(
                 "紹介文が変更されていません。\nキャンセルをします。", result_list);
            }
            else
            {
                change_profile = in_result;

                usersUpdateUserProfilesAPI api = new usersUpdateUserProfilesAPI();
                api.failure_handler = Error;
                api.success_handler = (usersUpdateUserProfilesRespons success) =>
                {
                    user_profile_label.text = change_profile;

                    List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> result_list_ =
                        new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                    result_list_.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                      CommonPopUpWindow.ButtonType.OK,
                      () =>
                      {
                          AllButtonEnabled(true);

                          if (on_set_backkey != null)
                          {
                              this.on_set_backkey();
                          }
                      }));

                    GameSystem.instance.common_popup_window.Open(
                    "紹介文を編集しました。", result_list_);
                };
                api.Request(change_profile);
            }
        }
        else
        {
            Debug.Log("Profile KeyboardResult Check False: " + in_result);

            AllButtonEnabled(true);

            if (on_set_backkey != null)
            {
                on_set_backkey();
            }
        }
    }

    /// <summary>
    /// Opens the default keyboard prefilled with the current text, with message_max_ set to 25, and
    /// routes the result to ProfileKeyboardResult.
    /// </summary>
    private void ProfileKeybordSetting()
    {
        change_profile = string.Empty;

        AppTouchScreenKeyboardInfo info = new AppTouchScreenKeyboardInfo();
        info.type = TouchScreenKeyboardType.Default;
        info.delegate_result = ProfileKeyboardResult;
        info.message_max_ = 25;
        info.init_message_ = user_profile_label.text;
        info.debug_message_ = user_profile_label.text;
        profile_keyboard.stertKeyboard(info);
    }

    /// <summary>
    /// my_icon gets the constant 25 in the argument where the partner icon gets a character id,
    /// plus the user's level, and its name is then set from userName. Both icons have touch
    /// disabled.
    /// </summary>
    private void SetIcon(UserData in_user_data, WebClient.Struct.PartnerProfile in_partner_prof)
    {
        my_icon.Show(25, in_user_data.userLevel,
             CharacterIconCtrl.CharaIconType.NONE, null);
        my_icon.ChangeName(in_user_data.userName);
        my_icon.SetTouchEnable(false);

        partner_icon.Show(in_partner_prof.characterInfo.characterId, in_partner_prof.characterInfo.level,
        CharacterIconCtrl.CharaIconType.NONE, null);
        partner_icon.SetTouchEnable(false);
    }

    #endregion

    #region ------------- Update

    /// <summary>
    /// Polls each frame and deactivates the list window once IsEnd reports true;
    /// OnNickNameChangeClick activates it again.
    /// </summary>
    private void Update()
    {
        if(nickname_window.IsEnd())
        {
            nickname_window.gameObject.SetActive(false);
        }
    }

    #endregion

}
