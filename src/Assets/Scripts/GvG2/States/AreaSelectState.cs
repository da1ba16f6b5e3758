/*
 * Runs the area map state. On entry it clears the chosen guild, hooks area clicks and three
 * buttons, and maps the Android back key to going home; OnExit undoes each of these. A click picks
 * a guild and moves to the enemy list when the guild list cache is still valid, or to the guild
 * list request when it is not. The ranking and team edit buttons leave the scene and pass the
 * scene parameter along, so it comes back when those scenes return.
 */
using GvG2.UI;

namespace GvG2.States
{
    /// <summary>
    /// エリア選択のステート
    /// </summary>
    public class AreaSelectState : StateBase_NotComponent<StateMachine>
    {
        private EventTriggerList event_trigger_list_;


        public override void OnEnter()
        {
            // Reset so no earlier choice is used until an area is clicked.
            this.state_machine_.scene_.scene_parameter.select_guild_id_ = 0;//エリアを一旦リセットする
            Root ui_root = this.state_machine_.scene_.ui_root;

            AreaSelectRoot area_select_root = ui_root.area_select_root;
            // Removed again in OnExit, so the handler is attached only while this state is active.
            area_select_root.on_item_click += this.OnItemClick;
            area_select_root.gameObject.SetActive(true);

            // The two callbacks it is given show and hide a trigger's game object.
            this.event_trigger_list_ = new EventTriggerList(
                (UIEventTrigger a) => { a.gameObject.SetActive(true); },
                (UIEventTrigger a) => { a.gameObject.SetActive(false); }
            );
            this.event_trigger_list_.Set(ui_root.home_button        , this.OnHomeButton);
            this.event_trigger_list_.Set(ui_root.area_select_root.ranking_button, this.OnRankingButton);
            this.event_trigger_list_.Set(ui_root.area_select_root.team_edit_button    , this.OnTeamEditButton);

            // Back key handlers are cleared first so only the home action stays bound.
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(this.OnHomeButton);
        }


        public override void OnExit()
        {
            Root ui_root = this.state_machine_.scene_.ui_root;

            AreaSelectRoot area_select_root = ui_root.area_select_root;
            area_select_root.gameObject.SetActive(false);
            // Unsubscribed so a click while another state runs does not fire OnItemClick.
            area_select_root.on_item_click -= this.OnItemClick;

            this.event_trigger_list_.Dispose();

            GameSystem.instance.android_backkey.Reset();
        }


        /// <summary>
        /// エリア選択時
        /// </summary>
        /// <param name="guild_id"></param>
        private void OnItemClick(int guild_id)
        {
            //　se
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GvG2Scene scene = this.state_machine_.scene_;
            // Stored before the state change; EnemyListAPIState keys its cache lookup and API call
            // by this id.
            scene.scene_parameter.select_guild_id_ = guild_id;
            if (!scene.IsNeedGetGuildRequest())
            {//ギルドリスト情報がキャッシュの有効期間内
                //　API通信をしない
                this.state_machine_.SetState<EnemyListAPIState>();
            }
            else
            {
                // エリアリスト取得APIへ
                this.state_machine_.SetState<GuildListAPIState>();
            }
        }


        /// <summary>
        /// ホームへ戻るボタン
        /// </summary>
        private void OnHomeButton()
        {
            //　se
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }


        /// <summary>
        /// ランキングボタン
        /// </summary>
        private void OnRankingButton()
        {
            //　se
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            // ランキングへ
            this.state_machine_.scene_.scene_parameter.ClearResponse();
            RankingParam param = new RankingParam();
            param.bgName = "bg_gvg_map";
            param.eventId = this.state_machine_.scene_.scene_parameter.event_id_;
            param.previousScene = SceneName.GvG2;
            // The same parameter object is sent, so its event id and party cache survive the trip.
            param.previousSceneParam = this.state_machine_.scene_.scene_parameter;
            GameSystem.instance.scene_manager.NextScene(SceneName.Ranking2, null, param);
        }


        /// <summary>
        /// パーティ編成ボタン
        /// </summary>
        private void OnTeamEditButton()
        {
            //　se
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            // Read before the caches are cleared. This needs a guild list response to be present.
            int edit_type = this.state_machine_.scene_.scene_parameter.guild_list_response_.partyType;
            this.state_machine_.scene_.scene_parameter.ClearPartyCache();

            //パーティ編成シーンへ
            TeamEditSetting edit_parameter = new TeamEditSetting();
            edit_parameter.scene_name_ = SceneName.GvG2;
            edit_parameter.edit_type_ = edit_type;
            // Team edit gets this parameter so it can return to GvG2 with it.
            edit_parameter.parameter_ = this.state_machine_.scene_.scene_parameter;
            GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, edit_parameter);
        }
    }
}
