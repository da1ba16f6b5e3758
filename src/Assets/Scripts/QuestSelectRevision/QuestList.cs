/*
 * Runs one quest-selection session over a scrollable list and reports the outcome through a
 * callback. Open starts the open coroutine, which loads banner textures, opens the scroll view and
 * builds a title item and a body item for each CurrentTypeData. It then expands the body of the
 * focused stage and waits until a handler sets is_end_. _pushItem toggles which body is expanded
 * and scrolls to it; _pushStart, the warning popup's OK and _pushBack store current_data_,
 * break_data_ and push_button_type_ and end the session. After the view closes, the callback
 * receives those three values and every item is removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using QuestCommon;
using WebClient.API;

namespace QuestCommon
{
//***********************************************************************
// クエストセレクトで使用するリストのクラス
//***********************************************************************
public class QuestList : MonoBehaviour
{
    /// <summary>
    /// Receives the chosen entry, the break record to continue with and the pressed button type.
    /// After a back press the first two are null.
    /// </summary>
    public delegate void SelectQuest( questListRespons.CurrentTypeData in_current_data, questListRespons.breakQuestData in_break_data, QuestItem.QuestItemButtonType button_type);
    
    /// <summary>
    /// Set when UpdateList finds an expanded body or a just-collapsed title. open uses it to choose
    /// between scrolling to that item and scrolling to the top. Only open resets it.
    /// </summary>
    private bool                                        is_current_item_;
    /// <summary>
    /// Ends the wait in open and makes every push handler return early, so only the first finishing
    /// action counts.
    /// </summary>
    private bool                                        is_end_;
    private SelectQuest                                 select_quest_;
    private questListRespons.breakQuestData             break_data_;
    private List<questListRespons.CurrentTypeData>      current_list_;
    private questListRespons.CurrentTypeData            current_data_;
    /// <summary>
    /// Stage whose body item is expanded; 0 means none is expanded.
    /// </summary>
    private int                                         current_stage_id_;
    private QuestItem.QuestItemButtonType               push_button_type_;
    /// <summary>
    /// Banners requested in LoadCoroutine are read back in CreateQuestItem and released in
    /// OnDestroy.
    /// </summary>
    private QuestSelectTextureLoader                    texture_loader_ = new QuestSelectTextureLoader();

    [SerializeField]
    private QuestSelectScrollView                       scroll_view_;
    [SerializeField]
    private UIButton                                    back_button_;

    /// <summary>
    /// Message shown by OpenWarningPopup when the player starts a stage other than the broken one.
    /// </summary>
    [TextArea]
    [SerializeField]
    private string                                      break_delete_text_;

    /// <summary>
    /// Readable and writable from outside, but open resets it to 0 and CreateList may overwrite it.
    /// </summary>
    public int current_stage_id
    {
        get { return current_stage_id_; }
        set { current_stage_id_ = value;}
    }

    /// <summary>
    /// Returns immediately. The session runs as a coroutine on this MonoBehaviour, so the
    /// GameObject has to stay active until the callback fires.
    /// </summary>
    public void Open (List<questListRespons.CurrentTypeData> in_current_list, questListRespons.breakQuestData in_break_data, SelectQuest in_select)
    { 
        StartCoroutine (open (in_current_list, in_break_data, in_select));
    }

    public IEnumerator open (List<questListRespons.CurrentTypeData> in_current_list, questListRespons.breakQuestData in_break_data, SelectQuest in_select)
    {
        is_end_             = false;
        break_data_         = in_break_data;
        select_quest_       = in_select;
        current_list_       = in_current_list;

        GameSystem.instance.android_backkey.Reset();

        is_current_item_    = false;
        // Must be 0 before CreateList, which may set it to the broken stage so that UpdateList
        // below expands that stage's body.
        current_stage_id_   = 0;
        scroll_view_.Reposition(true);

        // テクスチャのロード.
        yield return LoadCoroutine();

        // The back key and back button share _pushBack. They are registered only after loading, so
        // a back press during texture loading cannot end the session.
        GameSystem.instance.android_backkey.SetEvent( _pushBack );
        EventDelegate.Set( back_button_.onClick, _pushBack );

        // スクロールビューが開くのを待つ.
        bool is_open = false;
        // The flag turns the scroll view's completion callback into something the coroutine can
        // wait on.
        scroll_view_.Open( () => is_open = true );
        yield return new WaitWhile( () => is_open == false );

        CreateList();
        scroll_view_.Reposition(true);
        // Passing 0 as the previous stage means no title counts as just collapsed, so only an
        // expanded body can set the scroll target.
        int current_item = UpdateList(0, current_stage_id_);

        if ( is_current_item_ == true )
        {
            // The index from UpdateList counts visible items only.
            scroll_view_.SetPosition(current_item);    
        }
        else
        {
            // 現在のステージが無ければスクロール位置を最上部へ.
            scroll_view_.Reposition(false);
            scroll_view_.SetScroll(0f);
        }

        // リストの選択完了待ち.
        yield return new WaitWhile( () => is_end_ == false );

        // スクロールビューが閉じるのを待つ.
        bool is_close = false;
        scroll_view_.Close(() => is_close = true);
        yield return new WaitWhile(() => is_close == false);

        // 全てのアイテム情報をクリアして終了.
        scroll_view_.Stop();
        // Runs after the view is stopped and before the items are removed, with whatever the
        // finishing handler stored.
        select_quest_( current_data_, break_data_, push_button_type_ );
        this.RemoveAllItems();

        yield return null;
    }
    
    //***********************************************************************
    // 日替わりリストを作成
    //***********************************************************************
    private void CreateList()
    {
        // Not reset per entry. An entry whose type is not 2 reuses the color of the last type-2
        // entry before it, or black if there is none.
        Color effectColor = Color.black;

        // 打ち切りが無ければ作る.
        var clearing = break_data_ != null && break_data_.chance.play != 0;
        // When the break record has a nonzero chance.play, every type-2 entry gets the index-0
        // color. Otherwise the color follows the entry's position in the whole list.
        for ( int i = 0; i < current_list_.Count; i++ )
        {
            // 表示上の都合で本日は何曜日のクエストだった.
            if ( current_list_[i].type == 2 )
            {
                if ( clearing == false )
                {
                    effectColor = DailyDiffColor(i);
                }
                else
                {
                    effectColor = DailyDiffColor(0);                    
                }
            }

            CreateQuestItem( current_list_[i], effectColor);
        }
    }

    //***********************************************************************
    // 全アイテムを削除
    //***********************************************************************
    protected void RemoveAllItems()
    {
        scroll_view_.RemoveAllItems();
    }

    //***********************************************************************
    // デイリー指定したものに色を付ける.
    // index / 0.青(イージー), 1.黄(ノーマル), 2.赤(ハード)
    //***********************************************************************
    private Color DailyDiffColor(int index)
    {
        // Components are 0 to 255 values scaled to Unity's 0 to 1 range, so 54 becomes about
        // 0.212. Any index other than 0, 1 or 2 returns new Color() with all components zero.
        Color effect_color = new Color();
        if ( index == 0 ) {
            effect_color = new Color( 54 / 255.0f, 185 / 255.0f, 246 / 255.0f );
        }
        else if ( index == 1 )
        {
            effect_color = new Color( 246 / 255.0f, 162 / 255.0f, 54 / 255.0f );
        }
        else if ( index == 2 )
        {
            effect_color = new Color(246 / 255.0f, 54 / 255.0f, 54 / 255.0f);
        }

        return effect_color;
    }

    //***********************************************************************
    // メモ / アイテムの名前書き換え処理.
    //***********************************************************************
    private int UpdateList(int prev_stage_id, int next_stage_id)
    {
        // Relies on the grid children matching the two-per-entry order in which CreateQuestItem
        // adds them.
        List<Transform> grid_list = scroll_view_.GetChildList(true);
        int current_item    = 0;
        int visible_cnt     = 0;

        for ( int i = 0; i < current_list_.Count; i++ )
        {
            int index = current_list_[i].stageId;

            // マスターデータから検索して.
            MasterQuestStageData stage_data = GameSystem.instance.master_data_service.masterQuestStages[index];
            // Entries without master stage data are skipped, and their items are left unchanged.
            if ( stage_data != null )
            {
                UpdateItem( i, grid_list, stage_data, prev_stage_id, next_stage_id, ref current_item, ref visible_cnt );
            }
        }

        // Worked case with entries A, B, C and next_stage_id = B. A's title takes visible index 0
        // and A's body is hidden. B's title takes 1, and B's body is shown and takes 2, so 2 is
        // returned. When collapsing B (prev B, next 0), B's title index 1 is returned. With no
        // match the result stays 0.
        return current_item;
    }
    
    //***********************************************************************
    // アイテムの表示、非表示を切り替え
    //***********************************************************************
    private void UpdateItem(int item_index, List<Transform> grid_list, MasterQuestStageData stage_data, int prev_stage_id, int next_stage_id, ref int current_item, ref int visible_cnt )
    {
        // Visits the entry's two grid items in the order they sit in the grid, so visible_cnt
        // stays in display order whichever direction the list uses.
        bool is_descend = IsDescend();

        UpdateItem( item_index, grid_list, stage_data, prev_stage_id, next_stage_id, ref current_item, ref visible_cnt, is_descend );
        UpdateItem( item_index, grid_list, stage_data, prev_stage_id, next_stage_id, ref current_item, ref visible_cnt, !is_descend );
    }


    //***********************************************************************
    // メモ / アイテムの表示、非表示を切り替え
    //***********************************************************************
    private void UpdateItem(int item_index, List<Transform> grid_list, MasterQuestStageData stage_data, int prev_stage_id, int next_stage_id, ref int current_item, ref int visible_cnt, bool is_body )
    {
        int         grid_index  = GetItemIndex(item_index, is_body);
        
        // 詳細以外の場合.
        bool is_visible = is_body == false || stage_data.questStageId == next_stage_id;
        // Titles are always shown, and a body is shown only for the stage being expanded. The flag
        // goes both to the item through SetVisible and to the GameObject's active state.
        QuestItem quest_item = grid_list[grid_index].GetComponent<QuestItem>();
        quest_item.SetVisible( is_visible );
        grid_list[grid_index].gameObject.SetActive( is_visible );

        if ( is_body == true )
        {
            if ( is_visible == true )
            {
                current_item = visible_cnt;
                is_current_item_ = true;
                ++visible_cnt;
            }
        }
        else
        {
            // A title becomes the scroll target only when its stage was just collapsed: it was the
            // previous stage and nothing is expanded now.
            if ( stage_data.questStageId == prev_stage_id && next_stage_id == 0 )
            {
                current_item = visible_cnt;
                is_current_item_ = true;
            }
            ++visible_cnt;
        }
    }

    //***********************************************************************
    // クエストリストの為のテクスチャのロード
    //***********************************************************************
    private IEnumerator LoadCoroutine()
    {
        //現在のイベントIDからマスターデータを検索して.
        var enum_questTypeData = current_list_.GetEnumerator();
        // Requests a banner for each entry whose stage and quest set both exist, then waits while
        // the loader reports loading. open calls this before CreateList, which reads the banners
        // back with GetTexture.
        while ( enum_questTypeData.MoveNext() )
        {
            questListRespons.CurrentTypeData    current_type_data   = enum_questTypeData.Current;
            MasterQuestStageData                stage_data          = GameSystem.instance.master_data_service.masterQuestStages[current_type_data.stageId];
            if ( stage_data != null )
            {
                MasterQuestSetData  set_data    = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(stage_data.questSetId);
                if ( set_data != null )
                {
                    texture_loader_.LoadTexture(set_data.banner);
                }
            }
        }

        // テクスチャのロードが終わるまで待つ
        yield return new WaitWhile(() => texture_loader_.loading);
    }

    //***********************************************************************
    // 下方向固定クエスト形態かどうか
    //***********************************************************************
    protected bool IsDescend()
    {
        // クエストアイテムのセルの高さがマイナス値だったら下方向固定で起動
        return scroll_view_.GetCellHeight() < 0.0f;
    }

    //***********************************************************************
    // クエストリストにあるクエストアイテムのインデックス値を取得
    //***********************************************************************
    protected int GetItemIndex( int item_cnt, bool is_body )
    {
        // Each entry owns two adjacent grid slots. Ascending puts the title at item_cnt*2 and the
        // body at item_cnt*2+1; descending swaps them, so entry 3 descending has its body at 6 and
        // its title at 7.
        bool is_descend = IsDescend();

        // クエストアイテムは２重になっているので、フラグによりインデックス値を参照しておく.
        int index = item_cnt * 2;
        if ( is_descend == true )
        {
            index += (is_body == false ? 1 : 0);
        }
        else
        {
            index += (is_body == false ? 0 : 1);
        }

        return index;
    }

    //***********************************************************************
    // クエストアイテムが選択されたら、その情報を生成しに行き、開始ボタンを押されていればフローが進む.
    //***********************************************************************
    protected void SwitchStageId(int stage_id)
    {
        // ID情報が違っていれば新規で置き換える
        // ID情報が同じだったら元に戻す.
        if ( current_stage_id_ != stage_id )
        {
            // Pressing a different stage replaces the current one. Pressing the expanded stage
            // again collapses it by storing 0.
            current_stage_id_ = stage_id;
        }
        else
        {
            current_stage_id_ = 0;
        }
    }

    #region SelectScroll

    //***********************************************************************
    // メモ / データを元に、クエストアイテム情報を生成
    //***********************************************************************
    protected void CreateQuestItem( questListRespons.CurrentTypeData current_data, Color effectColor )
    {
        // This check runs for every entry, so a live break record's stage becomes the focused
        // stage whichever entry is being created. descend decides which item of the pair is
        // created first: the body when true, the title when false.
        bool descend = IsDescend();
        // 周回中ならフォーカスは周回情報に
        if ( break_data_ != null && break_data_.stageId > 0 && break_data_.IsBreak() )
        {
            current_stage_id_ = break_data_.stageId;
        }

        CreateQuestItem( current_data, descend, effectColor );
        CreateQuestItem( current_data, !descend, effectColor );
    }

    //***********************************************************************
    // メモ / データを元に、クエストアイテム情報を生成
    //***********************************************************************
    protected Transform CreateQuestItem( questListRespons.CurrentTypeData current_data, bool is_body, Color effectColor )
    {
        // A missing stage is logged and returns null without adding anything to the scroll view.
        MasterQuestStageData    stage_data  = GameSystem.instance.master_data_service.masterQuestStages[current_data.stageId];
        if( stage_data == null )
        {
            Debug.LogError(string.Format("stageId={0} not data", current_data.stageId));
            return null;
        }
        
        // The instance is chosen by the entry's type, and its QuestItem component receives every
        // setting below.
        Transform questObj = scroll_view_.CreateItemInstance(current_data.type);
        QuestItem quest_item = questObj.GetComponent<QuestItem>();
        // Break display applies only to the item whose stage matches the break record and whose
        // IsBreak() holds. The record's chance fields then decide what SetBreakData shows.
        bool	    is_break	= break_data_ != null && break_data_.stageId == stage_data.questStageId && break_data_.IsBreak();

        // 打ち切りなら　打ち切り選択温泉情報を.
        if ( is_break == true )
        {
            quest_item.SetBreakData( break_data_, effectColor );
        }
        // そうでなければ通常の情報を設定.
        else
        {
            quest_item.SetStageData( stage_data, effectColor );
        }

        // NewFlag
        quest_item.SetMode( is_body ? QuestItem.Mode.Body : QuestItem.Mode.Title );
        // SetMode runs before SetClickEvent because the handler target depends on the mode. The
        // new icon appears only on the title, and only when newFlg is 1.
        quest_item.EnableNewIcon(current_data.newFlg == 1 && !is_body);

        // 情報のセット.
        if ( is_body == false )
        {
            MasterQuestSetData set_data = GameSystem.instance.master_data_service.masterQuestSets.FindSetData( stage_data.questSetId );
            quest_item.SetBanner( texture_loader_.GetTexture(set_data.banner), new Vector2( 800, 206 ));
            // The title handler ignores the button type and always expands or collapses the entry.
            // The body handler passes the type on to _pushStart.
            quest_item.SetClickEvent( (QuestItem.QuestItemButtonType button_type) => { _pushItem(current_data); } );
        }
        else
        {
            quest_item.SetClickEvent((QuestItem.QuestItemButtonType button_type) => { _pushStart(current_data, button_type); });
        }

        // アイテムを追加.
        scroll_view_.AddItem( questObj );

        return questObj;
    }

    protected void PlayCommonSE(string cue_name)
    {
        // Plays the given cue from the common_se sheet through the game's sound manager.
        GameSystem.instance.cri_manager.PlaySE("common_se", cue_name, null, false, 0);
    }

    protected void OpenWarningPopup( questListRespons.CurrentTypeData current_data)
    {
        // Back input is turned off while the popup is up. OK starts the chosen stage with a fresh
        // break record, discarding the existing one. Cancel only restores back input so another
        // item can be picked.
        var button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
        button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
            CommonPopUpWindow.ButtonType.OK,
            new EventDelegate.Callback( () =>
            {
                // OK does not re-enable back input, because the session ends right away.
                break_data_ = _createBreakData(current_data.stageId);
                current_data_ = current_data;
                is_end_ = true;
            } )
            ));

        button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
            CommonPopUpWindow.ButtonType.Cancel,
            new EventDelegate.Callback(
                () =>
                {
                    back_button_.enabled = true;
                    GameSystem.instance.android_backkey.SetEvent( _pushBack );
                } )
            ));

        back_button_.enabled = false;
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.common_popup_window.Open(break_delete_text_, button_list, true);
    }


    #endregion

    //***********************************************************************
    // テクスチャを解放
    //***********************************************************************
    void OnDestroy()
    {
        // Releases the banner textures loaded for the list.
        texture_loader_.Dispose();
    }

    /// <summary>
    /// push_button_type_ is stored before any branch, so it is set even when the warning popup
    /// opens and is later cancelled.
    /// </summary>
    public void _pushStart( questListRespons.CurrentTypeData current_data, QuestItem.QuestItemButtonType type )
    {
        if ( is_end_ == true )
        {
            return;
        }

        PlayCommonSE("select");

        push_button_type_ = type;

        // 打ち切りが有効な場合~.
        if ( break_data_ != null && type == QuestItem.QuestItemButtonType.kStart )
        {
            // 打ち切りしたものと同じステージを押したならば.
            if ( current_data.stageId == break_data_.stageId )
            {
                // Continuing the broken stage keeps the existing break record, so its progress is
                // passed on to the callback.
                current_data_ = current_data;
                is_end_ = true;
            }
            // 違うならば警告を出すの巻.
            else
            {
                OpenWarningPopup( current_data );
            }
        }
        else
        {
            // Reached when there is no break record, or for any type other than kStart, such as
            // kRanking. A fresh record for the stage replaces any existing one.
            break_data_ = _createBreakData(current_data.stageId);
            current_data_ = current_data;
            is_end_ = true;
        }
    }
   
    //***********************************************************************
    // メモ / アイテムが押された場合.
    //***********************************************************************
    public void _pushItem( questListRespons.CurrentTypeData current_data )
    {
        if ( is_end_ == true )
        {
            return;
        }

        //移動中なら、ストップしてここから.
        if ( scroll_view_.IsMoving() == true )
        {
            // A click during scrolling only stops the scroll, so a second click is needed to
            // toggle the entry.
            scroll_view_.Stop();
            return;
        }
        
        // SE.
        PlayCommonSE("select");

        // 移動時に使用に変数.
        int prev_stage_id = current_stage_id_;

        // 次に出すIDを渡して.
        SwitchStageId( current_data.stageId );

        // それに合わせてアイテムの状況を変更し、新たに展開されるアイテムのインデックス値を取得.
        int  item_index = UpdateList( prev_stage_id, current_stage_id_ );

        // 移動処理を開始.
        scroll_view_.StartMove( item_index );
    }

    //***********************************************************************
    // 戻るボタンを押された場合.
    //***********************************************************************
    public void _pushBack()
    {
        if ( is_end_ == true )
        {
            return;
        }

        // SE.
        PlayCommonSE("select");

        // クエストサリスの更新を行わないので、新規のブレイクリストは作らない.
        break_data_ = null;
        // The callback receives null data and a null break record, while push_button_type_ keeps
        // its last value.
        current_data_ = null;
        is_end_ = true;
    }

    //***********************************************************************
    // メモ / ステージIDからブレイクデータを生成.
    //***********************************************************************
    private questListRespons.breakQuestData _createBreakData(int in_stage_id)
    {
        // Builds a record pointing at the start of the stage: first set, turn 0 and all chance
        // fields 0, so SetBreakData treats it as a normal round. Apart from these, only type,
        // stageId and eventId are filled.
        MasterQuestStageData    stage_data  = GameSystem.instance.master_data_service.masterQuestStages[in_stage_id];

        // 行き先でブレイククエストデータ生成.
        var break_data = new questListRespons.breakQuestData();
        break_data.chance       = new questListRespons.chanceData();
        break_data.eventData    = new questListRespons.eventData();

        // 周回ステージの対象ステージを目指す形だ！バーン.
        break_data.type     = stage_data.type;
        break_data.stageId  = stage_data.questStageId;
        break_data.qstSet   = 1;
        break_data.turn     = 0;
        break_data.chance.play      = 0;
        break_data.chance.turn      = 0;
        break_data.chance.stageId   = 0;
        break_data.chance.qstSet    = 0;
        break_data.eventData.eventId= 0;

        return break_data;
    }

}

}
