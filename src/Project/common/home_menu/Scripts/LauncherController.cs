/*
 * Drives the home launcher's five scene buttons. The badge setters mark the party and menu
 * buttons. setTutorialMode disables all five, and each activate method re-enables one button and
 * moves the finger prefab onto it. The push methods, wired to the buttons, proceed only when
 * state_ctrl_ allows a change. They then either open the menu window state or go through
 * _nextScene, which locks input, plays the select sound, requests the next scene and moves the
 * launcher to its exit state.
 */
using HomeMenu.Lua;
using UnityEngine;

namespace HomeMenu
{
  public class LauncherController : Common.MenuUIBase
  {

    [SerializeField] OtherWindowMenu menu_window_;
    [SerializeField] HomeMenuStateControl state_ctrl_;

    [SerializeField] TweenAlpha quest_alpha_;

    [SerializeField] SceneMenuButton quest_;
    [SerializeField] SceneMenuButton duel_;
    [SerializeField] SceneMenuButton party_;
    [SerializeField] SceneMenuButton gasha_;
    [SerializeField] SceneMenuButton menu_;

    [SerializeField] GameObject tutorial_pointer_;

    public OtherWindowMenu menu_window
    {
      get { return this.menu_window_; }
    }

    /// <summary>
    /// 新しいパーティー更新数を設定する
    /// </summary>
    public void setNewPartnerCount( int in_count )
    {
      // A count of zero or less leaves the badge as it was; it does not clear it.
      if( in_count > 0 )
      {
        this.party_.setBadgeCount( in_count );
      }
    }

    /// <summary>
    /// アラートメニューを設定する
    /// </summary>
    public void setAlartMenu( bool in_alert )
    {
      // Passing false leaves any existing exclamation badge in place.
      if ( in_alert )
      {
        this.menu_.setExclamationBadge();
      }
    }

    /// <summary>
    /// チュートリアルモードにセットの有効化無効化
    /// </summary>
    public void setTutorialMode()
    {
      // All five buttons lose their badge, collider and colour together. activatePartyTutorial or
      // activateQuestTutorial is then needed to bring one of them back.
      this.setTutorialMode( this.quest_, false );
      this.setTutorialMode( this.duel_, false );
      this.setTutorialMode( this.party_ , false );
      this.setTutorialMode( this.gasha_ , false );
      this.setTutorialMode( this.menu_  , false);
    }

    /// <summary>
    /// チュートリアルのセット
    /// 小ボタンの有効状態を変更
    /// </summary>
    void setTutorialMode( SceneMenuButton button ,bool in_enable)
    {
      button.setBadgeEnable(in_enable);
      button.setColliderEnable(in_enable);
      button.setColorEnable(in_enable);
    }

    /// <summary>
    /// パーティーの指アニメ
    /// </summary>
    public void activatePartyTutorial()
    {
      //パーティーボタンを無効などから有効にするため引数にtrue
      this.setTutorialMode( this.party_, true);
      //パーティーボタンの上にあるバッジカウントを削除
      this.party_.setBadgeEnable(false);
      //パーティーボタンの指をだす
      this.setVisibleFingerPointer( FingerPointer.kFingerPointerParty );
    }

    /// <summary>
    /// クエストの指アニメ
    /// </summary>
    public void activateQuestTutorial()
    {
      //クエストボタンを無効などから有効にするため引数にtrue
      this.setTutorialMode( this.quest_ , true );
      //クエストボタンの紐づけされたバッジを削除
      this.quest_.setBadgeEnable(false);
      //ボタンの後ろの光
      this.quest_alpha_.PlayForward();
      //クエストボタンの指をだす
      this.setVisibleFingerPointer( FingerPointer.kFingerPointerQuest );
    }

    /// <summary>
    /// 指のプレハブの表示位置
    /// </summary>
    public enum FingerPointer
    {
      kFingerPointerHide,
      kFingerPointerQuest,
      kFingerPointerDuel,
      kFingerPointerParty,
      kFingerPointerGasha,
      kFingerPointerMenu,
    }

