/*
 * Runs the screen for choosing a cheer character: a horizontal grid of character items, plus a
 * paged list of info windows that describe cheer effects for whichever item is centered. Callers
 * pass the character list with setCharacterList, call setUpdateTarget to build both lists, then
 * call open to play the intro tweens. Centering an item rebuilds the info windows through
 * _updateCenterItem. When the centered item fires its update event, the character goes to the
 * update callback and the screen closes; close cancels through the end callback instead. All
 * spawned objects come from three pools made in Awake, and both close paths despawn them.
 */
namespace TeamEdit
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CheerCharacterListManager : MonoBehaviour
    {
        /// <summary>
        /// Maximum number of master entries placed in each info window after the first; the master
        /// list is split into pages of this size.
        /// </summary>
        private const int max_cheer_chara_info_item_count_ = 6;

        /// <summary>
        /// Character items in the order they were added to the grid, so an index here matches a
        /// cell position in _initCharacterListSetting.
        /// </summary>
        private List<CheerCharacterItem> cheer_item_list_ = new List<CheerCharacterItem>();

        /// <summary>
        /// Info windows, one per page, each added after its rows are filled.
        /// </summary>
        private List<CheerCharacterInformationWindowItem> cheer_info_item_list_ = new List<CheerCharacterInformationWindowItem>();

        /// <summary>
        /// Transforms of the spawned info windows; cleared together with their pool in _deleteItem.
        /// </summary>
        private List<Transform> support_info_list_ = new List<Transform>();

        [SerializeField]
        private GameObject cheer_chara_item_prefab_;

        [SerializeField]
        private UIGrid cheer_chara_item_continer_;

        [SerializeField]
        private UIScrollView chara_scroll_view_;

        [SerializeField]
        private UICenterOnChild center_on_child_;

        [SerializeField]
        private GameObject cheer_chara_info_prefab_;

        [SerializeField]
        private UIGrid cheer_chara_info_continer_;

        [SerializeField]
        private UIScrollView cheer_info_scroll_view_;

        [SerializeField]
        private UICenterOnChild center_on_target_child_;

        [SerializeField]
        private GameObject cheer_chara_info_item_prefab_;

        [SerializeField]
        private SupportEffectWindowManager support_effect_window_manager_;

        [SerializeField]
        private LeanTweenMoveLocal top_;

        [SerializeField]
        private LeanTweenMoveLocal bottom_;

        [SerializeField]
        private TweenAlpha background_;

        /// <summary>
        /// Pools created once in Awake, each named after its prefab; _deleteItem and
        /// _createCheerInfoItemList return objects to them with DespawnAll.
        /// </summary>
        private PathologicalGames.SpawnPool item_spawn_pool_;

        private PathologicalGames.SpawnPool info_window_spawn_pool_;

        private PathologicalGames.SpawnPool info_item_spawn_pool_;

        /// <summary>
        /// Receives the character from the centered item; called in _updateCharacter before the
        /// screen closes.
        /// </summary>
        private UpdateEventDelegate update_event_;

        /// <summary>
        /// Optional long-press handler for character items; when null, long presses do nothing.
        /// </summary>
        private LongTapEventDelegate long_tap_event_;

        private List<WebClient.Struct.Character> character_list_;

        private PartyData team_data_;

        /// <summary>
        /// Id whose cheer info is shown; starts as the id passed to setUpdateTarget and then
        /// follows the centered item. When it is 0, the info list uses character 1's data.
        /// </summary>
        private int target_id_;

        /// <summary>
        /// Id passed to setUpdateTarget, kept unchanged so the info list can detect clearing a
        /// previously set cheer character (target_id_ 0 while this is non-zero).
        /// </summary>
        private int before_chara_id_;

        public bool is_open
        {
            get { return is_open_; }
        }

        /// <summary>
        /// Set by open and cleared only by close; the selection path through _updateCharacter
        /// leaves it true.
        /// </summary>
        private bool is_open_;

        /// <summary>
        /// Run by close only; a selection that closes through _updateCharacter skips it.
        /// </summary>
        private Action end_callback_;

        /// <summary>
        /// Must be called before setUpdateTarget, since building both lists walks this list.
        /// </summary>
        public void setCharacterList(List<WebClient.Struct.Character> in_character_list)
        {
            character_list_ = in_character_list;
        }

        /// <summary>
        /// Stores the callbacks and starting id, then builds the grid, scrolls it to the target and
        /// builds the info windows. The grid must exist before _initCharacterListSetting indexes
        /// it, so the three calls keep this order.
        /// </summary>
        public void setUpdateTarget(int in_target_id, PartyData in_team_data, Action in_end_callback, UpdateEventDelegate in_update_event, LongTapEventDelegate in_long_tap_event)
        {
            end_callback_ = in_end_callback;
            // Each time centering finishes, the info windows are rebuilt for the newly centered
            // character; _close removes this hook.
            center_on_child_.onFinished = _updateCenterItem;
            before_chara_id_ = in_target_id;
            target_id_ = in_target_id;
            team_data_ = in_team_data;
            update_event_ = in_update_event;
            long_tap_event_ = in_long_tap_event;
            // Page-swipe threshold for the info windows; close sets it back to 0.
            center_on_target_child_.nextPageThreshold = 50.0f;
            _createCharacterList();
            _initCharacterListSetting();
            _initCheerListSetting();
        }

        /// <summary>
        /// Marks the screen open, makes the Android back key run close, and plays the background
        /// fade and both slide tweens; in_callback goes only to the top tween.
        /// </summary>
        public void open(Action in_callback)
        {
            is_open_ = true;
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(close);
            background_.PlayForward();
            top_.play(in_callback);
            bottom_.play();
        }

        /// <summary>
        /// キャンセルして閉じるとき
        /// </summary>
        public void close()
        {
			// Cancel path: clears the back key, plays the cancel sound and runs end_callback_
			// before tearing the lists down. The update callback is not called here.
			GameSystem.instance.android_backkey.Reset ();
            is_open_ = false;
            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

            if (end_callback_ != null)
            { 
                end_callback_();
            }

            // The info view's threshold and centered target are cleared before _close despawns the
            // windows it was centered on.
            center_on_target_child_.nextPageThreshold = 0.0f;
            center_on_target_child_.CenterOn(null);
            _close();
        }

        /// <summary>
        /// Shared teardown for both close paths. The centering hook is removed so later centering
        /// no longer rebuilds the info windows, then every item goes back to its pool and the
        /// panels slide out.
        /// </summary>
        private void _close()
        {
            background_.PlayReverse();
            center_on_child_.onFinished = null;
            _deleteItem();
            top_.reversePlay();
            bottom_.reversePlay();
        }

        /// <summary>
        /// Scrolls the grid so the cell at index target_id_ sits at the panel origin, then lets
        /// only that item report a selection. The id is used directly as a list index, so the grid
        /// order must place the target at index target_id_. With target_id_ 3 and a cell width of
        /// 200, the panel moves to x -600 and the clip offset to 600, showing the fourth cell.
        /// </summary>
        private void _initCharacterListSetting()
        {
            UIPanel panel = chara_scroll_view_.panel;
            panel.transform.localPosition = new Vector3((float)(-cheer_chara_item_continer_.cellWidth * target_id_), 0.0f);
            panel.clipOffset = new Vector2(cheer_chara_item_continer_.cellWidth * target_id_, panel.clipOffset.y);
            cheer_item_list_[target_id_].addUpdateEvent(_updateCharacter);
        }

        /// <summary>
        /// Rebuilds the info windows for the current target. Scrolling is enabled only when the
        /// target is in the list and enabled, or, for target 0, when character 1 is present.
        /// Otherwise it stays off with the first window in view.
        /// </summary>
        private void _initCheerListSetting()
        {
            UIPanel panel = cheer_info_scroll_view_.panel;
            // Reset and disable come first so each rebuild starts from the first window with
            // swiping off; the loop below turns scrolling back on.
            cheer_info_scroll_view_.ResetPosition();
            cheer_info_scroll_view_.enabled = false;

            // Target 0 shows character 1's cheer data.
            if (target_id_ == 0)
            {
                _createCheerInfoItemList(1);
            }
            else
            {
                _createCheerInfoItemList(target_id_);
            }

            // Stops at the first matching entry; for target 0 the enabled flag is not checked.
            foreach (WebClient.Struct.Character character in character_list_)
            {
                if (target_id_ == 0 && character.characterId == 1)
                {
                    cheer_info_scroll_view_.enabled = true;
                    break;
                }
                else if (character.characterId == target_id_
                        && character.enabled != 0)
                {
                    cheer_info_scroll_view_.enabled = true;
                    cheer_info_scroll_view_.ResetPosition();
                    break;
                }
            }

            // Puts the panel back at its origin after the rebuild, so the first window, which
            // lists team members, is the one in view.
            panel.transform.localPosition = new Vector3(0.0f, 0.0f);
            panel.clipOffset = new Vector2(0.0f, panel.clipOffset.y);
        }

        /// <summary>
        /// Selection hooks are removed before despawning, so a reused pooled item no longer points
        /// at _updateCharacter; then each pool and its list are emptied. Each block is skipped when
        /// its list is empty.
        /// </summary>
        private void _deleteItem()
        {
            if (cheer_item_list_.Count > 0)
            {
                foreach (CheerCharacterItem item in cheer_item_list_)
                {
                    item.removeUpdateEvent();
                }

                item_spawn_pool_.DespawnAll();
                cheer_item_list_.Clear();
            }

            if (cheer_info_item_list_.Count > 0)
            {
                info_item_spawn_pool_.DespawnAll();
                cheer_info_item_list_.Clear();
            }

            if (support_info_list_.Count > 0)
            {
                info_window_spawn_pool_.DespawnAll();
                support_info_list_.Clear();
            }
        }

        /// <summary>
        /// Runs when the character grid finishes centering. Every item loses its selection hook,
        /// and only items whose chara_id matches the centered item get it back. target_id_ then
        /// takes that id and the info windows are rebuilt; if several items share the id, each
        /// match rebuilds them again.
        /// </summary>
        private void _updateCenterItem()
        {
            CheerCharacterItem center_chara_item = center_on_child_.centeredObject.GetComponent<CheerCharacterItem>();

            foreach (CheerCharacterItem chara_item in cheer_item_list_)
            {
                chara_item.removeUpdateEvent();

                if (chara_item.chara_id == center_chara_item.chara_id)
                {
                    chara_item.addUpdateEvent(_updateCharacter);
                    target_id_ = center_chara_item.chara_id;
                    _initCheerListSetting();
                }
            }
        }

        /// <summary>
        /// Builds the info windows for in_support_chara_id. The first window lists each filled
        /// main-team slot with the effect from the master entry whose characterIdSupport is that
        /// slot's character. Later windows page through the master entries in groups of six,
        /// showing each effect or the levels still needed. Windows come from
        /// info_window_spawn_pool_; their CheerTargetItem rows come from info_item_spawn_pool_.
        /// </summary>
        private void _createCheerInfoItemList( int in_support_chara_id )
        {
            // Both pools are emptied first so the rebuild starts with no windows or rows.
            info_item_spawn_pool_.DespawnAll();
            info_window_spawn_pool_.DespawnAll();
            WebClient.Struct.Character support_chara = null;

            // There is no break, so with duplicate ids the last match wins; stays null when the id
            // is absent.
            foreach (WebClient.Struct.Character character in character_list_)
            {
                if (character.characterId == in_support_chara_id)
                {
                    support_chara = character;
                }
            }

            // Master support entries for this character; their count decides how many windows
            // follow the first.
            List<MasterCharacterSupportData> support_data_list = 
                GameSystem.instance.master_data_service.masterCharacterSupports[in_support_chara_id];

            int total_cell_count = 0;

            // Pages needed for the entries, rounded up, plus one for the team window. For 13
            // entries: 13 / 6 = 2, plus 1 for the remainder, plus 1, giving 4 windows (team, 6, 6,
            // 1). For 0 entries, only the team window is built.
            total_cell_count = support_data_list.Count / max_cheer_chara_info_item_count_;
            total_cell_count += (support_data_list.Count % max_cheer_chara_info_item_count_) <= 0 ? 0 : 1;
            total_cell_count++;

            for (int cell_cnt = 0; total_cell_count > cell_cnt; ++cell_cnt)
            {
                // Each window is added to the grid and repositioned as it is spawned, so windows
                // are laid out in spawn order.
                Transform item = info_window_spawn_pool_.Spawn(cheer_chara_info_prefab_.transform);
                cheer_chara_info_continer_.AddChild(item);
                cheer_chara_info_continer_.Reposition();
                support_info_list_.Add(item);
                item.localScale = Vector3.one;
                CheerCharacterInformationWindowItem cheer_skill_info_item = item.GetComponent<CheerCharacterInformationWindowItem>();

                // Window 0 covers the current main team.
                if (cell_cnt == 0)
                {
                    int total_chara_count = 0;

                    for (int main_team_number = 0; main_team_number < team_data_.main_team_.Length; main_team_number++)
                    {
                        // Slots with id 0 or below are empty and get no row.
                        if (team_data_.main_team_[main_team_number].character_id_ <= 0)
                        {
							continue;
						}

						int chara_id = team_data_.main_team_[main_team_number].character_id_;
                        PartyData.MainTeam main_team_data = team_data_.main_team_[main_team_number];
						SupportEffectData support_effect_data = new SupportEffectData();
                        // Stored zero-based, one below the slot's character id.
                        support_effect_data.support_target_character_id_ = main_team_data.character_id_ - 1;
						Transform select_window = info_item_spawn_pool_.Spawn(cheer_chara_info_item_prefab_.name);

						// When the target is 0 but a cheer character was set before, rows are
						// still spawned and filled but hidden, and the window gets the removal
						// title.
						if (target_id_ == 0 && before_chara_id_ != 0)
						{
							select_window.gameObject.SetActive(false);
						}

						CheerTargetItem cheer_target_item = select_window.GetComponent<CheerTargetItem> ();

						MasterCharacterSupportData target_character_support_data = null;

                        // Takes the first entry linking this member as characterIdSupport; if
                        // there is none, this cheer character gives the member no effect.
                        foreach (MasterCharacterSupportData support_data in support_data_list)
                        {
                            if (support_data.characterIdSupport == team_data_.main_team_[main_team_number].character_id_)
                            {
                                target_character_support_data = support_data;
                                break;
                            }
                        }

						string cheer_effect = string.Empty;
						bool is_cheer_effect = false;

						if (target_character_support_data != null)
						{
							WebClient.Struct.Character target_character = null;
							WebClient.Struct.Character support_character = null;
							bool is_target_level_ok = false;
							bool is_support_level_ok = false;

							// Finds both characters of the entry and checks each against its
							// required level; for id 25 the characterIdSupport side compares the
							// user's level instead. The loop stops once both are found.
							foreach(WebClient.Struct.Character character in character_list_)
							{
								if(character.characterId == target_character_support_data.characterId)
								{
									if (character.level >= target_character_support_data.needLevel)
									{
										is_target_level_ok = true;
									}

									target_character = character;
								}

								if(character.characterId == target_character_support_data.characterIdSupport)
								{
                                    if (character.characterId == 25)
                                    {
                                        if(GameSystem.instance.user_parameter_.user_data_.userLevel >= target_character_support_data.needLevelSupport)
                                        {
										    is_support_level_ok = true;
									    }
                                    }
                                    else
                                    {
                                        if (character.level >= target_character_support_data.needLevelSupport)
                                        {
                                            is_support_level_ok = true;
                                        }
                                    }

									support_character = character;
								}

								if (target_character != null
								    && support_character != null)
								{
									break;
								}
							}

							// Both levels met: the effect is active and its skill name becomes the
							// text. Only this case builds effect data and counts toward
							// total_chara_count.
							if(is_target_level_ok
							   && is_support_level_ok == true)
							{
								MasterSkillLevelUpData skill_levelup_data = 
								GameSystem.instance.master_data_service.masterSkillLevelUps[target_character_support_data.skillLevelId];
								MasterSkillData skill_data = 
								GameSystem.instance.master_data_service.masterSkills[skill_levelup_data.skillId];

								cheer_effect = skill_data.skillName;

								// targetParameters 0, 1 and 2 select attack, defence and agility
								// and become type 0 with numeric before/after values; any other
								// value becomes type 1, holding only the skill name in a string
								// array.
								if(skill_data.targetParameters == 0
								   || skill_data.targetParameters == 1
								   || skill_data.targetParameters == 2) 
								{
									support_effect_data.support_type_ = 0;
									
									WebClient.Struct.WeaponInfo weapon_info = null;
									WebClient.Struct.CostumeInfo costume_info = null;

									// Equipment for the stat calculation: id 25 uses the weapon
									// and costume set on this main-team slot, while other
									// characters use their own equipped ids.
									foreach(WebClient.Struct.WeaponInfo weapon_data in support_character.weaponList)
									{
                                        if (support_character.characterId == 25)
                                        {
										    if(weapon_data.id == main_team_data.weapon_id_)
										    {
											    weapon_info = weapon_data;
										    }
									    }
                                        else
                                        {
                                            if (weapon_data.id == support_character.equipWeaponId)
                                            {
                                                weapon_info = weapon_data;
                                            }
                                        }
									}

									foreach(WebClient.Struct.CostumeInfo costume_data in support_character.costumeList)
									{
                                        if (support_character.characterId == 25)
                                        {
									        if(costume_data.id == main_team_data.costume_id_)
									        {
										        costume_info = costume_data;
									        }
                                        }
                                        else
                                        {
                                            if (costume_data.id == support_character.equipCostumeId)
                                            {
                                                costume_info = costume_data;
                                            }

                                        }
									}

									int before_atk = 0;
									int before_def = 0;
									int before_agi = 0;
									SupportEffectData.SupportTargetCharacterParameter support_param = new SupportEffectData.SupportTargetCharacterParameter();

                                    // Base stats before the cheer bonus; id 25 again uses the
                                    // user's level in place of its own.
                                    if (support_character.characterId == 25)
                                    {
                                        before_atk = PartyCalculation.CharacterAttack(support_character.characterId, GameSystem.instance.user_parameter_.user_data_.userLevel, weapon_info.id, weapon_info.level);
                                        before_def = PartyCalculation.CharacterDefence(support_character.characterId, GameSystem.instance.user_parameter_.user_data_.userLevel, costume_info.id, costume_info.level);
                                        before_agi = PartyCalculation.CharacterAgility(support_character.characterId, GameSystem.instance.user_parameter_.user_data_.userLevel, costume_info.id, costume_info.level);
                                    }
                                    else
                                    {
									    before_atk = PartyCalculation.CharacterAttack(support_character.characterId, support_character.level, weapon_info.id, weapon_info.level);
									    before_def = PartyCalculation.CharacterDefence(support_character.characterId, support_character.level, costume_info.id, costume_info.level);
									    before_agi = PartyCalculation.CharacterAgility(support_character.characterId, support_character.level, costume_info.id, costume_info.level);
                                    }

                                    support_param.before_atk_ = before_atk;
                                    support_param.before_def_ = before_def;
                                    support_param.before_agi_ = before_agi;

                                    // Only the parameter selected by targetParameters gets a
                                    // bonus; the others get 0. With before_atk 1000, multiplPoint
                                    // 1.15 and targetParameters 0: RoundToInt(1150) - 1000 = 150,
                                    // so after_atk is 1150 while def and agi stay unchanged.
                                    support_param.after_plus_atk_ = (skill_data.targetParameters == 0)
                                        ? Mathf.RoundToInt(before_atk * skill_levelup_data.multiplPoint) - before_atk : 0;
                                    support_param.after_plus_def_ = (skill_data.targetParameters == 1)
                                        ? Mathf.RoundToInt(before_def * skill_levelup_data.multiplPoint) - before_def : 0;
                                    support_param.after_plus_agi_ = (skill_data.targetParameters == 2)
                                        ? Mathf.RoundToInt(before_agi * skill_levelup_data.multiplPoint) - before_agi : 0;

                                    support_param.after_atk_ = before_atk + support_param.after_plus_atk_; 
                                    support_param.after_def_ = before_def + support_param.after_plus_def_;
                                    support_param.after_agi_ = before_agi + support_param.after_plus_agi_;

									support_effect_data.param_ = support_param;
								}
								else
								{
									support_effect_data.support_type_ = 1;
									List<string> list = new List<string> ();
									list.Add (cheer_effect);
									support_effect_data.param_ = list.ToArray ();
								}

								is_cheer_effect = true;
								total_chara_count++;

							}
							else if(is_target_level_ok)
							{
                                // Only the characterId side meets its level, so the text names the
                                // characterIdSupport character and needLevelSupport. For id 25
                                // this is shown regardless of enabled; other characters with
                                // enabled 0 get the fixed unknown-info message.
                                if (support_character.characterId == 25)
                                {
                                    MasterCharacterData support_data = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                    cheer_effect += support_data.characterFirstName + "親愛Lv." + target_character_support_data.needLevelSupport +"必要";
                                }
                                else
								{
									if(support_character.enabled == 0)
									{
										cheer_effect = "未加入のため情報不明";
									}
									else
                                	{
                                        MasterCharacterData support_data = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                        cheer_effect = support_data.characterFirstName + "親愛Lv." + target_character_support_data.needLevelSupport + "必要";
                                	}
								}
							}
							else if(is_support_level_ok)
							{
								// Only the characterIdSupport side meets its level, so the text
								// names the characterId character and needLevel, unless that
								// character is not enabled.
								if(target_character.enabled == 0)
								{
									cheer_effect = "未加入のため情報不明";
								}
								else
								{
                                    MasterCharacterData target_data = GameSystem.instance.master_data_service.masterCharacters[target_character.characterId];
                                    cheer_effect += target_data.characterFirstName + "親愛Lv." + target_character_support_data.needLevel + "必要";
								}
							}
							else
							{
								// Neither level met: one line per character with its required
								// level, or the unknown-info message if the characterId character
								// is not enabled.
								if(target_character.enabled == 0)
								{
									cheer_effect = "未加入のため情報不明";
								}
								else
								{
                                    MasterCharacterData target_data = GameSystem.instance.master_data_service.masterCharacters[target_character.characterId];
                                    cheer_effect = target_data.characterFirstName + "親愛Lv." + target_character_support_data.needLevel + "必要\n";
                                    MasterCharacterData support_data = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                    cheer_effect += support_data.characterFirstName + "親愛Lv." + target_character_support_data.needLevelSupport + "必要";
								}
							}
						}
						else
						{
							// No master entry for this member: the unknown-info message if the
							// cheer character is not enabled, otherwise the text saying there is
							// no cheer effect.
							if(support_chara.enabled == 0)
							{
								cheer_effect = "未加入のため情報不明";
							}
							else
							{
								cheer_effect = "応援効果がありません。";
							}
						}

						// Rows in this window pass _open as their tap handler, so an active row
						// opens the effect window with its data.
						cheer_target_item.setCheerData (chara_id, cheer_effect, is_cheer_effect, support_effect_data, _open);
						cheer_skill_info_item.reposition ();
						cheer_skill_info_item.addItem (select_window);
                    }

					// The hidden-row case gets the removal title; otherwise the member title is
					// used, with a tap hint appended once at least one row has an active effect.
					if(target_id_ == 0 && before_chara_id_ != 0)
					{
						cheer_skill_info_item.setWindowTitle ("応援メンバーからはずす");
					}
					else
					{
						string window_title = "メンバーの中で応援できるキャラクター";

						if(total_chara_count > 0)
						{
							window_title += "\n(※応援対象キャラをタップで詳細を確認)";
						}

						cheer_skill_info_item.setWindowTitle(window_title);
					}
                }
                else
                {
                    // Later windows list master entries in pages of six.
                    cheer_skill_info_item.setWindowTitle("応援できるキャラクター");

					// Full pages take 6 entries and the last partial page takes the rest. With 13
					// entries, window 3 has 3 * 6 = 18 > 13, so it takes 13 - 12 = 1. With 12
					// entries, window 2 has 12 > 12 false, so it takes 6.
					int item_cnt = max_cheer_chara_info_item_count_;

					if(cell_cnt * max_cheer_chara_info_item_count_ > support_data_list.Count)
					{
						item_cnt = support_data_list.Count - (cell_cnt - 1) * max_cheer_chara_info_item_count_;
					}

					// Window n starts at entry (n - 1) * 6, since window 0 holds no master
					// entries.
					int chara_list_index = (cell_cnt - 1) * max_cheer_chara_info_item_count_;

                    for (int create_item_cnt = 0; create_item_cnt < item_cnt; ++create_item_cnt)
                    {
                        MasterCharacterSupportData support_data = support_data_list[chara_list_index + create_item_cnt];
						WebClient.Struct.Character target_character = null;
						WebClient.Struct.Character support_character = null;
						bool is_target_level_ok = false;
						bool is_support_level_ok = false;
						string cheer_effect = string.Empty;

						foreach(WebClient.Struct.Character character in character_list_)
						{
							if(character.characterId == support_data.characterId)
							{
								if(character.level >= support_data.needLevel)
								{
									is_target_level_ok = true;
								}

								target_character = character;
							}

							if(character.characterId == support_data.characterIdSupport)
							{
                                if (character.characterId == 25)
                                {
                                    if(GameSystem.instance.user_parameter_.user_data_.userLevel >= support_data.needLevelSupport)
                                    {
									    is_support_level_ok = true;
								    }
                                }
                                else
                                {
                                    if (character.level >= support_data.needLevelSupport)
                                    {
                                        is_support_level_ok = true;
                                    }
								}

								support_character = character;
							}

							if((target_character != null) 
							   && (support_character != null))
							{
								break;
							}
						}

						// Entries whose characterIdSupport is not in character_list_ get no row,
						// so a page can show fewer than item_cnt rows.
						if(support_character == null)
						{
							continue;
						}

                        Transform select_window = info_item_spawn_pool_.Spawn(cheer_chara_info_item_prefab_.name);
						CheerTargetItem cheer_target_item = select_window.GetComponent<CheerTargetItem>();

						bool is_cheer_effect = false;

						// Same level cases as the team window, but an active entry shows only the
						// skill name and no effect data is built.
						if(is_target_level_ok == true
						   && is_support_level_ok == true)
						{
							MasterSkillLevelUpData skill_levelup_data = 
							GameSystem.instance.master_data_service.masterSkillLevelUps[support_data.skillLevelId];
							MasterSkillData skill_data = 
							GameSystem.instance.master_data_service.masterSkills[skill_levelup_data.skillId];

							cheer_effect = skill_data.skillName;

							is_cheer_effect = true;
						}
						else if(is_target_level_ok)
						{

                            if (support_character.characterId == 25)
                            {
                                MasterCharacterData support_data_I = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                cheer_effect += support_data_I.characterFirstName + "親愛Lv." + support_data.needLevelSupport + "必要";
                            }
                            else
							{
								if(support_character.enabled == 0)
								{
									cheer_effect = "未加入のため情報不明";
								}
								else
                            	{
                                    MasterCharacterData support_data_I = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                    cheer_effect += support_data_I.characterFirstName + "親愛Lv." + support_data.needLevelSupport + "必要";
                            	}
							}

						}
						else if(is_support_level_ok)
						{
							if(target_character.enabled == 0)
							{
								cheer_effect = "未加入のため情報不明";
							}
							else
							{
                                MasterCharacterData target_data = GameSystem.instance.master_data_service.masterCharacters[target_character.characterId];
                                cheer_effect += target_data.characterFirstName + "親愛Lv." + support_data.needLevel + "必要";
							}
						}
						else
						{
							// Neither level met. When characterIdSupport is 25, both requirements
							// are always shown; otherwise the enabled check is on the
							// characterIdSupport character, while the team window checks the
							// characterId one.
							if(support_character.characterId == 25)
							{
								MasterCharacterData target_data = GameSystem.instance.master_data_service.masterCharacters[target_character.characterId];
                                cheer_effect = target_data.characterFirstName + "親愛Lv." + support_data.needLevel + "必要\n";
                                MasterCharacterData support_data_II = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                cheer_effect += support_data_II.characterFirstName + "親愛Lv." + support_data.needLevelSupport + "必要";
							}
							else
							{
								if (support_character.enabled == 0)
								{
									cheer_effect = "未加入のため情報不明";
								}
								else
								{
                                    MasterCharacterData target_data = GameSystem.instance.master_data_service.masterCharacters[target_character.characterId];
                                    cheer_effect = target_data.characterFirstName + "親愛Lv." + support_data.needLevel + "必要\n";
                                    MasterCharacterData support_data_II = GameSystem.instance.master_data_service.masterCharacters[support_character.characterId];
                                    cheer_effect += support_data_II.characterFirstName + "親愛Lv." + support_data.needLevelSupport + "必要";
                                }
							}
						}

						// Rows here get no effect data and no tap handler, so tapping them does
						// nothing; the icon is the characterIdSupport character.
						cheer_target_item.setCheerData(support_data.characterIdSupport, cheer_effect, is_cheer_effect, null, null);
                        cheer_skill_info_item.addItem(select_window);
                        cheer_skill_info_item.reposition();
                    }
                }

                cheer_info_item_list_.Add(cheer_skill_info_item);
            }

            // Called after every window exists, so the view is reset against the full set.
            cheer_info_scroll_view_.ResetPosition();
        }

        /// <summary>
        /// Fills the character grid. When a target is set, a leading item with no character data is
        /// added first. Every character except id 25 follows in list order, tagged Main or Support
        /// by the current party.
        /// </summary>
        private void _createCharacterList()
        {
            if (target_id_ != 0)
            {
                Transform item = item_spawn_pool_.Spawn(cheer_chara_item_prefab_.transform);
                cheer_chara_item_continer_.AddChild(item);
                item.localScale = Vector3.one;
                CheerCharacterItem cheer_item = item.GetComponent<CheerCharacterItem>();
                cheer_item.setCharaData(null, CharacterItemBase.AssignType.None, null, _longTapEvent);
                cheer_item_list_.Add(cheer_item);
            }

            for (int chara_cnt = 0; chara_cnt < character_list_.Count; ++chara_cnt)
            {
                int character_id = character_list_[chara_cnt].characterId;

                if (character_id == 25)
                {
                    continue;
                }

                Transform item = item_spawn_pool_.Spawn(cheer_chara_item_prefab_.transform);
                cheer_chara_item_continer_.AddChild(item);
                item.localScale = Vector3.one;
                CharacterItemBase.AssignType assign_type = CharacterItemBase.AssignType.None;

                // Support membership is checked last, so a character found in both arrays ends up
                // tagged Support. Both loops read every slot, so each array element must be
                // non-null.
                foreach (PartyData.MainTeam main_team in team_data_.main_team_)
                {
                    if (character_id == main_team.character_id_)
                    {
                        assign_type = CharacterItemBase.AssignType.Main;
                    }
                }

                foreach (PartyData.SupportTeam supporter_team in team_data_.support_team_)
                {
                    if (supporter_team.support_character_id_ == character_id)
                    {
                        assign_type = CharacterItemBase.AssignType.Support;
                    }
                }

                CheerCharacterItem cheer_item = item.GetComponent<CheerCharacterItem>();
                cheer_item.setCharaData(character_list_[chara_cnt], assign_type, null, _longTapEvent);
                cheer_item_list_.Add(cheer_item);
            }

            chara_scroll_view_.ResetPosition();
        }

        /// <summary>
        /// Selection path: hands the character to update_event_, plays the select sound and tears
        /// down with _close. update_event_ must be set. Unlike close, this path neither runs
        /// end_callback_ nor resets the back key.
        /// </summary>
        private void _updateCharacter(WebClient.Struct.Character in_character)
        {
            WebClient.Struct.Character chara_item = in_character;
            update_event_(chara_item);
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            _close();
        }

        /// <summary>
        /// Tap handler for active team rows: shows the support effect window for the row's data.
        /// The callback given to open points the back key at close again.
        /// </summary>
        private void _open(SupportEffectData in_data)
        {
            support_effect_window_manager_.setSupportEffect(in_data);
            support_effect_window_manager_.open(() =>
                {
                    GameSystem.instance.android_backkey.SetEvent(close);
                });
        }

        /// <summary>
        /// Disables both scroll views while the long-tap handler runs, so drags don't move the
        /// lists. When the handler reports it is done, scrolling is re-enabled and in_callback is
        /// called. With no handler, in_callback is never called.
        /// </summary>
        private void _longTapEvent(WebClient.Struct.Character in_data, Action in_callback)
        {
            if (long_tap_event_ != null)
            {
                _setScrollEnable(false);
                long_tap_event_(in_data, () =>
                    {
                        _setScrollEnable(true);
                        in_callback();
                    });
            }
        }

        private void _setScrollEnable(bool in_enabled)
        {
            chara_scroll_view_.enabled = in_enabled;
            cheer_info_scroll_view_.enabled = in_enabled;
        }

        #region Unity
        /// <summary>
        /// Creates each pool once, named after its prefab and with that prefab registered. The info
        /// item pool is later spawned by prefab name, the other two by prefab transform.
        /// </summary>
        private void Awake()
        {
            if (null == item_spawn_pool_)
            {
                item_spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(cheer_chara_item_prefab_.name);
                item_spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(cheer_chara_item_prefab_.transform));
            }

            if (null == info_window_spawn_pool_)
            {
                info_window_spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(cheer_chara_info_prefab_.name);
                info_window_spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(cheer_chara_info_prefab_.transform));
            }

            if (null == info_item_spawn_pool_)
            {
                info_item_spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(cheer_chara_info_item_prefab_.name);
                info_item_spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(cheer_chara_info_item_prefab_.transform));
            }
        }
        #endregion

        /// <summary>
        /// Delegates for the selection and long-tap callbacks; a long-tap handler must call
        /// in_callback to turn scrolling back on.
        /// </summary>
        public  delegate    void UpdateEventDelegate(WebClient.Struct.Character in_character_data);
        public  delegate    void LongTapEventDelegate(WebClient.Struct.Character in_character_data, Action in_callback);
    }
}
