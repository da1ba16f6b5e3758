/*
 * Holds the guild-battle scene in two parts. One is a parameter object that caches API results and
 * is passed on to the team edit, ranking and battle scenes. The other is a MonoBehaviour that owns
 * the UI references, a state machine and a real-time timer. States run the APICoroutines, whose
 * handlers call the Set...Response methods here; those store the data in the parameter and push it
 * to the UI. IsNeedGetGuildRequest and the FromCache methods let states skip an API call while a
 * stored response is still usable. Start must run first, since it fetches or creates the parameter
 * and the timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GvG2.States;
using GvG2.UI;
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

/// <summary>
/// GvG2シーンからパーティ編成へのパラメータ
/// </summary>
public class GvG2SceneParameter
{
    public int event_id_;
    public int select_guild_id_;
    public eventGvgGetGuildListResponse guild_list_response_;
    /// <summary>
    /// Time.realtimeSinceStartup when the guild list arrived; the cache's age is measured from this
    /// value.
    /// </summary>
    public float guild_list_response_time_;
    /// <summary>
    /// Enemy lists keyed by guild id. Cleared whenever a new guild list is stored or ClearResponse
    /// runs.
    /// </summary>
    public Dictionary<int, eventGvgGetEnemyListResponse> enemy_list_response_ = new Dictionary<int, eventGvgGetEnemyListResponse>();
    /// <summary>
    /// Index into parties_ and into the scene's deck_information. BattleAPIState resets it to 0
    /// when a battle starts.
    /// </summary>
    public int party_index_;
    public bool party_index_changed_;
    public List<Party> parties_;
    public List<Character> characters_;
    public eventGvgGetGuildListResponse.UserData.WeaponData[][] weapon_data_;

    public GvG2SceneParameter()
    {
    }

    public GvG2SceneParameter(int event_id)
    {
        this.event_id_ = event_id;
    }

    /// <summary>
    /// Drops both API caches so the next guild list and enemy lists come from the server. The party
    /// cache is kept.
    /// </summary>
    public void ClearResponse()
    {
        this.guild_list_response_ = null;
        this.enemy_list_response_.Clear();
    }

    /// <summary>
    /// Forces parties, characters and weapon data to be loaded again; AreaSelectState calls it
    /// before opening team edit.
    /// </summary>
    public void ClearPartyCache()
    {
        this.parties_ = null;
        this.characters_ = null;
        this.weapon_data_ = null;
    }

    /// <summary>
    /// Returns one weapon entry per filled party slot, from 0 to 5 entries. Slots with character id
    /// 0 are skipped. Example: ids {3, 0, 25, 7, 0} with weaponId3 = 40 and character 7 not found
    /// in characters give two entries: character 3's equipped weapon, then {id = 40}.
    /// </summary>
    public static eventGvgGetGuildListResponse.UserData.WeaponData[] GetWeaponData(Party party, IEnumerable<Character> characters)
    {
        var part_characters = new PartyCharacter[]
        {
            new PartyCharacter(party.characterId1, party.weaponId1),
            new PartyCharacter(party.characterId2, party.weaponId2),
            new PartyCharacter(party.characterId3, party.weaponId3),
            new PartyCharacter(party.characterId4, party.weaponId4),
            new PartyCharacter(party.characterId5, party.weaponId5)
        };

        var result = new List<eventGvgGetGuildListResponse.UserData.WeaponData>();
        foreach(var member in part_characters)
        {
            if(member.characterId == 0)
            {
                continue;
            }

            // Character 25 is not looked up. Its slot adds only the party's weapon id, with level
            // and evolution left at their defaults.
            if (member.characterId != 25)
            {
                // Other characters use the weapon they have equipped, found in their own
                // weaponList, not the party's weaponId. A character not in the list, or an
                // equipped id not in its weaponList, adds nothing.
                var character = characters.FirstOrDefault(a => a.characterId == member.characterId);
                if(character != null)
                {
                    var weapon_data = character.weaponList.FirstOrDefault(a => a.id == character.equipWeaponId);
                    if(weapon_data != null)
                    {
                        var data = new eventGvgGetGuildListResponse.UserData.WeaponData();
                        data.id = weapon_data.id;
                        data.level = weapon_data.level;
                        data.evolution = weapon_data.evolution;
                        result.Add(data);
                    }
                }
            }
            else
            {
                var data = new eventGvgGetGuildListResponse.UserData.WeaponData();
                data.id = member.weaponId;
                result.Add(data);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Pairs a slot's character id with its weapon id so the five slots can be looped over.
    /// </summary>
    private class PartyCharacter
    {
        public int characterId;
        public int weaponId;

        public PartyCharacter(int characterId, int weaponId)
        {
            this.characterId = characterId;
            this.weaponId = weaponId;
        }
    }
}

namespace GvG2
{
    /// <summary>
    /// ギルド大戦のシーンクラス
    /// </summary>
    public class GvG2Scene : MonoBehaviour
    {
        [SerializeField]
        private Root ui_root_;
        public Root ui_root
        {
            get
            {
                return this.ui_root_;
            }
        }

        [SerializeField]
        private LocalGuildDataList local_guild_data_list_;
        public LocalGuildDataList local_guild_data_list
        {
            get
            {
                return this.local_guild_data_list_;
            }
        }

        /// <summary>
        /// Set in Start, either from the scene manager or as a new instance.
        /// </summary>
        private GvG2SceneParameter scene_parameter_;
        public GvG2SceneParameter scene_parameter
        {
            get
            {
                return this.scene_parameter_;
            }
        }

        /// <summary>
        /// Indexed by party_index_ in BattleConfirmationState, so it must line up with parties_.
        /// </summary>
        private DeckInformation[] deck_information_;
        public DeckInformation[] deck_information
        {
            get
            {
                return deck_information_;
            }
            set
            {
                deck_information_ = value;
            }
        }

        /// <summary>
        /// 対戦相手
        /// </summary>
        private eventGvgGetEnemyListResponse.EnemyData select_enemy_data_;
        public eventGvgGetEnemyListResponse.EnemyData select_enemy_data
        {
            get
            {
                return select_enemy_data_;
            }
            set
            {
                select_enemy_data_ = value;
            }
        }

        private eventGvgGetEnemyListResponse last_enemy_list_response_;
        public eventGvgGetEnemyListResponse last_enemy_list_response
        {
            get
            {
                return last_enemy_list_response_;
            }
        }

        private battleEventDuelResponse battle_event_duel_response_;
        public battleEventDuelResponse battle_event_duel_response
        {
            get
            {
                return this.battle_event_duel_response_;
            }
        }

        private UIAtlas gvg_icon_;
        public UIAtlas gvg_icon
        {
            set
            {
                // Applied at once, and InternalSetGetGuildListResponse applies it again after it
                // refills the guild data.
                this.gvg_icon_ = value;
                this.ui_root_.area_select_root.SetAtlas(this.gvg_icon_);
            }
        }

        /// <summary>
        /// タイマー実装クラスのキャッシュ
        /// </summary>
        private RealTimeTimer real_time_timer_;
        public RealTimeTimer real_time_timer
        {
            get
            {
                return this.real_time_timer_;
            }
        }


        /// <summary>
        /// ギルドリストAPIの反映
        /// </summary>
        /// <param name="response"></param>
        public void SetGetGuildListResponse(eventGvgGetGuildListResponse response)
        {
            scene_parameter_.guild_list_response_ = response;
            // The timestamp is taken even for a null response; IsNeedGetGuildRequest checks for
            // null first, so the time only matters for a real list.
            scene_parameter_.guild_list_response_time_ = Time.realtimeSinceStartup;
            // Enemy lists from an older guild list are dropped so none of them is reused against
            // this one.
            scene_parameter_.enemy_list_response_.Clear();
            InternalSetGetGuildListResponse();
        }


        /// <summary>
        /// ギルドリストをキャッシュから反映する。
        /// キャッシュが失効していた場合、falseを返す。
        /// </summary>
        /// <returns></returns>
        public bool SetGetGuildListResponseFromCache()
        {
            // Uses the cached list only while it is still valid. On false the caller must send the
            // API request.
            if (!IsNeedGetGuildRequest())
            {
                InternalSetGetGuildListResponse();
                return true;
            }
            return false;
        }


        private void InternalSetGetGuildListResponse()
        {
            // The timer is reset from the stored timestamp, so a cached list keeps counting from
            // when it arrived rather than from now.
            this.real_time_timer_.ResetTimer(this.scene_parameter_.guild_list_response_time_);
            var response = this.scene_parameter_.guild_list_response_;
            if (response != null)
            {
                // The guild list also carries the player's level and BP, which are copied into the
                // global user parameter.
                UserParameter user_parameter = GameSystem.instance.user_parameter_;
                user_parameter.user_data_.userLevel = response.user.userLevel;
                user_parameter.setBP(response.user.userBattlePoint, response.user.userBattlePointMax);
                user_parameter.setBpRecoverTime(response.user.userBattlePointRepairTime);

                //　一旦　表示する
                this.ui_root_.user_information_object.SetActive(true);
                this.ui_root_.user_parameter_window.SetParameter(response.user);
                this.ui_root_.weapon_window.SetWeaponData(response.user.weapons);

                // Guild id 0 leaves the area map, log and footer as they are; only the user panel
                // and weapons are filled.
                if (response.user.guildId != 0)
                {
                    MasterEventGuildData[] guild_data = GameSystem.instance.master_data_service.masterEventGuilds.GetEventGuilds(this.scene_parameter.event_id_);
                    MasterEventGuildRankWordData[] rank_data = GameSystem.instance.master_data_service.masterEventGuildRankWords.GetEventGuildRankWords(this.scene_parameter.event_id_);
                    this.ui_root_.area_select_root.SetGuildData(response.guildList, guild_data, rank_data, response.user.guildId, response.enemyCountPerTeam, this.real_time_timer);
                    this.ui_root_.area_select_root.SetAtlas(this.gvg_icon_);
                    this.ui_root_.area_select_root.log_area.SetLog(response.logList, guild_data);
                    this.ui_root_.area_select_root.footer_window.SetParameter(response.dailyReward, response.user, this.real_time_timer);
                }
            }
            else
            {
                //　非表示
                this.ui_root_.user_information_object.SetActive(false);
            }
        }


        /// <summary>
        /// ギルドリストの取得が必要かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsNeedGetGuildRequest()
        {
            // Example: if enemyGenerationLeftTime is 60 and CalculateElapsedTime reports 70 since
            // guild_list_response_time_, a new request is needed; at 59 the cache is used.
            return this.scene_parameter_.guild_list_response_ == null ||  //リストデータがなければ、リクエストが必要
                this.scene_parameter_.guild_list_response_.user.enemyGenerationLeftTime <= RealTimeTimer.CalculateElapsedTime(this.scene_parameter_.guild_list_response_time_);  //	相手のリストを生成する制限時間が0になっている場合は、リスト取得のリクエストが必要
        }


        public void SetGetEnemyListResponse(eventGvgGetEnemyListResponse response)
        {
            if(response != null)
            {
                // Cached under the current select_guild_id_. A null response is not cached, so the
                // next visit to that guild calls the API again.
                this.scene_parameter_.enemy_list_response_[this.scene_parameter_.select_guild_id_] = response;
            }
            InternalSetGetEnemyListResponse(response);
        }


        public bool SetGetEnemyListResponseFromCache()
        {
            eventGvgGetEnemyListResponse response;
            if(this.scene_parameter_.enemy_list_response_.TryGetValue(this.scene_parameter_.select_guild_id_, out response))
            {
                InternalSetGetEnemyListResponse(response);
                return true;
            }
            return false;
        }


        private void InternalSetGetEnemyListResponse(eventGvgGetEnemyListResponse response)
        {
            // Recorded even when null; EnemyListAPIState checks this to choose between member
            // select and going back to the guild list.
            this.last_enemy_list_response_ = response;
            if(response != null)
            {
                this.ui_root_.member_select_root.Set(response.enemyList);
            }
        }


        public void SetBattleEvenetDuelResponse(battleEventDuelResponse response)
        {
            this.battle_event_duel_response_ = response;
        }


        private void Start()
        {
            // Other scenes hand back the same GvG2SceneParameter instance, so the caches survive a
            // round trip.
            this.scene_parameter_ = GameSystem.instance.scene_manager.GetParameter<GvG2SceneParameter>();
            // The timer component lives on this GameObject; the guild list and footer UI read it.
            this.real_time_timer_ = this.gameObject.AddComponent<RealTimeTimer>();

            if (this.scene_parameter_ == null)
            {//アプリ起動後、このシーンから始まった場合
                this.scene_parameter_ = new GvG2SceneParameter();
            }

            this.state_machine_ = new StateMachine(this);
            // Every entry into the scene starts with the guild list state; that state uses the
            // cache if it is still valid.
            this.state_machine_.SetState<States.GuildListAPIState>();
        }


        private void Update()
        {
            if (this.state_machine_ != null)
            {
                // The state machine is driven from Update, so states advance one frame at a time.
                this.state_machine_.Update();
            }
        }


        private void OnDestroy()
        {
            if (this.state_machine_ != null)
            {
                // Disposed and set to null so Update does nothing if it runs after destroy.
                this.state_machine_.Dispose();
                this.state_machine_ = null;
            }
        }


        private StateMachine state_machine_;
    }
}
