/*
 * Fills one quest-select list entry from master data or from a break record, and forwards its
 * button clicks to a caller-supplied ClickEvent. Each entry works in one of two modes: Title shows
 * the banner and new icon and uses the entry's own UIButton, while Body shows the start button, AP
 * cost, progress and boss counter. SetStageData or SetBreakData computes the display values and
 * calls SettingTitle, which subclasses override to lay out the heading. SetMode must run before
 * SetClickEvent, because the click target depends on mode_. Clicks that arrive while the inherited
 * is_moving flag is set are only logged.
 */
using UnityEngine;

namespace QuestCommon
{
    //***********************************************************************
    // クエストセレクトで使用するセレクトアイテムのクラス
    //***********************************************************************
    public class QuestItem : QuestSelectScrollItem
    {
        /// <summary>
        /// QuestList creates one item of each mode per list entry, so every stage has a Title item
        /// and a Body item.
        /// </summary>
        public enum Mode
        {
            Title,  // タイトルリストボタン.
            Body,   // クエストリストボタン.
        }
        
        /// <summary>
        /// クエストアイテムボタンのタイプ.
        /// </summary>
        public enum QuestItemButtonType
        {
            /// <summary>
            /// なし.
            /// </summary>
            kNone,
            /// <summary>
            /// クエストボタン.
            /// </summary>
            kTitle,
            /// <summary>
            /// 開始ボタン.
            /// </summary>
            kStart,
            /// <summary>
            /// クエストランキング.
            /// </summary>
            kRanking,
        }

        public delegate void ClickEvent( QuestItemButtonType type );
        
        public QuestSelect.QuestSelectBoss          _RemBossToPool;
        [SerializeField]
        private QuestSelect.QuestSelectProgress     _SelectProgress;
        public UIButton                             _StartButton;
        
        [SerializeField]
        private UISprite            _ReStartSprite;
        
        [SerializeField]
        private UILabel             _RoundText;
        
        [SerializeField]
        private UILabel             _ApText;

        [SerializeField]
        private GameObject          _TitleRoot;

        [SerializeField]
        private GameObject          _BodyRoot;
        [SerializeField]
        private UITexture           _BannerTexture;

        [SerializeField]
        private UISprite            _NewIcon;

        [SerializeField]
        public QuestSelectTimerLabel _RaidTimer;
        /// <summary>
        /// Created only by SetBreakData, for type-4 records that have a positive raid escape time.
        /// </summary>
        private RealTimeTimer real_time_timer_;

        protected Mode  mode_;

        /// <summary>
        /// Exactly one of the two roots is active afterwards. SetClickEvent reads mode_ later, so
        /// the mode must be set first.
        /// </summary>
        public void SetMode(Mode mode)
        {
            mode_ = mode;
            _TitleRoot.SetActive( mode == Mode.Title );
            _BodyRoot.SetActive( mode == Mode.Body );
        }

        /// <summary>
        /// Heading hook that subclasses override. is_overdrive is true only when SetBreakData finds
        /// a nonzero chance.play. This base version does nothing.
        /// </summary>
        protected virtual void SettingTitle( MasterQuestStageData stage_data, bool is_overdrive, Color color )    {    }

        /// <summary>
        /// Display for a stage with no break record. Progress starts at 0 of the set's turn count,
        /// the sprite always reads start, and a type-5 stage shows a round count of 0.
        /// </summary>
        public void SetStageData(MasterQuestStageData stage_data, Color effectColor )
        {
            MasterQuestSetData master_quest_set_data = GameSystem.instance.master_data_service.masterQuestSets.FindSetData( stage_data.questSetId );

            SettingTitle( stage_data, false, effectColor );
            _ApText.text    = master_quest_set_data.apCost.ToString();

            _RemBossToPool.Set( stage_data.setCnt );
            _SelectProgress.Move(0, master_quest_set_data.turnCnt);
            _ReStartSprite.spriteName = "quest_button_start";
            
            bool is_round = (stage_data.type == 5 );
            _RoundText.gameObject.SetActive(is_round);
            if( is_round)
            {
                _RoundText.text = string.Format ("周回数\n{0}周", 0);
            }

        }

