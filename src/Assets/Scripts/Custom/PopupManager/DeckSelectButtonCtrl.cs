/*
 * Drives a deck selection button. It holds per-deck attack, defence and agility totals, opens a
 * DeckSelectWindow listing the decks and records the chosen deck number. Deck data comes by two
 * paths: InitSetting takes the player's Party list, fetches the character list from the server and
 * computes totals with PartyCalculation once the response arrives, while QuestBatttleState builds
 * parties and totals directly from quest/next battle user data. Both paths fill deck_info and
 * deck_list in the same order, and OnButtonClick refuses to open the window until one of them has
 * set is_complete.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;
using WebClient.API;

/// <summary>
/// デッキ選択UIボタン初期化.
/// </summary>
public class DeckSelectButtonCtrl : MonoBehaviour
{
    // 主人公ID
    private const int player_chara_id = 25;

    // 選択番号.
    public int SelectNumber { get; private set; }

    // 選択用UI
    [SerializeField]
    private DeckSelectWindow window_prefab = null;

    // 表示用UI
    private DeckSelectWindow window = null;

    // 開けるかのボタン.
    [SerializeField]
    private UIButton button = null;

    // 選択したデッキ名.
    [SerializeField]
    private UILabel select_deck_name = null;

    /// <summary>
    /// Set true by the fetch success handler and by StateSet, and reset to false only by the
    /// four-argument InitSetting.
    /// </summary>
    private bool is_complete = false;

    //キャラクターリストのレスポンス


    private WebClient.API.characterListRespons chara_list = null;

    /// <summary>
    /// Entries handed to the window. Entry i matches key i in deck_list.
    /// </summary>
    private List<DeckInformation> deck_info = new List<DeckInformation>();

    private List<Party> party_list = null;

   
    //パーティーの状態
    private Dictionary<int, int[]> deck_list = new Dictionary<int, int[]>();

    /// <summary>
    /// Invoked only after a real selection in OnSelect, not when the window is cancelled.
    /// </summary>
    private System.Action on_selected = null;

    // 全部の合計.
    public int TotalAttack { get; private set; }
    public int TotalDefence { get; private set; }
    public int TotalAgility { get; private set; }

    /// <summary>
    /// Back-key handler that is registered again whenever this control regains input: after loading
    /// finishes, after a cancelled selection and after the error window closes.
    /// </summary>
    private System.Action backkey_event_ = null;

    /// <summary>
    /// quest/next API用
    /// </summary>
    public Dictionary<int, int[]> QuestBatttleState(List<questNextRespons.randomEventData.battleData.userData> user_data)
    {
        // Clears the previous deck entries and replaces party_list with a fresh empty list.
        // StateSet puts its Party objects only into deck_info, so party_list stays empty on this
        // path.
        if(deck_info != null) { deck_info.Clear(); }
        if(party_list != null)
        {
            party_list.Clear();
            party_list = null;
        }

        party_list = new List<Party>();

        StateSet(user_data);

        int[] parameter = null;
        // TryGetValue leaves parameter null when SelectNumber has no entry (for example, selection
        // 2 with only two user_data rows), so the totals keep their previous values.
        deck_list.TryGetValue(SelectNumber, out parameter);

        if (parameter != null)
        {
            TotalAttack = parameter[0];
            TotalDefence = parameter[1];
            TotalAgility = parameter[2];
        }

        return deck_list;
    }

    /// <summary>
    /// 初期設定.(デフォルトで0) 呼ぶ場合は初期化も込み.
    /// </summary>
    public void InitSetting(List<Party> party, System.Action on_selected, int deck_num = 0, string deck_name = "")
    {
        // Only this overload resets is_complete, so clicks are ignored until the new fetch
        // succeeds.
        is_complete = false;

        InitSetting(party, deck_num, deck_name);
        this.on_selected = on_selected;
    }
    public void InitSetting(List<Party> party, int deck_num, string deck_name)
    {
        button.isEnabled = true;
        SelectNumber = deck_num;
        
        if (deck_info != null) { deck_info.Clear(); }

        // The old list is cleared only when a different list is passed in, because clearing the
        // same instance would empty the caller's party data.
        if (party_list != null && party_list != party)
        {
            party_list.Clear();
            party_list = null;
        }

        party_list = party;

        // An empty or null name keeps whatever text the label already shows.
        if (!string.IsNullOrEmpty(deck_name))
        {
            select_deck_name.text = deck_name;
        }
        
        // Starts the server fetch. The totals and deck_info are filled only in its success
        // handler.
        GetCharacter();
    }

    // クリック処理.
    public void OnButtonClick()
    {
        // window is created in Start, so this handler needs Start to have run. Clicks are ignored
        // while the window is open or while data is not ready.
        if (window.IsOpen || !is_complete) { return; }
     
        // The button stays disabled until OnSelect or the error callback enables it again.
        button.isEnabled = false;

        // The back key is cleared here. The window binds its own cancel handler once its open
        // animation completes.
        GameSystem.instance.android_backkey.Reset();

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        // Passes the current selection so the window highlights it, and OnSelect receives the
        // result.
        window.Open(deck_info.ToArray(), SelectNumber, OnSelect);
    }
    
    public void SetSelectAction(System.Action on_callback)
    {
        on_selected = on_callback;
    }
    public void SetBackKeyAction(System.Action backkey_event)
    {
        backkey_event_ = backkey_event;
    }

    /// <summary>
    /// デッキ選択処理.
    /// </summary>
    private void OnSelect(int number, string name)
    {
        button.isEnabled = true;
        // 選択処理をしなかった場合は何もしない.
        if (number < 0 || string.IsNullOrEmpty(name))
        {
            // A negative number or an empty name counts as no choice: only the back-key handler is
            // restored, and on_selected is not called.
            GameSystem.instance.android_backkey.SetEvent(backkey_event_);
            return;
        }

        select_deck_name.text = name;
        // 選択された番号を上書き.
        SelectNumber = number;

        // The indexer throws KeyNotFoundException for a number with no entry, so the window may
        // only report indices that were built into deck_list.
        int[] parameter = deck_list[number];

        // 表示用に保存.
        TotalAttack = parameter[0];
        TotalDefence = parameter[1];
        TotalAgility = parameter[2];

        if (on_selected != null)
        {
            on_selected();
        }
    }

    /// <summary>
    /// パーティー情報を全部引っ張ってくる（通信）.
    /// </summary>
    private void GetCharacter()
    {
        // Hidden again in the success handler below.
        GameSystem.instance.loading_indicator.SetActive(true);

        var request = new characterListAPI();
        request.failure_handler = Error;

        request.success_handler = (success) =>
        {
            GameSystem.instance.loading_indicator.SetActive(false);

            is_complete = true;

            chara_list = success;

            // Needs chara_list set first, because the totals are computed from its response.
            InitSettingParameter();

            GameSystem.instance.android_backkey.SetEvent(backkey_event_);
        };

        request.Request();
    }

    private void InitSettingParameter()
    {
        // Rebuilds deck_list from scratch. A new dictionary is created whether or not the old one
        // had entries.
        if (deck_list.Count > 0)
        {
            deck_list.Clear();
            deck_list = null;
        }

        deck_list = new Dictionary<int, int[]>();

        // デフォルトが入ってくることを想定して初期化.
        for (int i = 0; i < party_list.Count; ++i)
        {
            // Creates one DeckInformation and one totals entry per party, keyed by the party's
            // index, so party 0 becomes key 0.
            var info = new DeckInformation();

            info.party = party_list[i];

            //パーティーの攻撃力
            info.attack = PartyCalculation.TotalAttack(party_list[i], chara_list.response);

            //パーティーの防御力
            info.defence = PartyCalculation.TotalDefence(party_list[i], chara_list.response);
           
            //パーティーの素早さ
            int agility= PartyCalculation.TotalAgility(party_list[i], chara_list.response);

            // Agility is stored only in deck_list, because DeckInformation carries attack and
            // defence only.
            int[] parameter = { info.attack, info.defence,agility};
            deck_list.Add(i, parameter);
            deck_info.Add(info);
        }

        int[] par = null;
        // Restores the totals for the current SelectNumber. A number with no entry leaves them
        // unchanged.
        deck_list.TryGetValue(SelectNumber, out par);

        if (par != null)
        {
            TotalAttack = par[0];
            TotalDefence = par[1];
            TotalAgility = par[2];
        }
    }

    /// <summary>
    /// quest/next用のパーティー情報設定
    /// </summary>
    private void StateSet(List<questNextRespons.randomEventData.battleData.userData> user_data)
    {
        if (deck_list.Count > 0)
        {
            deck_list.Clear();
            deck_list = null;
        }

        deck_list = new Dictionary<int, int[]>();

        // デフォルトが入ってくることを想定して初期化.
        for (int i = 0; i < user_data.Count; ++i)
        {
            // Each row becomes one deck of five members: the fixed player character, using the
            // user's level, the row's userWeaponId and weapon level 1, plus four partners, each
            // using its own level, weapon and weapon level.
            var battle_user_data = user_data[i];

            // キャラクターの攻撃力
            int total_attack = PartyCalculation.CharacterAttack(player_chara_id,
                GameSystem.instance.user_parameter_.user_data_.userLevel,
                battle_user_data.userWeaponId,
                1);

            total_attack += PartyCalculation.CharacterAttack(battle_user_data.characterId_1,
                battle_user_data.partnerLv_1,
                battle_user_data.weaponId_1,
                battle_user_data.weaponLevel_1);
            total_attack += PartyCalculation.CharacterAttack(battle_user_data.characterId_2,
               battle_user_data.partnerLv_2,
               battle_user_data.weaponId_2,
               battle_user_data.weaponLevel_2);
            total_attack += PartyCalculation.CharacterAttack(battle_user_data.characterId_3,
               battle_user_data.partnerLv_3,
               battle_user_data.weaponId_3,
               battle_user_data.weaponLevel_3);
            total_attack += PartyCalculation.CharacterAttack(battle_user_data.characterId_4,
               battle_user_data.partnerLv_4,
               battle_user_data.weaponId_4,
               battle_user_data.weaponLevel_4);


            // キャラクターの防御力
            int total_defence = 0;

            // Master data for the player character supplies the initial costume used in its
            // defence and agility.
            var data = GameSystem.instance.master_data_service.masterCharacters[player_chara_id];

            // When the master entry is missing, the lookup failure is logged and the fixed costume
            // id 100000 is passed instead.
            if (data == null)
            {
                Debug.Log("NO Master Data Id: " + player_chara_id);
                total_defence = PartyCalculation.CharacterDefence(player_chara_id,
                    GameSystem.instance.user_parameter_.user_data_.userLevel,
                    100000,
                    1);
            }
            else
            {
                total_defence = PartyCalculation.CharacterDefence(player_chara_id,
                GameSystem.instance.user_parameter_.user_data_.userLevel,
                data.initCostumeId,
                1);
            }

            total_defence += PartyCalculation.CharacterDefence(battle_user_data.characterId_1,
                battle_user_data.partnerLv_1,
                battle_user_data.costumeId_1,
                battle_user_data.costumeLevel_1);
            total_defence += PartyCalculation.CharacterDefence(battle_user_data.characterId_2,
               battle_user_data.partnerLv_2,
               battle_user_data.costumeId_2,
               battle_user_data.costumeLevel_2);
            total_defence += PartyCalculation.CharacterDefence(battle_user_data.characterId_3,
               battle_user_data.partnerLv_3,
               battle_user_data.costumeId_3,
               battle_user_data.costumeLevel_3);
            total_defence += PartyCalculation.CharacterDefence(battle_user_data.characterId_4,
               battle_user_data.partnerLv_4,
               battle_user_data.costumeId_4,
               battle_user_data.costumeLevel_4);


            // Agility follows the same pattern as defence, using costume ids and costume levels
            // for each slot.
            int total_agility = 0;
            
            if (data == null)
            {
                Debug.Log("NO Master Data Id: " + player_chara_id);
                total_agility = PartyCalculation.CharacterAgility(player_chara_id,
                            GameSystem.instance.user_parameter_.user_data_.userLevel,
                            100000,
                            1);
            }
            else
            {
                total_agility = PartyCalculation.CharacterAgility(player_chara_id,
                    GameSystem.instance.user_parameter_.user_data_.userLevel,
                    data.initCostumeId,
                    1);
            }
            //キャラクターのすばやさ
            total_agility += PartyCalculation.CharacterAgility(battle_user_data.characterId_1,
                battle_user_data.partnerLv_1,
                battle_user_data.costumeId_1,
                battle_user_data.costumeLevel_1);
            total_agility += PartyCalculation.CharacterAgility(battle_user_data.characterId_2,
               battle_user_data.partnerLv_2,
               battle_user_data.costumeId_2,
               battle_user_data.costumeLevel_2);
            total_agility += PartyCalculation.CharacterAgility(battle_user_data.characterId_3,
               battle_user_data.partnerLv_3,
               battle_user_data.costumeId_3,
               battle_user_data.costumeLevel_3);
            total_agility += PartyCalculation.CharacterAgility(battle_user_data.characterId_4,
               battle_user_data.partnerLv_4,
               battle_user_data.costumeId_4,
               battle_user_data.costumeLevel_4);


            int[] parametar = { total_attack, total_defence,total_agility };
            // Totals are keyed by row index i, matching the order in which deck_info is filled.
            deck_list.Add(i, parametar);


            DeckInformation info = new DeckInformation();

            // A Party is built so the window can show weapon icons for this row.
            info.party = PartyInfoSet(battle_user_data);
            info.attack = total_attack;
            info.defence = total_defence;

            deck_info.Add(info);

        }

        // Data is ready at once, because this path makes no server call.
        is_complete = true;
    }

    /// <summary>
    /// Slot 1 gets the player character with the row's userWeaponId and the master initial costume.
    /// Slots 2 to 5 copy partners 1 to 4 in order.
    /// </summary>
    private Party PartyInfoSet(questNextRespons.randomEventData.battleData.userData data)
    {
        Party party = new Party();

        party.teamName = data.teamName;

        party.characterId1 = player_chara_id;
        party.characterId2 = data.characterId_1;
        party.characterId3 = data.characterId_2;
        party.characterId4 = data.characterId_3;
        party.characterId5 = data.characterId_4;

        party.weaponId1 = data.userWeaponId;
        party.weaponId2 = data.weaponId_1;
        party.weaponId3 = data.weaponId_2;
        party.weaponId4 = data.weaponId_3;
        party.weaponId5 = data.weaponId_4;

        var master = GameSystem.instance.master_data_service.masterCharacters[player_chara_id];

        party.costumeId1 = master.initCostumeId;
        party.costumeId2 = data.costumeId_1;
        party.costumeId3 = data.costumeId_2;
        party.costumeId4 = data.costumeId_3;
        party.costumeId5 = data.costumeId_4;

        return party;
    }

    private void Start()
    {
        // UIが開かれたことがないので生成してあげる.
        if (window == null)
        {
            // Creates the window once as a child of this object at the local origin with unit
            // scale. It stays inactive until DeckSelectWindow.Open activates it.
            window = Instantiate(window_prefab);

            Transform window_transform = window.transform;
            window_transform.SetParent(transform, false);
            window_transform.localPosition = Vector3.zero;
            window_transform.localScale = Vector3.one;

            window_transform.gameObject.SetActive(false);
        }
    }

    private void Error(WebClient.API.ErrorClass error)
    {
        // On a failed fetch the deck data is emptied and is_complete is left as it was.
        if(deck_info != null) { deck_info.Clear(); }
        if(party_list != null) { party_list.Clear(); }
        // The callback enables the button and restores the back key once the error window closes.
        GameSystem.instance.error_window.Open(error, false, true, (flg)=>
        {
            button.isEnabled = true;
            GameSystem.instance.android_backkey.SetEvent(backkey_event_);
        });
    }

    public enum DeckType
    {
        Quest = 0,
        Duel,
    }
}

/// <summary>
/// Display data for one deck: its party plus totalled attack and defence.
/// </summary>
public class DeckInformation
{
    public Party party;
    public int attack;
    public int defence;
}
