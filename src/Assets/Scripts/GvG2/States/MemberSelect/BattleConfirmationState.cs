/*
 * Fills and opens the fight confirmation popup. The player's side comes from the party and deck
 * information at party_index_; the opponent's side comes from the chosen enemy. Confirming moves
 * to the battle request; declining clears the chosen enemy and returns to the list.
 */
using System.Linq;
using WebClient.API;
using WebClient.Struct;

namespace GvG2.States.MemberSelect
{
    /// <summary>
    /// バトル確認のステート
    /// </summary>
    public class BattleConfirmationState : StateBase_NotComponent<StateMachine>
    {
        public override void OnEnter()
        {
            GvG2Scene scene = this.state_machine_.parent_.scene_;

            //　味方情報
            Party party = scene.scene_parameter.parties_[scene.scene_parameter.party_index_];
            DeckInformation deck_information = scene.deck_information[scene.scene_parameter.party_index_];
            OpponentInfo player_data = new OpponentInfo();
            // All five weapon slots are copied in party order.
            player_data.weapon_id = new int[5] { party.weaponId1, party.weaponId2, party.weaponId3, party.weaponId4, party.weaponId5 };
            player_data.attack = deck_information.attack;
            player_data.defence = deck_information.defence;

            //　相手情報
            var select_enemy_data = scene.select_enemy_data;
            OpponentInfo opponent_data = new OpponentInfo();
            opponent_data.id = select_enemy_data.userId;
            // A non-empty weapons array takes priority. Otherwise the single weapon field is used,
            // giving an array of one id.
            if (select_enemy_data.weapons != null && select_enemy_data.weapons.Length > 0)//武器複数装備対応の為の暫定対応。
            {
                opponent_data.weapon_id = select_enemy_data.weapons.Select(a => a.id).ToArray();
            }
            else
            {
                opponent_data.weapon_id = new int[] { select_enemy_data.weapon.id };
            }
            opponent_data.attack = select_enemy_data.attack;
            opponent_data.defence = select_enemy_data.defense;

            scene.ui_root.member_select_root.opponent_confirmation_popup.OnOpen(player_data, opponent_data, WindowCallback);
        }


        public override void OnExit()
        {
            GameSystem.instance.android_backkey.Reset();
        }


        /// <summary>
        /// ウィンドウのコールバック
        /// </summary>
        /// <param name="id"></param>
        /// <param name="flag"></param>
        private void WindowCallback(int id, bool flag)
        {
            if(flag)//勝負する
            {
                // The opponent stays in select_enemy_data, which BattleAPIState sends with the
                // request.
                this.state_machine_.SetState<BattleAPIState>();
            }
            else//勝負しない
            {
                // Cleared so the list state starts with no opponent chosen.
                this.state_machine_.parent_.scene_.select_enemy_data = null;
                this.state_machine_.SetState<ListState>();
            }
        }
    };
}