        public void SetBreakData( WebClient.API.questListRespons.breakQuestData break_data, Color effectColor )
        {
            // A nonzero chance.play makes the stage lookup, the title, the cost and the progress
            // below use the chance stage and turn instead of the record's own stageId and turn.
            bool is_early_round = break_data.chance.play != 0;
            MasterQuestStageData staga_data = GameSystem.instance.master_data_service.masterQuestStages.FindStage( is_early_round == false ? break_data.stageId : break_data.chance.stageId );
            MasterQuestSetData set_data = GameSystem.instance.master_data_service.masterQuestSets.FindSetData( staga_data.questSetId );

            // タイトル情報を設定
            SettingTitle( staga_data, is_early_round, effectColor );
            
            // 周回初回の減算へ対応.
            int ap_cost = set_data.apCost;
            if( is_early_round == true )
            {
                MasterQuestStateData quest_state_data = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(break_data.eventData.eventId, break_data.type);
                int rate = 0;
                // Only runk 1 and 2 map to a rate. Any other value leaves rate at 0, which makes
                // the displayed cost 0.
                if (break_data.chance.runk == 1 )
                {
                    rate = quest_state_data.rate;
                }
                else if ( break_data.chance.runk == 2 )
                {
                    rate = quest_state_data.higeRate;
                }
                // Rate is a percentage and the result rounds up: apCost 15 at rate 50 gives
                // CeilToInt(7.5) = 8.
                ap_cost = Mathf.CeilToInt(ap_cost * ( rate / 100f ) );
            }

            _ApText.text = ap_cost.ToString();

            _RemBossToPool.Set( staga_data.setCnt );
            if ( is_early_round == false )
            {
                // The boss counter is reset to setCnt above and then given qstSet minus one, so
                // qstSet 1 passes 0.
                _RemBossToPool.Crush( break_data.qstSet - 1 );
                _SelectProgress.Move(break_data.turn, set_data.turnCnt);
            }
            else
            {
                _SelectProgress.Move(break_data.chance.turn, set_data.turnCnt);
            }

            // The restart sprite shows when IsBreak() holds for a normal record, or when an early
            // round has a positive chance turn.
            bool start_check = (is_early_round == false ? break_data.IsBreak() : break_data.chance.turn > 0);
            _ReStartSprite.spriteName = start_check == false ? "quest_button_start" : "quest_button_restart";
            
            bool is_round = (break_data.type == 5 );
            _RoundText.gameObject.SetActive(is_round);
            if ( is_round )
            {
                _RoundText.text = string.Format ("周回数\n{0}周", break_data.round );
            }

            // Only type-4 records touch the raid timer. For other types _RaidTimer keeps whatever
            // active state it already had.
            if ( break_data.type == 4 )
            {
                var is_raid_time = break_data.eventData.raidEscapeTime > 0;
                _RaidTimer.gameObject.SetActive(is_raid_time);

                if ( is_raid_time == true ) 
                {
                    // Each call that reaches this line adds another RealTimeTimer component to
                    // this GameObject and hands it to _RaidTimer along with the escape time.
                    real_time_timer_ = gameObject.AddComponent<RealTimeTimer>();
                    real_time_timer_.enabled = true;
                    _RaidTimer.SetTimer( real_time_timer_, break_data.eventData.raidEscapeTime );
                }
            }
        }

        public void SetBanner( Texture tex, Vector2 size )
        {
            _BannerTexture.mainTexture = null;
            _BannerTexture.mainTexture = tex;
            // Size is truncated to whole pixels. QuestList passes 800 by 206.
            _BannerTexture.SetDimensions((int)size.x, (int)size.y);
        }

        public void EnableNewIcon( bool in_enable )
        {
            _NewIcon.gameObject.SetActive(in_enable);
        }

        /// <summary>
        /// In Title mode the handler goes on this object's own UIButton with type kTitle. In Body
        /// mode that button is disabled, and the handler goes on _StartButton with type kStart
        /// instead.
        /// </summary>
        public virtual void SetClickEvent( ClickEvent click_event )
        {
            UIButton    button = GetComponent<UIButton>();
            button.enabled = ( mode_ != Mode.Body );
            QuestItemButtonType button_type = QuestItemButtonType.kTitle;

            // モードがBodyの時はスタートボタンを対象にする.
            if ( mode_ == Mode.Body )
            {
                button = _StartButton;
                button_type = QuestItemButtonType.kStart;
            }

            // EventDelegate.Set replaces any earlier onClick handler, so calling this again
            // rebinds the button rather than stacking handlers.
            EventDelegate.Set(button.onClick, () =>
            {
                if ( is_moving == false )
                {
                    click_event( button_type );
                }
                else
                {
                    Debug.Log( "QuestItem: Moving" );
                }
            });
        }

    }
}