    /// <summary>
    /// 指のプレハブのセット位置
    /// </summary>
    public void setVisibleFingerPointer( FingerPointer in_pos )
    {
      // Hide only hides the pointer. Every other value moves it onto the matching button and then
      // shows it.
      switch ( in_pos )
      {
      case FingerPointer.kFingerPointerHide:
        //プレハブを表示しな
        this.tutorial_pointer_.SetActive( false );
        // The return skips the SetActive(true) that follows the switch.
        return;
      case FingerPointer.kFingerPointerQuest:
        //指プレハブの位置
        this.tutorial_pointer_.transform.position = this.quest_.transform.position;
        break;
      case FingerPointer.kFingerPointerDuel:
        //指プレハブの位置
        this.tutorial_pointer_.transform.position = this.duel_.transform.position;
        break;
      case FingerPointer.kFingerPointerParty:
        //指プレハブの位置
        this.tutorial_pointer_.transform.position = this.party_.transform.position;
        break;
      case FingerPointer.kFingerPointerGasha:
        //指プレハブの位置
        this.tutorial_pointer_.transform.position = this.gasha_.transform.position;
        break;
      case FingerPointer.kFingerPointerMenu:
        //指プレハブの位置
        this.tutorial_pointer_.transform.position = this.menu_.transform.position;
        break;
      }

      //指のプレハブを表示する
      this.tutorial_pointer_.SetActive( true );
    }

    /// <summary>
    /// クエスト画面の遷移
    /// </summary>
    public void pushQuest()
    {
      //現在アニメーション中かどうか
      if ( !state_ctrl_.is_going_to_change_visible_menu )
      {
        // Every push method returns early while is_going_to_change_visible_menu is false, so taps
        // are ignored until the state control sets it.
        return;
      }
      this._nextScene( SceneName.QuestSelect );
    }

    /// <summary>
    /// デュエル画面の遷移
    /// </summary>
    public void pushDual()
    {
      //現在アニメーション中かどうか
      if ( !state_ctrl_.is_going_to_change_visible_menu )
      {
        return;
      }
      WebClient.API.titleHomeRespons.EventData eventData = null;
      // Only the first event with eventType 6 is used. When none is found, DuelTop opens with a
      // null parameter.
      foreach ( WebClient.API.titleHomeRespons.EventData data in state_ctrl_.getEventData() )
      {
        if ( data.eventType == 6 )
        {
          eventData = data;
          break;
        }
      }

      object parameter = null;
      if ( eventData != null )
      {
        parameter = new DuelFestaSettingParameter( eventData.eventId, eventData.eventType );
      }

      this._nextScene( SceneName.DuelTop, parameter );
    }

    /// <summary>
    /// パーティ画面の遷移
    /// </summary>
    public void pushParty()
    {
      //現在アニメーション中かどうか
      if ( !state_ctrl_.is_going_to_change_visible_menu )
      {
        return;
      }

      //画面遷移
      this._nextScene( SceneName.TrainingSelect );
    }

    /// <summary>
    /// ガチャ画面の遷移
    /// </summary>
    public void pushGasha()
    {
      //現在アニメーション中かどうか
      if ( !state_ctrl_.is_going_to_change_visible_menu )
      {
        return;
      }
      this._nextScene( SceneName.Gacha2 );
    }

    /// <summary>
    /// メニュキートップ画面の遷移
    /// </summary>
    public void pushMenu()
    {
      //現在アニメーション中かどうか
      if ( !state_ctrl_.is_going_to_change_visible_menu )
      {
        return;
      }
      // The menu opens as a window state within this scene, so it bypasses _nextScene's popup
      // check and input lock.
      GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
      //オプション画面を開く
      this.state_ctrl_.SetState<HomeMenuStateControl.HomeMenuWindowState>();
    }

    void _nextScene( SceneName in_scene_name, object in_param = null )
    {
      // While a common popup is open the request is dropped completely: no sound plays, input is
      // not changed and the state does not change.
      if( GameSystem.instance.common_popup_window.IsOpen )
      {
        return;
      }
      //UI入力操作を停止
      GameSystem.instance.input_service.isInputEnable = false;

      GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
      //画面遷移
      GameSystem.instance.scene_manager.NextScene( in_scene_name, null, in_param );

      //ランチャーの終わり
      this.state_ctrl_.SetState<HomeMenuStateControl.HomeMenuExitState>();

    }
  }
}
