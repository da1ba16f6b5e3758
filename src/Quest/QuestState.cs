/*
 * Runs the quest screen as a state machine. On start it fades in, then enters the tutorial
 * initialize state or, for a normal user, subscribes the AP, AP-recovery-time and EX update
 * handlers and enters the regular initialize state. The helpers here let the states animate the
 * user's 3D character, play voices and ADV message files, show the home, relief and gacha buttons,
 * and recompute AP after a level-up. Most helpers read m_cos_data_ for the character's alphabet
 * name or costume controller, so it must be set before they run. Message files must be loaded with
 * AdvFileLoad or AddAdvFileLoad before AdvPlay or ChoicesLoad read them, and results come back
 * through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using WebClient;
using WebClient.API;

namespace Quest
{
    public partial class QuestState : StateMachineBase<QuestState>
    {
        [SerializeField] private QuestCharaModelLoder _QuestCharaModelLoder;
        [SerializeField] private QuestPlayerInfo _QuestPlayerInfo;
        [SerializeField] private QuestInfo _QuestInfo;
        [SerializeField] private GameObject _TapCollider;
        [SerializeField] private GameObject _SkipTapCollider;

        [SerializeField] private Adventure.MessageDataLoader _MessageDataLoader;
        [SerializeField] private Adventure.MessagePlayer _MessagePlayer;
        [SerializeField] private QuestFade _QuestFade;
        [SerializeField] private QuestEventLogo _EventLogo;
        [SerializeField] private Transform _3DCameraRoot;

        [SerializeField] private QuestEncountProd _EncountProd;
        [SerializeField] private QuestClearProd _ClearProd;

        [SerializeField] private QuestBattleInfo _BattleInfo;
        [SerializeField] private QuestUserInfo _UserInfo;
        [SerializeField] private QuestItemRewordPopup _RewordPopUp;

        [SerializeField] private QuestChangeBackground _ChangeBackground;
        [SerializeField] private QuestFriendMessage _FriendMessage;
        [SerializeField] private QuestFriendParameter _FriendParameter;
        [SerializeField] private QuestTeamInfo _TeamInfo;

        [SerializeField] private GameObject _HomeButton;
        /// <summary>
        /// Message shown in the confirmation popup that HomeButtonEvent opens before leaving for
        /// the home menu.
        /// </summary>
        [SerializeField][TextArea] private string _HomeBackText = string.Empty;

        [SerializeField] private QuestSaveDataObject _QuestSaveDataObject;
        [SerializeField] private QuestCharaModelCamera _CharaModelCamera;

        [SerializeField] private Transform _OverDriveTutorialPopup;

        /// <summary>
        /// Public read, private write; other parts of this partial class can set it, but no code
        /// here does.
        /// </summary>
        public int RaidTimer { get; private set; }

        [SerializeField] private Transform _2DRoot;
        [SerializeField] private UIButton _DeckSelectButton;
        [SerializeField] private QuestNadeEffect _QuestNadeEffect;

        [SerializeField] private ButtonConponent _ButtonComponent = new ButtonConponent();
        [SerializeField] private BaseEventComponent _BaseEventComponent = new BaseEventComponent();
        [SerializeField] private TalkEventComponent _TalkEventComponent = new TalkEventComponent();
        [SerializeField] private ChoiceEventComponent _ChoiceEventComponent = new ChoiceEventComponent();
        [SerializeField] private StrokeEventComponent _StrokeEventComponent = new StrokeEventComponent();
        [SerializeField] private ChanceZoneEventComponent _ChanceZoneEventComponent = new ChanceZoneEventComponent();
        [SerializeField] private FriendRequestEventComponent _FriendRequestEventComponent = new FriendRequestEventComponent();
        [SerializeField] private BossEventComponent _BossEventComponent = new BossEventComponent();
        [SerializeField] private List<QuestTutorialData> _QuestTutorialDataList = new List<QuestTutorialData>();
        [SerializeField] private RaidBossComponent _RaidBossComponent = new RaidBossComponent();

        [SerializeField] private QuestCharaAnimData _AnimData;
        /// <summary>
        /// Serialized value with a default of 1.5, so the Inspector value takes precedence over
        /// this initializer.
        /// </summary>
        [SerializeField] private float _BossInfoProdTime = 1.5f;
        [SerializeField] private bool is_debug_api_;
        [SerializeField] private int choice_debug_index;
        [SerializeField] private string quest_next_debug_json_;

        /// <summary>
        /// Animator of the main character; CroutineAnim polls its layer 0 transition info, so it
        /// must be assigned before any forced animation waits on it.
        /// </summary>
        private Animator body_animator_;
        private Adventure.AdventureSystem adventure_system_;
        /// <summary>
        /// Last state name given to the main character's animator, compared by CroutineAnim to
        /// decide whether it needs to wait for the transition.
        /// </summary>
        private string prev_state_name_ = string.Empty;
        /// <summary>
        /// Same role as prev_state_name_, but for the other characters driven through
        /// ForceUserCharaAnimation and CoroutineOtherAnim.
        /// </summary>
        private string other_prev_state_name_ = string.Empty;

        private QuestDummyData current_quest_data_;
        public QuestDummyData CurrentQuestData
        {
            get { return current_quest_data_; }
        }

        /// <summary>
        /// Costume record of the quest's character; its characterId picks the voice and message
        /// sheet names and its costumeId picks the character controller.
        /// </summary>
        private MasterCharacterCostumeData m_cos_data_;
        private questNextRespons.randomEventData random_event_data_;
        private QuestTutorialData tutorial_data_;
        private questNextRespons.questStatusesData statuses_data_;
        private List<questNextRespons.rewardData> reward_data_;
        [System.NonSerialized]
        public QuestTutorialData.TutorialType tutorial_type_ = QuestTutorialData.TutorialType.none;
        private List<int> episode_list_;
        private MasterQuestSetData m_set_data_;
        private MasterQuestStageData m_stage_data_;
        private UserParameter user_param_;

        /// <summary>
        /// Turns already processed, compared with the turn span in SetLevelUpAP to refund AP for
        /// turns not yet played.
        /// </summary>
        private int current_turn_;
        private bool is_friend_through_;
        private bool is_encount_message_;
        private bool is_skip_;
        private bool is_friend_encount_skip_;
        private Action home_click_event_;
        private Action home_cancel_event_;

        /// <summary>
        /// Static, so one value is shared by every QuestState and lasts across scene loads until
        /// something overwrites it.
        /// </summary>
        public static QuestSaveDataObject temp_save_quest_data;

        private WebClient.Struct.TreasureBox treasure_box_;

        private UIAtlas battle_chara_icon_atlas;
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            Debug.Log("<color=red> ### QuestState ###</color>");

            // A zero-duration fade-in, so the screen starts in its faded state at once, before the
            // first state runs.
            _QuestFade.FadeIn(0.0f);

            // Tutorial users get their own initial state and no AP or EX event handlers.
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                SetState<QuestTutorialStateInitialize>();
            }
            else
            {
                // These handlers keep the user info panel's AP, recovery timer and EX in step with
                // the shared user parameters; OnDestroy removes them.
                GameSystem.instance.user_parameter_.APUpdateEvent += ApConsum;
                GameSystem.instance.user_parameter_.APRecoverTimeUpdateEvent += _UserInfo.ApTimer;
                GameSystem.instance.user_parameter_.EXUpdateEvent += ExConsum;
                SetState<QuestStateInitialize>();
            }

            base.Start();
        }

        protected override void OnDestroy()
        {
            // The handlers are removed even on the tutorial path; removing a delegate that was
            // never added has no effect.
            GameSystem.instance.user_parameter_.APUpdateEvent -= ApConsum;
            GameSystem.instance.user_parameter_.APRecoverTimeUpdateEvent -= _UserInfo.ApTimer;
            GameSystem.instance.user_parameter_.EXUpdateEvent -= ExConsum;

            // Needs m_cos_data_ to be set; if it is still null when the object is destroyed this
            // line throws and the remaining cleanup is skipped.
            string alpha = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;

            // Unloads the two cue sheets named after the character's alphabet name, for example
            // "abc_quest_voice" and "abc_common_voice" when that name is "abc".
            GameSystem.instance.cri_manager.UnloadACB(alpha + "_quest_voice");
            GameSystem.instance.cri_manager.UnloadACB(alpha + "_common_voice");

            _QuestCharaModelLoder.GetPatChara.ReleaseNadeSE();

            // Clears the shared item window's close callback so it no longer points back into this
            // destroyed screen.
            GameSystem.instance.item_consum_window.CloseEvent = null;

            base.OnDestroy();
        }

        public void PlayCommonSE(string cue_name)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", cue_name);
        }

        /// <summary>
        /// The cue sheet is the alphabet name plus "_quest_voice" and the cue is the alphabet name
        /// plus voice_name, so a name of "abc" and voice "_01" play cue "abc_01".
        /// </summary>
        public void PlayVoice(string voice_name)
        {
            string alpha = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;

            GameSystem.instance.cri_manager.PlayVoice(alpha + "_quest_voice", alpha + voice_name);
        }

        /// <summary>
        /// Same naming as the other overload, but the character is picked by the given master
        /// character id instead of m_cos_data_.
        /// </summary>
        public void PlayVoice(int id, string voice_name)
        {
            string alpha = GameSystem.instance.master_data_service.masterCharacters[id].alphabetName;

            GameSystem.instance.cri_manager.PlayVoice(alpha + "_quest_voice", alpha + voice_name);
        }

        #region キャラアニメーション
        #region シンプル
        /// <summary>
        /// Sets the eye target first, then turns eye tracking on, on the controller for the current
        /// costume.
        /// </summary>
        public void CharaEyeLookAt(Transform target)
        {
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).SetEyeTarget(target);
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).LookEyeTarget(true, false);
        }

        /// <summary>
        /// Clears the target and turns eye tracking off, undoing CharaEyeLookAt.
        /// </summary>
        public void CharaNoLookAt()
        {
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).SetEyeTarget(null);
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).LookEyeTarget(false, false);
        }


        /// <summary>
        /// Cross-fades another loaded character, chosen by costume id, into a_name; in the fade
        /// callback it records the state name and starts CoroutineOtherAnim, which calls end_ev
        /// when the wait ends.
        /// </summary>
        public void ForceUserCharaAnimation(int cos_id, string a_name, float time = 0.1f, Action end_ev = null)
        {
            _QuestCharaModelLoder.GetOtherCharaController(cos_id).CrossFade(a_name, time, float.NegativeInfinity, () =>
            {
                other_prev_state_name_ = name;

                StartCoroutine(CoroutineOtherAnim(cos_id, name, () =>
                {
                    if (end_ev != null)
                    {
                        end_ev();
                    }
                }));
            });
        }

        /// <summary>
        /// Sets the face and mouth from the enum values before the cross-fade, and once the
        /// animation wait completes sets them back to the codes 1000 and 3002 before calling
        /// end_ev.
        /// </summary>
        public void ForceUserCharaAnimation(int cos_id, string a_name, FaceAnim face, MouthAnim mouth, float time = 0.1f, Action end_ev = null)
        {
            int face_num = (int)face;

            // Face and mouth are both applied through ChangeFace, each one as its enum's integer
            // written as a string.
            _QuestCharaModelLoder.GetOtherCharaController(cos_id).ChangeFace(face_num.ToString());

            
           int mouth_num = (int)mouth;
            _QuestCharaModelLoder.GetOtherCharaController(cos_id).ChangeFace(mouth_num.ToString());

            _QuestCharaModelLoder.GetOtherCharaController(cos_id).CrossFade(a_name, time, float.NegativeInfinity, () =>
            {
                other_prev_state_name_ = name;

                StartCoroutine(CoroutineOtherAnim(cos_id, name, () =>
                {
                    face_num = 1000;
                    _QuestCharaModelLoder.GetOtherCharaController(cos_id).ChangeFace(face_num.ToString());

                    mouth_num = 3002;
                    _QuestCharaModelLoder.GetOtherCharaController(cos_id).ChangeFace(mouth_num.ToString());

                    if (end_ev != null)
                    {
                        end_ev();
                    }
                }));
            });
        }

        /// <summary>
        /// Cross-fades the main character into a_name, records the state name in prev_state_name_,
        /// and runs end_ev after CroutineAnim finishes waiting.
        /// </summary>
        public void ForceCharAnimation(string a_name, float time = 0.1f, Action end_ev = null)
        {
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).CrossFade(a_name, time, float.NegativeInfinity, () =>
            {
                prev_state_name_ = name;

                StartCoroutine(CroutineAnim(name, () =>
                {
                    if(end_ev != null)
                    {
                        end_ev();
                    }
                }));
            });
        }
        #endregion
        #region 選択時用
        /// <summary>
        /// Plain cross-fade with an empty callback, so nothing happens when the fade finishes.
        /// </summary>
        public void CharaChoiceAnimation(string a_name, float time = 0.1f)
        {
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).CrossFade(a_name, time, float.NegativeInfinity, () =>
            {
            });
        }

        /// <summary>
        /// Turns the eyes toward the camera root or off, looks the animation up in _AnimData,
        /// cross-fades to it, and after the wait resets the face (when face is true and is_none_ is
        /// false) and turns eye tracking off.
        /// </summary>
        public void CharaChoiceAnimation(string c_name, string a_name, bool eye_look, bool face = true, float time = 0.1f)
        {
            if (eye_look)
            {
                CharaEyeLookAt(_3DCameraRoot);
            }
            else
            {
                CharaNoLookAt();
            }

            // The lookup matches anim_name_ against a_name, so nest_state ends up equal to a_name;
            // if either Find gets no match it returns null and the member access throws.
            AnimName anim = _AnimData.chara_anim_data_.Find((c) => { return c.chara_name_ == c_name; }).anim_name_list_.Find((c) => { return c.anim_name_ == a_name; });
            string nest_state = anim.anim_name_;

            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).CrossFade(a_name, time, float.NegativeInfinity, () =>
            {
                StartCoroutine(CroutineAnim(nest_state, () =>
                {
                    if (face && !is_none_)
                    {
                        CharaFaceAnimation(FaceAnim.Normal, MouthAnim.NormalClose);
                    }

                    CharaNoLookAt();
                }));
            });

            // Runs right after CrossFade is called, so prev_state_name_ changes whether or not the
            // fade callback has fired yet.
            prev_state_name_ = nest_state;
        }

        /// <summary>
        /// Loops the animation with the same 0.1 second fade and no completion callback.
        /// </summary>
        public void CharaAnimationLoop(string a_name, bool eye_look)
        {
            if (eye_look)
            {
                CharaEyeLookAt(_3DCameraRoot);
            }
            else
            {
                CharaNoLookAt();
            }

            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).CrossFade(a_name, 0.1f, float.NegativeInfinity, null);
        }

        /// <summary>
        /// Same as the other loop overload, except that it passes 0.1 as CrossFade's third argument
        /// and hands end_ev to the fade.
        /// </summary>
        public void CharaAnimationLoop(string a_name, bool eye_look, Action end_ev)
        {
            if (eye_look)
            {
                CharaEyeLookAt(_3DCameraRoot);
            }
            else
            {
                CharaNoLookAt();
            }

            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).CrossFade(a_name, 0.1f, 0.1f, end_ev);
        }
        #endregion
        #region 顔アニメーション
        /// <summary>
        /// Face and mouth both go through ChangeFace, each as its enum's integer written as a
        /// string.
        /// </summary>
        public void CharaFaceAnimation(FaceAnim f_anim, MouthAnim m_anim)
        {
            int f_num = (int)f_anim;
            int m_num = (int)m_anim;

            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).ChangeFace(f_num.ToString());
            _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).ChangeFace(m_num.ToString());
        }
        #endregion

        #region コルーチン
        /// <summary>
        /// When state_name differs from prev_state_name_, waits frame by frame (longer while the
        /// layer 0 transition still matches state_name) until the transition matches
        /// prev_state_name_; when they are equal, ev runs in the same frame with no yield.
        /// </summary>
        private IEnumerator CroutineAnim(string state_name, Action ev)
        {
            if (!prev_state_name_.Equals(state_name))
            {
                while (!body_animator_.GetAnimatorTransitionInfo(0).IsName(prev_state_name_))
                {
                    while (body_animator_.GetAnimatorTransitionInfo(0).IsName(state_name))
                    {
                        yield return null;
                    }
                    yield return null;
                }
            }

            ev();
        }

        /// <summary>
        /// Same wait as CroutineAnim, but on the animator of the character with costume id cos_id,
        /// compared with other_prev_state_name_.
        /// </summary>
        private IEnumerator CoroutineOtherAnim(int cos_id, string state_name, Action ev) 
        {
            if (!other_prev_state_name_.Equals(state_name))
            {
                while (!_QuestCharaModelLoder.GetOtherAnimator(cos_id).GetAnimatorTransitionInfo(0).IsName(other_prev_state_name_))
                {
                    while (_QuestCharaModelLoder.GetOtherAnimator(cos_id).GetAnimatorTransitionInfo(0).IsName(state_name))
                    {
                        yield return null;
                    }
                    yield return null;
                }
            }

            ev();
        }
        #endregion
        #endregion

        #region フルスク用 キャッシュデータ取得

        /// <summary>
        /// ロード中のキャラのボイスシートを読み込む
        /// </summary>
        /// <param name="end_ev"></param>
        private void VoiceLoad(Action end_ev)
        {
            // One entry per cue sheet; each is loaded as the alphabet name, an underscore and the
            // entry.
            string[] v_names = new string[] { "02_00020" };

            string alpha = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;

            for (int i = 0; i < v_names.Length; i++)
            {
                GameSystem.instance.cri_manager.LoadACB(alpha + "_" + v_names[i]);
            }

            // end_ev runs straight after the loads are requested, in the same call and without
            // waiting.
            if (end_ev != null)
            {
                end_ev();
            }
        }

        /// <summary>
        /// Advのあるキャラが喋る用のシート
        /// </summary>
        /// <param name="end_ev"></param>
        private void AdvFileLoad(Action end_ev)
        {
            // Builds one message file name per prefix as "quest_message_" + prefix + alphabet
            // name, for example "quest_message_encount_abc" for a character named "abc", then
            // loads the seven files in order.
            string file_name = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;
            string quest_message = "quest_message_";

            string[] f_names = new string[]
            {
                "encount_","drive_encount_","oneword_"
                ,"nade_begin_","nade_half_","nade_failure_","nade_success_"
            };

            List<string> f_list = new List<string>();
            f_list.AddRange(f_names);


            string[] t = new string[f_list.Count];
            for (int i = 0; i < f_list.Count; i++)
            {
                t[i] = quest_message + f_list[i] + file_name;
            }

            StartCoroutine(ADVDataLoder(t, () =>
            {
                if (end_ev != null)
                {
                    end_ev();
                }
            }));
        }

        /// <summary>
        /// Same naming as AdvFileLoad, but for the prefixes the caller passes in; an empty array
        /// loads nothing and end_ev still runs once the coroutine starts.
        /// </summary>
        private void AddAdvFileLoad(string[] f_name, Action end_ev)
        {
            string file_name = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;
            string quest_message = "quest_message_";

            string[] f_names = f_name;

            List<string> f_list = new List<string>();
            f_list.AddRange(f_names);


            string[] t = new string[f_list.Count];
            for (int i = 0; i < f_list.Count; i++)
            {
                t[i] = quest_message + f_list[i] + file_name;
            }

            StartCoroutine(ADVDataLoder(t, () =>
            {
                if (end_ev != null)
                {
                    end_ev();
                }
            }));
        }

        /// <summary>
        /// Plays with lip sync off; the other overload takes an explicit lip flag.
        /// </summary>
        private void AdvPlay(string f_name, int index = 0, bool auto = true, bool skip = true, float time = 2.3f)
        {
            StartCoroutine(AdvPlayer(f_name, index, auto, skip, false, time));
        }

        private void AdvPlay(string f_name, int index = 0, bool auto = true, bool skip = true, bool lip = true, float time = 2.3f)
        {
            StartCoroutine(AdvPlayer(f_name, index, auto, skip, lip, time));
        }

        /// <summary>
        /// Lip sync is always turned on here whatever lip was passed; face and mouth are applied
        /// only when they are non-empty, before playback starts.
        /// </summary>
        private void AdvPlayInFacial(string f_name, int index = 0, bool auto = true, bool skip = true, bool lip = true, string a_name = "", string face = "", string mouth = "", float time = 2.3f)
        {
            lip = true;

            if (!string.IsNullOrEmpty(face))
            {
                _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).ChangeFace(face);
            }

            if (!string.IsNullOrEmpty(mouth))
            {
                _QuestCharaModelLoder.GetCharaController(m_cos_data_.costumeId).ChangeFace(mouth);
            }

            StartCoroutine(AdvPlayer(f_name, index, auto, skip, lip, time));
        }

        /// <summary>
        /// Loads the four choice texts for the given choice index into the choice component, then
        /// calls end_ev.
        /// </summary>
        private void ChoicesLoad(int index, Action end_ev)
        {
            StartCoroutine(ChoiceDataLoad(index, end_ev));
        }

        /// <summary>
        /// Calls end_ev once the message player reports it is no longer playing, possibly on a
        /// later frame.
        /// </summary>
        public void CheckADVEnd(Action end_ev)
        {
            StartCoroutine(IsADVPlayCheck(end_ev));
        }
        #endregion

        #region フルスク用 コルーチン
        /// <summary>
        /// Loads the files one after another: for each, it starts the load, waits until is_load
        /// turns true, then loads every voice cue sheet named in that file's entries, and calls
        /// loaded_end only after the last file.
        /// </summary>
        private IEnumerator ADVDataLoder(string[] file_table, Action loaded_end = null)
        {
            foreach (var f in file_table)
            {
                Debug.Log(f);
                // Each wait depends on is_load becoming true again after this call; a load that
                // never finishes leaves the coroutine waiting and loaded_end is never called.
                _MessageDataLoader.loadInAnim(string.Empty, f);
                yield return new WaitWhile(() =>
                {
                    return !_MessageDataLoader.is_load;
                });

                for (int i = 0; i < _MessageDataLoader.GetMessageData(f).param.Count; i++)
                {
                    var param = _MessageDataLoader.GetMessageData(f).param[i];
                    if (!string.IsNullOrEmpty(param.voice_sheet_))
                    {
                        GameSystem.instance.cri_manager.LoadACB(param.voice_sheet_);
                    }
                }
            }

            if (loaded_end != null)
            {
                loaded_end();
            }
        }

        private IEnumerator AdvPlayer(string f_name, int index = 0
            , bool auto = true, bool skip = true, bool lip = false, float time = 2.3f)
        {
            // Adds 0.8 seconds to the auto-advance wait, so the default of 2.3 becomes 3.1.
            time += 0.8f;

            string c_name = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;

            string f = _MessageDataLoader.CreateFileName(f_name, c_name);

            Adventure.MessageData msg_data = _MessageDataLoader.GetMessageData(f);
            Adventure.MessagePlayer.Parameter param = new Adventure.MessagePlayer.Parameter();
            if (auto)
            {
                param.auto_wait_time_ = time;
            }
            param.is_auto_mode_ = auto;
            param.is_screen_skip_ = skip;
            param.is_lip_sync_ = lip;

            param.character_list_ = new Dictionary<string, CharaController>();
            // The character is registered under its alphabet name, mapped to the user character
            // controller for the current costume.
            param.character_list_.Add(c_name, _QuestCharaModelLoder.GetUserCharaController(m_cos_data_.costumeId));

            // An index at or past the file's entry count falls back to 0; for example index 5 on a
            // 3-entry file plays from entry 0.
            if (msg_data.param.Count <= index)
            {
                index = 0;
            }
            _MessagePlayer.Play(msg_data, index, param);

            yield return null;
        }

        private IEnumerator ChoiceDataLoad(int index, Action loaded_ev = null)
        {
            string c_name = GameSystem.instance.master_data_service.masterCharacters[m_cos_data_.characterId].alphabetName;
            // The file name is built by the loader from "quest_message_select_" + index +
            // "_choice" and the character's alphabet name.
            string f_name = _MessageDataLoader.CreateFileName("quest_message_select_" + index.ToString() + "_choice", c_name);

            // Reads exactly entries 0 to 3, so a file with fewer than four entries throws; the
            // list is appended to and not cleared here.
            for (int i = 0; i < 4; i++)
            {
                _ChoiceEventComponent._ChoiceMessageList.Add(_MessageDataLoader.GetMessageData(f_name).param[i].message_);
            }

            if (loaded_ev != null)
            {
                loaded_ev();
            }

            yield return null;
        }

        /// <summary>
        /// Polls the message player's is_play each frame and runs end_ev once it is false.
        /// </summary>
        private IEnumerator IsADVPlayCheck(Action end_ev)
        {
            yield return new WaitWhile(() =>
            {
                return _MessagePlayer.is_play;
            });

            if (end_ev != null)
            {
                end_ev();
                end_ev = null;
            }
        }
        #endregion

        /// <summary>
        /// Callback run by OnEnd after the adventure system object is destroyed.
        /// </summary>
        private Action adv_end_ev_;
        private Action raid_time_show;
        /// <summary>
        /// Unsubscribes itself first, so the destroyed adventure system can no longer raise on_end
        /// into this object, then runs adv_end_ev_ if one is set.
        /// </summary>
        private void OnEnd()
        {
            adventure_system_.on_end -= OnEnd;
            Destroy(adventure_system_.gameObject);

            if (adv_end_ev_ != null)
            {
                adv_end_ev_();
            }
        }

        /// <summary>
        /// Stage data must be found first, because the quest set is looked up by that stage's
        /// questSetId.
        /// </summary>
        private void SettingMasterData(int stage_id)
        {
            Debug.Log("[" + stage_id + "]のマスターデータを取得します。");

            m_stage_data_ = GameSystem.instance.master_data_service.masterQuestStages.FindStage(stage_id);

            m_set_data_ = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(m_stage_data_.questSetId);
        }

        /// <summary>
        /// Counts as a level-up only when the level rose, needExp rose, and the user info panel
        /// also reports a level-up; all three must hold.
        /// </summary>
        private bool CheckLevelUp()
        {
            if (statuses_data_.beforeStatus.lv < statuses_data_.afterStatus.lv
                && statuses_data_.beforeStatus.needExp < statuses_data_.afterStatus.needExp
                && _UserInfo.IsLevelUp())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the level-up window from the before level to the after level; on OK the callback
        /// clears itself so it runs only once, refreshes the level display, caches the user
        /// parameters and passes the new level's maximum AP to end_ev.
        /// </summary>
        private void LevelUpWindow(Action<int> end_ev)
        {
            Debug.Log("<color=green> レベルアップ！ </color>");

            GameSystem.instance.user_levelup_root.GetUserLevelUpWindow.ok_event_callback = () =>
            {
                GameSystem.instance.user_levelup_root.GetUserLevelUpWindow.ok_event_callback = null;
                PlayCommonSE("select");
                _UserInfo.InitializeLevel(GameSystem.instance.user_parameter_.user_data_.userLevel);
                user_param_ = GameSystem.instance.user_parameter_;

                MasterUserLevelUpData level_up = GameSystem.instance.master_data_service.masterUserLevelUps[statuses_data_.afterStatus.lv];
                end_ev(level_up.userActionPointMax);
            };

            GameSystem.instance.user_levelup_root.Show(statuses_data_.beforeStatus.lv, statuses_data_.afterStatus.lv);
        }

        /// <summary>
        /// Sets AP to the server's after-AP plus, when isHalfWay is true, a refund of NeedAp for
        /// each turn of the span not yet played, capped by the new level's maximum AP.
        /// </summary>
        private void SetLevelUpAP(bool isHalfWay)
        {
            MasterUserLevelUpData level_up = GameSystem.instance.master_data_service.masterUserLevelUps[statuses_data_.afterStatus.lv];

            int is_half_way = 0;
            if (isHalfWay)
            {
                int total_turn = 0;
                // The span is taken from the normal turn counter when czPlay is 0 or less and from
                // czTurn otherwise; for example turn 3 before and 8 after gives a span of 5.
                if (statuses_data_.afterStatus.czPlay <= 0)
                {
                    total_turn = statuses_data_.afterStatus.turn - statuses_data_.beforeStatus.turn;
                }
                else
                {
                    total_turn = statuses_data_.afterStatus.czTurn - statuses_data_.beforeStatus.czTurn;
                }

                // With a span of 5, current_turn_ of 2 and NeedAp of 10, the refund is 10 times 3,
                // so 30 AP is added.
                if (current_turn_ < total_turn)
                {
                    is_half_way = NeedAp() * (total_turn - current_turn_);
                }
            }

            GameSystem.instance.user_parameter_.setAP(statuses_data_.afterStatus.ap + is_half_way, level_up.userActionPointMax);
        }

        private void ApConsum(int current, int max)
        {
            _UserInfo.SettingAp(current, max);
        }

        private void ExConsum(int current, int max)
        {
            _UserInfo.SettingEx(current, max);
        }

        /// <summary>
        /// Returns the quest set's AP cost for the stage in beforeStatus; when czPlay is 1 it
        /// scales the cost by the quest state's rate (czRank 1) or higeRate (czRank 2), read as
        /// percentages, and rounds up.
        /// </summary>
        private int NeedAp()
        {
		    int stageId = statuses_data_.beforeStatus.stageId;
            int set_id = GameSystem.instance.master_data_service.masterQuestStages.FindStage(stageId).questSetId;
            int ap = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(set_id).apCost;

            float a = 0;
            if (statuses_data_.beforeStatus.czPlay == 1)
            {
                float rate = 0;
                if (statuses_data_.beforeStatus.czRank == 1)
                {
                    rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(_QuestSaveDataObject.break_data_.eventData.eventId, _QuestSaveDataObject.break_data_.type).rate / 100.0f;
                }
                else if(statuses_data_.beforeStatus.czRank==2)
                {
                    rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(_QuestSaveDataObject.break_data_.eventData.eventId, _QuestSaveDataObject.break_data_.type).higeRate / 100.0f;
                }
                // For example apCost 10 and rate 150 gives 10 times 1.5, so 15; any czRank other
                // than 1 or 2 leaves rate 0, which makes the cost 0.
                a = Mathf.Ceil(ap * rate);
            }
            else
            {
                a = ap;
            }

            return (int)a;
        }

        /// <summary>
        /// Opens the shared error window with fixed flags and hands it the callback that reports
        /// the user's reconnect choice.
        /// </summary>
        private void ApiErrorWindow(ErrorClass error, Action<bool> re_conection)
        {
            GameSystem.instance.error_window.Open(error, false, true, re_conection);
        }

        #region ホームボタンイベント
        /// <summary>
        /// Places the button at x 720, keeping its y, activates it, binds the click handler, and
        /// slides it back to its laid-out position over 0.25 seconds.
        /// </summary>
        private void ShowHomeButton()
        {
            Vector3 a = _HomeButton.transform.localPosition;

            _HomeButton.transform.localPosition = new Vector3(720.0f, a.y, 0.0f);
            _HomeButton.SetActive(true);
            EventDelegate.Set(_HomeButton.GetComponent<UIButton>().onClick, HomeButtonEvent);

            LeanTween.moveLocal(_HomeButton.gameObject, a, 0.25f);
        }
        /// <summary>
        /// Stores the callback that HomeButtonEvent runs on tap; a value from an earlier call stays
        /// until replaced.
        /// </summary>
        private void ShowHomeButton(Action click_ev)
        {
            home_click_event_ = click_ev;
            ShowHomeButton();
        }

        /// <summary>
        /// Also stores the callback that runs when the confirmation popup is cancelled.
        /// </summary>
        private void ShowHomeButton(Action click_ev, Action cancel_ev)
        {
            home_click_event_ = click_ev;
            home_cancel_event_ = cancel_ev;
            ShowHomeButton();
        }

        private void HomeButtonEnable(bool is_enable)
        {
            _HomeButton.GetComponent<UIButton>().enabled = is_enable;
        }

        /// <summary>
        /// Deactivates the button and unbinds the click handler so a hidden button cannot fire.
        /// </summary>
        private void HideHomeButton()
        {
            _HomeButton.SetActive(false);
            EventDelegate.Remove(_HomeButton.GetComponent<UIButton>().onClick, HomeButtonEvent);
        }

        /// <summary>
        /// Unbinds itself first so repeated taps cannot open more popups; OK unloads BGM and moves
        /// to the home menu, while Cancel runs the cancel callback and binds the handler again.
        /// </summary>
        private void HomeButtonEvent()
        {
            EventDelegate.Remove(_HomeButton.GetComponent<UIButton>().onClick, HomeButtonEvent);
            PlayCommonSE("select");

            if (home_click_event_ != null)
            {
                home_click_event_();
            }

            var button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

            button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>
                (CommonPopUpWindow.ButtonType.OK, () =>
                {
                    UnloadBGM();
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }));

            button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>
                (CommonPopUpWindow.ButtonType.Cancel, () =>
                {
                    if (home_cancel_event_ != null)
                    {
                        home_cancel_event_();
                    }

                    EventDelegate.Set(_HomeButton.GetComponent<UIButton>().onClick, HomeButtonEvent);
                }));

            GameSystem.instance.common_popup_window.Open(_HomeBackText, button_list);
        }

        #endregion

        #region レイド　救援
        /// <summary>
        /// Only acts when break_data_.type is 4; the click handler, ClickRelief by default, is
        /// bound only after the window's show animation completes, so taps during it do nothing.
        /// </summary>
        private void ShowReliefWindow(Action click_ev = null)
        {
            if (_QuestSaveDataObject.break_data_.type != 4)
            {
                return;
            }

            if (click_ev == null)
            {
                click_ev = ClickRelief;
            }
            _RaidBossComponent.relief_window.gameObject.SetActive(true);
            _RaidBossComponent.relief_window.Setting(random_event_data_);
            _RaidBossComponent.relief_window.gameObject.GetComponent<Common.MenuUIBase>().showUI(() =>
            {
                _RaidBossComponent.relief_window.SetClickEvent(click_ev);
            });
        }

        /// <summary>
        /// Same type 4 guard as ShowReliefWindow; removes the click handler before the hide
        /// animation starts.
        /// </summary>
        private void HideReliefWindow()
        {
            if (_QuestSaveDataObject.break_data_.type != 4)
            {
                return;
            }

            _RaidBossComponent.relief_window.RemoveClickEvent();
            _RaidBossComponent.relief_window.gameObject.GetComponent<Common.MenuUIBase>().hideUI();
        }

        /// <summary>
        /// Moves to the relief scene, passing the current event id and type from the saved break
        /// data.
        /// </summary>
        private void GoRelief()
        {
            int event_id = _QuestSaveDataObject.break_data_.eventData.eventId;
            int type = _QuestSaveDataObject.break_data_.type;

            ReliefSettingParameter parm = new ReliefSettingParameter(event_id, type);

            GameSystem.instance.scene_manager.NextScene(SceneName.Relief, null, parm);
        }

        /// <summary>
        /// Removes the relief window's click handler first so a second tap cannot start another
        /// scene change.
        /// </summary>
        private void ClickRelief()
        {
            _RaidBossComponent.relief_window.RemoveClickEvent();
            PlayCommonSE("select");

            GoRelief();
        }
        #endregion


        #region レイドガシャ
        /// <summary>
        /// Only acts for type 4, and uses the same slide-in as the home button with ClickGasha as
        /// the handler.
        /// </summary>
        private void ShowGashaButton()
        {
            if (_QuestSaveDataObject.break_data_.type != 4)
            {
                return;
            }

            ShowButtonSet(_RaidBossComponent.center_gasha_button.gameObject, ClickGasha);

        }

        private void HideGashaButton()
        {
            if (_QuestSaveDataObject.break_data_.type != 4)
            {
                return;
            }

            _RaidBossComponent.center_gasha_button.gameObject.SetActive(false);
        }

        private void GoGasha()
        {
            // Pushes the gacha scene onto the scene manager, while the home and relief paths call
            // NextScene.
            GameSystem.instance.scene_manager.PushScene(SceneName.Gacha2);
        }

        private void ClickGasha()
        {
            PlayCommonSE("select");

            GoGasha();
        }


        /// <summary>
        /// 右下時間とかでてるボタンとか
        /// </summary>
        /// <param name="button"></param>
        private void ShowButtonSet(GameObject button, EventDelegate.Callback callbaack)
        {
            Vector3 pos = button.transform.localPosition;

            button.transform.localPosition = new Vector3(720.0f, pos.y, 0.0f);
            button.SetActive(true);
            EventDelegate.Set(button.GetComponent<UIButton>().onClick, callbaack);

            LeanTween.moveLocal(button.gameObject, pos, 0.25f);
        }
        #endregion
        #region レイド　Legal

        /// <summary>
        /// Resets the Android back key handling, creates the legal popup under _2DRoot, sets it up
        /// with 0 and the end callback, and moves it and its children to the "System" layer.
        /// </summary>
        public void CreateLegalPopup(Action end_event)
        {
            GameSystem.instance.android_backkey.Reset();

            GameObject legal_obj = Instantiate(this._RaidBossComponent.legal_popup_prefab);
            LegalPopup legal = legal_obj.GetComponent<LegalPopup>();
            // Assigning transform.parent keeps the world transform, so the local scale is reset to
            // one on the next line.
            legal_obj.transform.parent = _2DRoot;
            legal_obj.transform.localScale = Vector3.one;
            legal.SetLegal(0, end_event);

            legal_obj.layer = LayerMask.NameToLayer("System");
            NGUITools.SetChildLayer(legal_obj.transform, LayerMask.NameToLayer("System"));
        }
        #endregion

        /// <summary>
        /// end_ev is called without a null check when the coroutine reports completion, so callers
        /// must pass a callback.
        /// </summary>
        private void LoadBattleCharaIcon(Action end_ev)
        {
            StartCoroutine(LoadBattleCharaIconCoroutine(() =>
            {
                end_ev();
            }));
        }

        /// <summary>
        /// When true, CharaChoiceAnimation skips resetting the face and mouth after its animation.
        /// </summary>
        private bool is_none_ = false;

        /// <summary>
        /// end_ev is handed straight to the coroutine.
        /// </summary>
        private void LoadClearAtlas(Action end_ev)
        {
            StartCoroutine(LoadCestClearAtlasCoroutine(end_ev));
        }
    }
}
