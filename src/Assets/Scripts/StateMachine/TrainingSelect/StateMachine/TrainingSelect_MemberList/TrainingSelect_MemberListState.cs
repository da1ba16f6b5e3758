/*
 * Runs the member list screen of the training selection flow as a nested state machine. Initialize
 * clones each prefab in _ObjList under _MemberListRoot, keys each clone by its name, gathers their
 * MenuUIBase components, and starts in MemberListInitState. That state wires the header buttons
 * and loads the background, and its callback fades in and switches to MemberListDispState.
 * MemberListDispState fills the info window in the current sort order and places the tutorial
 * arrows. When the window reports a pick, MemberListStateMoveState stores the character, opens
 * costume change, present or character detail, then hides this screen. All the states look up
 * clones by fixed names, so the prefabs must carry those names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient;
using Common;
using TrainingSelect_Common;
using TrainingSelect_ItemList;

namespace TrainingSelect_MemberList
{
    public class MemberListState : SubStateMachineBase<MemberListState, TrainingSelect> {

        #region Serialize
        [SerializeField]
        Transform _MemberListRoot;

        // 実体
        [SerializeField]
        List<GameObject> _ObjList;
        /// <summary>
        /// Labels indexed by the SortType value, so their order must match the enum. For example,
        /// LevelUpper (2) shows the third label.
        /// </summary>
        List<string> _sortList;
        /// <summary>
        /// Never set before the first display, so it starts at IDUpper (0). It keeps the last
        /// choice from the sort window for later list loads.
        /// </summary>
        SortType _sortType;
        #endregion

        #region Property
        /// <summary>
        /// Maps each prefab name to its clone. A repeated name overwrites the earlier entry, which
        /// leaves that earlier clone untracked.
        /// </summary>
        Dictionary<string, GameObject> ObjList;
        List<MenuUIBase> _MoveList;
        SortWindow_Single _sortWindowSingle;
        #endregion

        #region MonoBehaviour Event
        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            // _sortWindowSingle is set only when _ObjList holds an object named SortWindow_Single,
            // so Hide depends on that prefab being listed.
            _sortWindowSingle.ReleasePoolData();

            int i;
            if (_MoveList != null)
            {
                // Empties the list from the end. The components themselves go away with their
                // objects in the loop below.
                for (i = _MoveList.Count - 1; i >= 0; i--)
                {
                    _MoveList.Remove(_MoveList[i]);
                }
            }

            // Each prefab's same-named clone is removed from ObjList and destroyed. If the entry
            // is already gone, TryGetValue leaves tmp null and nothing is destroyed.
            foreach (GameObject obj in _ObjList)
            {
                GameObject tmp = null;
                ObjList.TryGetValue(obj.name, out tmp);
                ObjList.Remove(obj.name);
                if (tmp != null)
                {
                    GameObject.Destroy(tmp);
                }
            }
            base.Hide();
        }
        #endregion

        #region State Event
        protected override void Initialize()
        {
            ObjList = new Dictionary<string, GameObject>();

            _MoveList = new List<MenuUIBase>();
            foreach (GameObject obj in _ObjList)
            {
                // Instantiate appends "(Clone)" to the name, so the name is restored below to keep
                // later ObjList lookups by name working.
                ObjList[obj.name] = Instantiate(obj) as GameObject;
                ObjList[obj.name].transform.SetParent(_MemberListRoot, false);
                ObjList[obj.name].name = obj.name;
                ObjList[obj.name].SetActive(false);
                
                if (ObjList[obj.name].GetComponent<MenuUIBase>())
                {
                    _MoveList.Add(ObjList[obj.name].GetComponent<MenuUIBase>());
                }

                if (obj.name == "SortWindow_Single")
                {
                    _sortWindowSingle = ObjList[obj.name].GetComponent<SortWindow_Single>();
                }
            }

            // Four entries, one per SortType member before MAX.
            _sortList = new List<string>()
            {
                "ID昇順",
                "ID降順",
                "レベル昇順",
                "レベル降順"
            };

            SetState<MemberListInitState>();
            base.Initialize();
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion

        #region Other
        /// <summary>
        /// Called from MemberListInitState.OnExit once the background has loaded.
        /// </summary>
        void showUI()
        {
            foreach (MenuUIBase ctr in _MoveList)
            {
                ctr.showUI();
            }
        }

        /// <summary>
        /// Tears down the whole screen. After the MenuUIBase hides, Hide releases the sort pool and
        /// destroys every clone.
        /// </summary>
        void hideUI()
        {
            foreach (MenuUIBase ctr in _MoveList)
            {
                ctr.hideUI();
            }
            this.Hide();
        }
        #endregion

        #region BackButtonCtrl Event

        /// <summary>
        /// Handed to the back button in MemberListInitState. It shows the training select state
        /// before hideUI runs, because hideUI destroys this screen's clones.
        /// </summary>
        void onBack()
        {
            // チュートリアル中はTrainingSelect_2（メンバー一覧→トレーニング選択）へ遷移する
            if (main_state_machine_.isTutorial()) {
                main_state_machine_.SetTutorialNo(TrainingSelect.TutorialStep.TrainingSelect_2);
                // チュートリアル用UI（赤枠、ひよこ）表示
                main_state_machine_.GetTutorialData().SetActive(false);
            }
            GameSystem.instance.android_backkey.Reset();
            main_state_machine_.NextState = SubStateData.TrnType.TrainingSelect;
            main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().SetMainStateMachine(main_state_machine_);
            main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().Show();
            hideUI();
        }
        #endregion

        #region State
        public class MemberListDispState : SubStateBase<MemberListState, TrainingSelect>
        {
            ItemWindowCtrl WindowCtrl;
            // チュートリアル時に表示するコンポーネント（強調表示用赤枠含む）
            GameObject _tutorialObj;

            public override void OnEnter()
            {
                Debug.Log("MemberListDispState Enter.");
                // The info window clone that lists characters and reports the pick through isEnd
                // and CharaID.
                WindowCtrl = state_machine_.ObjList["InfoWindow"].GetComponent<ItemWindowCtrl>();

                // メンバー一覧解説を含む場合、キャラクター編集は完全禁止とする。
                bool empFlag = true;
                // Outside this tutorial step empFlag stays true. The last argument is true only
                // when the pending transition is character detail.
                if( state_machine_.main_state_machine_.isTutorial() && 
                    state_machine_.main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_2 ) {
                    empFlag = false;
                }
                WindowCtrl.ItemListLoad(
                    state_machine_.main_state_machine_.GetCharacterData(),
                    state_machine_._sortType, state_machine_.ObjList["CharaData"],
                    empFlag, (state_machine_.main_state_machine_.NextState == SubStateData.TrnType.CharaDetail));
                // The cast picks the label for the current order. For example, LevelDowner (3)
                // selects the fourth label.
                string sortStr = state_machine_._sortList[(int)state_machine_._sortType];
                state_machine_.ObjList["UpperSort"].GetComponent<SortButtonCtrl>().SetParam(sortStr);

                // ゲームプレイ導線ガイド
                _tutorialObj = state_machine_.main_state_machine_.GetTutorialData();
                // The tutorial object is only configured here for the three member list steps, and
                // any other step only activates and enables it.
                if( _tutorialObj != null ) {
                    // チュートリアル中、矢印表示
                    _tutorialObj.SetActive(true);
                    Present_TutorialCtrl ctrl = _tutorialObj.GetComponent<Present_TutorialCtrl>();
                    ctrl.SetEnable(true);
                    if (state_machine_.main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_1 ) {
                        // 選択矢印左表示（見出しの左上に表示）
                        ctrl.SetCursorParam(new Vector3 (-86.0f, 59.0f), 200, 240);
                        ctrl.SetArrowParam(new Vector3(420.0f, 0.0f));
                        ctrl.play(new Vector3(-412, -164), new Vector3(-481, -66), UITweener.Style.Loop);
                    } else if (state_machine_.main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_2 ) {
                        // 選択矢印下表示（一番左キャラアイコンの右上に表示）
                        ctrl.SetCursorParam(new Vector3 (560.0f, 145.0f), 168, 142);
                        ctrl.SetArrowParam(new Vector3(564.0f, -359.0f));
                        ctrl.SetArrowRotate(Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f)));
                        ctrl.play(new Vector3(-380, -164), new Vector3(-450, -66), UITweener.Style.Loop);
                    } else if (state_machine_.main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_3 ) {
                        // 選択矢印左表示（見出しの左上に表示）
                        ctrl.SetCursorParam(new Vector3 (-86.0f, 59.0f), 200, 240);
                        ctrl.SetArrowParam(new Vector3(420.0f, 0.0f));
                        // Step 2 rotates the arrow by -90 degrees, so step 3 sets the rotation
                        // back to zero while reusing step 1's placement.
                        ctrl.SetArrowRotate(Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f)));
                        ctrl.play(new Vector3(-412, -164), new Vector3(-481, -66), UITweener.Style.Loop);
                    }
                }
            }

            public override void OnUpdate()
            {
                if (WindowCtrl.isEnd)
                {
                    // The flag is cleared before switching so that a single pick triggers only one
                    // move.
                    WindowCtrl.isEnd = false;
                    state_machine_.SetState<MemberListStateMoveState>();
                }

                // The sort window has closed. Its chosen line becomes the new sort type, and
                // requesting MemberListDispState again lets its OnEnter reload the list and the
                // sort label.
                if (state_machine_._sortWindowSingle.IsEnd())
                {
                    state_machine_._sortType = (SortType)state_machine_._sortWindowSingle.GetLineSortID();
                    state_machine_._sortWindowSingle.gameObject.SetActive(false);
                    GameSystem.instance.android_backkey.Reset();
                    state_machine_._sortWindowSingle.SetEnd(false);
                    state_machine_.SetState<MemberListDispState>();
                }
                base.OnUpdate();
            }

            public override void OnExit()
            {
                // チュートリアルがメンバー一覧１の場合、プレゼント誘導１へ移行させる
                if( _tutorialObj != null ) {
                    // Only step MemberList_1 advances here, moving the tutorial on to Present_1
                    // when this state is left.
                    if( state_machine_.main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_1 ) {
                        state_machine_.main_state_machine_.SetTutorialNo(TrainingSelect.TutorialStep.Present_1);
                        // 遷移前も残し、チュートリアル用UI（赤枠、ひよこ）表示を非表示にする
                        _tutorialObj.SetActive(false);
                    }
                }

                base.OnExit();
            }
        }

        public class MemberListInitState : SubStateBase<MemberListState, TrainingSelect>
        {
            public override void OnEnter()
            {
                // メンバー一覧解説を含む場合、戻るボタン禁止とする。
                bool empFlag = false;
                // This flag has the opposite polarity from the one in MemberListDispState: it is
                // true only during step MemberList_2, and it goes to the back button.
                if( state_machine_.main_state_machine_.isTutorial() && 
                    state_machine_.main_state_machine_.GetTutorialNo() == TrainingSelect.TutorialStep.MemberList_2 ) {
                    empFlag = true;
                }

                // These lookups need clones named Home, Back, UpperSort and TitleBase, or the
                // dictionary indexer throws.
                state_machine_.ObjList["Home"].GetComponent<HomeButtonCtrl>().onPush();
                state_machine_.ObjList["Back"].GetComponent<BackButtonCtrl>().onPush(state_machine_.onBack, empFlag);
                state_machine_.ObjList["UpperSort"].GetComponent<SortButtonCtrl>().onPush(onSortButton);
                state_machine_.ObjList["TitleBase"].GetComponent<TitleCtrl>().SetParam("メンバー一覧");

                state_machine_._sortWindowSingle.Initialize("memberItem");

                // The switch to MemberListDispState waits for the background callback. That switch
                // runs this state's OnExit, which shows the UI and starts the BGM.
                state_machine_.main_state_machine_.BGLoad("bg_classroom", () => {
                    GameSystem.instance.fade_controller.FadeIn();
                    state_machine_.SetState<MemberListDispState>();
                });
                base.OnEnter();
            }

            public override void OnExit()
            {
                state_machine_.showUI();
                GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home");

                base.OnExit();
            }

            /// <summary>
            /// Opens the sort window over the member list root with the current order preselected.
            /// Its result is picked up in MemberListDispState.OnUpdate.
            /// </summary>
            private void onSortButton()
            {
                state_machine_._sortWindowSingle.gameObject.SetActive(true);
                state_machine_._sortWindowSingle.WindowRoot = state_machine_._MemberListRoot.gameObject;
                state_machine_._sortWindowSingle.Show(state_machine_._sortList, (int)state_machine_._sortType);
            }
        }

        public class MemberListStateMoveState : SubStateBase<MemberListState, TrainingSelect>
        {
            ItemWindowCtrl WindowCtrl;

            public override void OnEnter()
            {
                WindowCtrl = state_machine_.ObjList["InfoWindow"].GetComponent<ItemWindowCtrl>();
                // Stores the picked character id so the following screen can use it.
                state_machine_.main_state_machine_.SetCharacterId(WindowCtrl.CharaID);

                // NextState was set before this screen opened and chooses the destination. Costume
                // change leaves for the TeamEdit scene, present and character detail open sub
                // states, and any other value falls through to character detail.
                if (state_machine_.main_state_machine_.NextState == SubStateData.TrnType.CostumeChange)
                {
                    MoveParamData move_param = new MoveParamData();
                    move_param.CharacterData = state_machine_.main_state_machine_.GetCharacterData();
                    move_param.NextState = 10;

                    TeamEditSetting parameter = new TeamEditSetting();
                    parameter.scene_name_ = SceneName.TrainingSelect;
                    parameter.edit_type_ = 99;
                    parameter.parameter_ = move_param;
                    parameter.equipment_character_id_ = state_machine_.main_state_machine_.GetCharacterId();
                    GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null, parameter);
                }
                else if(state_machine_.main_state_machine_.NextState == SubStateData.TrnType.Present)
                {
                    GameSystem.instance.fade_controller.FadeOut();
                    state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_Present.PresentState>().SetMainStateMachine(state_machine_.main_state_machine_);
                    state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_Present.PresentState>().Show();
                }
                else
                {
                    state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CharaDetail.CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
                    state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CharaDetail.CharaDetailState>().Show();
                }
                // Set after every branch, so returning from the next screen leads back to this
                // list, and back from here leads to training select.
                state_machine_.main_state_machine_.NextState = SubStateData.TrnType.MemberList;
                state_machine_.main_state_machine_.BackState = SubStateData.TrnType.TrainingSelect;
                state_machine_.hideUI();
                base.OnEnter();
            }
        }
        #endregion

        #region Enum
        /// <summary>
        /// MAX equals 4, the number of real sort types and of labels in _sortList. It has no label,
        /// so it must not be stored in _sortType.
        /// </summary>
        public enum SortType
        {
            IDUpper,
            IDDowner,
            LevelUpper,
            LevelDowner,

            MAX
        }
        #endregion

    }
}
