/*
 * Runs the costume list screen as a sub state machine of TrainingSelect. Initialize clones each
 * prefab in _ObjList under _CostumeListRoot and then starts the nested states in turn.
 * CostumeListConnectState fetches the list, and the two tutorial states run only when tutorialFlg
 * is 1. CostumeListBgLoadState loads the background, CostumeListInitState wires the buttons, and
 * CostumeListDispState shows and re-sorts the grid until CostumeListStateMoveState or onBack
 * leaves the screen. Every state finds its clones by prefab name in _CopyObjList and shares the
 * fetched data, sort type, filter index and grid data through the outer fields. Leaving releases
 * pooled window data before Hide destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrainingSelect_CostumeList
{
	//-----------------------------------------------------------
	//! @brief		衣装一覧のステート
	//!
	//! @attention	なし
	//!
	//! @date		2016/09/30
	//-----------------------------------------------------------
	public class CostumeListState : Common.SubStateMachineBase<CostumeListState, TrainingSelect> {

		// 衣装データ

		int	filterCharacterId = 0;	// キャラクターの絞り込み状態


		// ＵＩパーツ
		//-----------------------------------------------------------

        /// シリアライズオブジェクト群
        [SerializeField]
        Transform					_CostumeListRoot;

        /// <summary>
        /// OK button of the tutorial window. CostumeListTutorialLoadState activates it once its
        /// background has loaded, and the click handler in CostumeListTutorialState hides it again.
        /// </summary>
        [SerializeField]
        UIButton                    _TutorialOK;

        /// オブジェクトリスト
        [SerializeField]
        List<GameObject>			_ObjList;

		/// ソート順オブジェクトリスト
		[SerializeField]
		List<string>				_sortString;

		/// キャラクターソートオブジェクトリスト
		List<string>				_fillterList;

        // Menuのアニメーション
        List<Common.MenuUIBase>     _MoveList;

        //ボタンアニメーション
        List<UIButton>              _ButtonList;

		/// 複製用のオブジェクトリスト
		Dictionary<string, GameObject>	_CopyObjList = new Dictionary<string, GameObject>();

		// 並び替えフラグ

		bool						is_Sort = false;


		// ソート画面のスクロールセット状態

		TrainingSelect_ItemList.ItemWindowCtrl.CostumeListSortType _sortType = TrainingSelect_ItemList.ItemWindowCtrl.CostumeListSortType.RareDowner;


		// 衣装一覧全件取得の結果

		WebClient.API.costumeAllListRespons			_CostumeListData = new WebClient.API.costumeAllListRespons();


		// グリッド情報

		UIScrollableGridData_Action<
		 	TrainingSelect_Present.PresentItem
		   ,TrainingSelect_ItemList.ItemWindowCtrl.CostumeItemData
			   >						_GridData = null;


        //-----------------------------------------------------------
		//! @brief	表示を開始する
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval	なし
		//!
		//-----------------------------------------------------------
        public override void Show() {

            // 表示
            base.Show();
        }



        //-----------------------------------------------------------
		//! @brief	表示を終了する
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval	なし
		//!
		//-----------------------------------------------------------
        public override void Hide() {

            // Hide empties the animation and button caches and destroys every clone made in
            // Initialize, then hands over to the base Hide. A later Initialize rebuilds all of
            // them.
            int count;

            // UI
            for (count = _MoveList.Count - 1; count >= 0; count--) {
                // Walking from the last index down keeps the loop bound valid while items are
                // removed. Each pass removes one entry, so the list always ends empty.
                _MoveList.Remove(_MoveList[count]);
            }

            //ボタン
            for (count = _ButtonList.Count - 1; count >= 0; count--) {
                _ButtonList.Remove(_ButtonList[count]);
            }

			// 複製オブジェクトの破棄
			foreach(var obj in _ObjList) {
				// Clones are keyed by prefab name. TryGetValue leaves null when a name has no
				// clone, and the null check below then skips the destroy.
				var _copyObjData	= (GameObject)null;
				_CopyObjList.TryGetValue(obj.name, out _copyObjData);
				// The entry is removed before the object is destroyed, so the dictionary never
				// holds a destroyed clone.
				_CopyObjList.Remove(obj.name);

				if(_copyObjData != null) {
					Object.Destroy(_copyObjData);
				}
			}


            // 非表示
            base.Hide();
        }



        //-----------------------------------------------------------
		//! @brief		初期化
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
        protected override void Initialize() {

			// 戻るボタン用ハードウェアスイッチ
			GameSystem.instance.android_backkey.Reset();


            // リストビュー

				// 移動リスト
            _MoveList = new List<Common.MenuUIBase>();

				// ボタンリスト
			_ButtonList = new List<UIButton>();

			// オブジェクトの複製
			foreach(var obj in _ObjList) {
				// Each prefab is cloned under _CostumeListRoot with its local transform kept
				// (SetParent with false) and stays inactive until a state turns it on. A repeated
				// prefab name replaces the earlier entry in _CopyObjList.
				_CopyObjList[obj.name]						= GameObject.Instantiate(obj);
				_CopyObjList[obj.name].transform.SetParent(_CostumeListRoot, false);
				// Instantiate gives the copy a "(Clone)" suffix, and this line restores the
				// prefab's own name.
				_CopyObjList[obj.name].name					= obj.name;
				_CopyObjList[obj.name].SetActive(false);

				// Clones carrying a MenuUIBase are collected for showUI and hideUI, and clones
				// carrying a UIButton are collected for ButtonEnable. One clone can land in both
				// lists.
				if (_CopyObjList[obj.name].GetComponent<Common.MenuUIBase>()) {
					_MoveList.Add(_CopyObjList[obj.name].GetComponent<Common.MenuUIBase>());
				}

				if (_CopyObjList[obj.name].GetComponent<UIButton>()) {
					_ButtonList.Add(_CopyObjList[obj.name].GetComponent<UIButton>());
				}
			}

            // 最初は通信
            SetState<CostumeListConnectState>();

			// 初期化
			base.Initialize();
		}

        //-----------------------------------------------------------
		//! @brief		開始処理
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
		protected override void Start() {

			base.Start();
		}
		
        //-----------------------------------------------------------
		//! @brief		終了処理
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
		protected override void OnDestroy() {

			base.OnDestroy();
		}

        //-----------------------------------------------------------
		//! @brief		更新処理
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
		protected override void Update() {

			base.Update();
		}



        //-----------------------------------------------------------
		//! @brief		ＵＩを出現させる処理
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
        private void showUI() {

            // フォーカス
            foreach (Common.MenuUIBase temp_obj in _MoveList) {
                // Called from CostumeListInitState.OnExit, so each collected menu part plays its
                // show step as the display state begins.
                temp_obj.showUI();
            }
        }

        //-----------------------------------------------------------
		//! @brief		ＵＩを消す処理
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
        private void hideUI() {
            // フォーカス
            foreach (Common.MenuUIBase temp_obj in _MoveList) {
                // Used by onBack and CostumeListStateMoveState before the fade or Hide that tears
                // the screen down.
                temp_obj.hideUI();
            }
        }

        //-----------------------------------------------------------
		//! @brief		ボタンの有効化
		//!
		//! @param[in]	in_flag	有効にするかどうか
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
        private void ButtonEnable(bool in_flag) {
            // ボタン
            foreach (UIButton temp_button in _ButtonList) {
                // ButtonEnable(false) runs when an item is chosen for the next screen, and
                // ButtonEnable(true) runs when the sort window closes.
                temp_button.isEnabled = in_flag;
            }

			// リストビュー内のアイテム
			if(_GridData != null && _GridData.items != null) {
				// _GridData is null until the first UpdateSort and is set back to null when the
				// display state exits. Grid items are therefore touched only while a grid exists,
				// and each item must carry a UIButton.
				foreach(var item in _GridData.items) {
					item.GetComponent<UIButton>().isEnabled = in_flag;
				}
			}
        }



        //-----------------------------------------------------------
		//! @brief		衣装のフィルター一覧を取得する関数
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		フィルター一覧
		//!
		//-----------------------------------------------------------
		private List<string> GetLine2SortList() {

			// 戻り値
			var retList	= new List<string>();

			// マスターデータ
			var master_info = GameSystem.instance.master_data_service.masterCharacters;

			// 固定
			retList.Add("すべて");

			// キャラクター一覧
			foreach(var character in main_state_machine_.GetCharacterData()) {
				// Each entry after the fixed first one is a character's first name, looked up in
				// the master table by characterId, in GetCharacterData order. Index k of the
				// result matches charList[k - 1], which UpdateSort relies on; for example, index 2
				// names the second character.
				retList.Add(master_info[character.characterId].characterFirstName);		// 名前
			}


			// 戻り値を返す
			return retList;
		}



        //-----------------------------------------------------------
		//! @brief		オブジェクトの破棄
		//!
		//! @param[in]	obj	削除するオブジェクト
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
		private void ObjectDestroy(GameObject	obj) {

			if(obj != null) {
				GameObject.Destroy(obj);
			}
		}



		#region イベント

        //-----------------------------------------------------------
		//! @brief		戻る時の処理
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
		private void onBack() {

            // The menu parts play their hide step first, and the teardown waits inside the
            // fade-out callback.
            hideUI();

			// フェード処理
			GameSystem.instance.fade_controller.FadeOut(delegate () {

				// 次のステートを選択
				main_state_machine_.NextState																			= SubStateData.TrnType.TrainingSelect;
				// Pooled data of the sort and info windows is released before Hide, because Hide
				// destroys these same clones and removes them from _CopyObjList.
				_CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
				_CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>().ReleasePoolData();
				Hide();
				// The training select state is handed the main state machine before Show, and
				// NextState was already set to TrainingSelect above.
				main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().SetMainStateMachine(main_state_machine_);
				main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().Show();
            });
        }

		#endregion


        //-----------------------------------------------------------
		//! @brief	明るい背景読込みステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/12/02
		//-----------------------------------------------------------
		public class CostumeListBgLoadState : Common.SubStateBase<CostumeListState, TrainingSelect> {


			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {

                // 背景読み込み
				state_machine_.main_state_machine_.BGLoad("bg_lab", delegate(){

					// 次のステートに遷移する
					state_machine_.SetState<CostumeListInitState>();
				});

				//----------------------------------------------------
				// 基底処理
				//----------------------------------------------------
				base.OnEnter();
			}
		}

        //-----------------------------------------------------------
		//! @brief		通信ステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/11/17
		//-----------------------------------------------------------
		public class CostumeListConnectState : Common.SubStateBase<CostumeListState, TrainingSelect> {
			
			// 通信用ＡＰＩ
			WebClient.API.costumeAllListAPI							_API											= new WebClient.API.costumeAllListAPI();


			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {
		
				Debug.Log("CostumeListConnectState Enter.");


				// 通信用ＡＰＩ
				_API.success_handler			= Success;
				// Both handlers are set before Request is issued so the response is routed back to
				// this state. The loading object shown below is hidden in Success, or before a
				// retry.
				_API.failure_handler			= Error;

				// リクエスト
				_API.Request();


				// ローディング表示
				state_machine_.main_state_machine_.LoadingObjEnable(true);


				// 基底処理
				base.OnEnter();
			}



			// 通信成功時
			private void Success(WebClient.API.costumeAllListRespons respons) {

				// ローディング非表示
				state_machine_.main_state_machine_.LoadingObjEnable(false);


				// データを保存
				state_machine_._CostumeListData			= respons;


				// 衣装強化チュートリアルがまだなら
				if(respons.tutorialFlg == 1) {
					// A tutorialFlg of 1 sends the flow through the tutorial states, which end in
					// CostumeListBgLoadState; any other value goes straight to that background
					// load. In both cases the response is already stored for the display state.
					state_machine_.SetState<CostumeListState.CostumeListTutorialLoadState>();
				}
				else {
					// 次のステート
					state_machine_.SetState<CostumeListState.CostumeListBgLoadState>();
				}
			}

			// 通信失敗時
			private void Error(WebClient.API.ErrorClass responce) {
                // On failure the global loading indicator is hidden and input is re-enabled so the
                // user can answer the error window. ErrorState receives the user's choice.
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
			}

            //エラー
            private void ErrorState(bool result) {

                // A true result sets the connect state again to retry the request. A false result
                // leaves for the HomeMenu scene.
                if (result) {

                    // ローディング非表示
                    state_machine_.main_state_machine_.LoadingObjEnable(false);

                    state_machine_.SetState<CostumeListConnectState>();

                } else {
                   
                    // ホームに戻る 
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }
		}

        //-----------------------------------------------------------
		//! @brief		表示ステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/11/29
		//-----------------------------------------------------------
		public class CostumeListDispState : Common.SubStateBase<CostumeListState, TrainingSelect> {
			
			/// <summary>
			/// Sort window clone, fetched after the first UpdateSort and polled every frame in
			/// OnUpdate for IsEnd.
			/// </summary>
			TrainingSelect_Common.SortWindow_Single				SortCtrl;

            /// <summary>
            /// Info window clone that owns the costume grid. It must be fetched before UpdateSort,
            /// which loads the list through it.
            /// </summary>
            TrainingSelect_ItemList.ItemWindowCtrl _InfoWindow;

			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {

				Debug.Log("CostumeListDispState Enter.");


                //インフォウィンドウ

				_InfoWindow = state_machine_._CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>();

				// 戻るボタン用ハードウェアスイッチ
				_InfoWindow.AndroidBackKey = state_machine_.onBack;


				// ソートをかける
				UpdateSort ();



                SortCtrl = state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single> ();


				// 戻るボタンのイベントを有効にする
				GameSystem.instance.android_backkey.Reset();
				// The back key is reset and then bound to onBack, the same handler the info window
				// and the Back button use.
				GameSystem.instance.android_backkey.SetEvent(state_machine_.onBack);
			}


			//-----------------------------------------------------------
			//! @brief		終了時に一度だけ実行
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnExit() {

				// グリッドデータ
				state_machine_._GridData										= null;
			}

			//-----------------------------------------------------------
			//! @brief		毎フレーム更新処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnUpdate() {

				// 次に進む
				if(_InfoWindow.isNext ) {

					// ボタン無効
					state_machine_.ButtonEnable(false);

					// isNext is cleared at once so the move happens only once. The chosen costume
					// data is copied to the main state machine before the transition.
					_InfoWindow.isNext = false;

					// 詳細データに保存
					state_machine_.main_state_machine_.CostumeList = _InfoWindow.costumeListData;

					// 戻るボタンのイベントを無効にする
					GameSystem.instance.android_backkey.Reset();

					// 次のステートに遷移する
					state_machine_.SetState<CostumeListStateMoveState>();
				}



				// 並び替え
				if(SortCtrl.IsEnd()) {

					// 並び替え
					if(state_machine_.is_Sort) {
						// The sort window serves two purposes. is_Sort, set by onSort or onFilter
						// when the window opened, decides whether the chosen line becomes a sort
						// type (cast to CostumeListSortType) or a filter index where 0 is the
						// fixed first entry.
						state_machine_._sortType												= (TrainingSelect_ItemList.ItemWindowCtrl.CostumeListSortType)SortCtrl.GetLineSortID();
					}
					// 絞り込み
					else {
						state_machine_.filterCharacterId										= SortCtrl.GetLineSortID();
					}

					// ソート画面を閉じる
					state_machine_._CopyObjList["SortWindow_Single"].SetActive(false);

					// 戻るボタンのイベントを有効にする
					GameSystem.instance.android_backkey.Reset();

					// 戻るボタンのイベントを有効にする
					GameSystem.instance.android_backkey.SetEvent(state_machine_.onBack);



					// ソート終了フラグをfalse
					SortCtrl.SetEnd(false);

					// ボタン有効
					state_machine_.ButtonEnable(true);


					// ソートをかける
					UpdateSort();
				}



				// 基底処理
				base.OnUpdate();
			}

			// ソートをかける
			private void UpdateSort() {

				// charId 0 means no character filter and is passed on when filterCharacterId is 0
				// or outside 1..Count. The label lookups below index _sortString by the sort enum
				// value and _fillterList by filterCharacterId, so both lists must be ordered to
				// match.
				var charId = 0;

				// キャラクターの絞り込み
				var charList = state_machine_.main_state_machine_.GetCharacterData();
				if(state_machine_.filterCharacterId > 0 && state_machine_.filterCharacterId <= charList.Count) {
					// Filter index 1 is the first character, so a filterCharacterId of 3 takes its
					// id from charList[2], matching the name list built by GetLine2SortList.
					charId		= charList[state_machine_.filterCharacterId - 1].characterId;
				}

				// リストビュー
				state_machine_._GridData											= _InfoWindow.ItemListLoad(state_machine_._CostumeListData, state_machine_._sortType, charId, state_machine_._GridData);

				// ソート名
				state_machine_._CopyObjList["UpperSort"].gameObject.GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam(state_machine_._sortString[(int)state_machine_._sortType]);

				// キャラクター絞り込み名
				state_machine_._CopyObjList["UpperFilter"].gameObject.GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().SetParam(state_machine_._fillterList[state_machine_.filterCharacterId]);
			}
		}

		//-----------------------------------------------------------
		//! @brief	初期化ステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/12/15
		//-----------------------------------------------------------
		public class CostumeListInitState : Common.SubStateBase<CostumeListState, TrainingSelect> {

			#region ステート

			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {

				Debug.Log("CostumeListInitState Enter.");

                // Init wires every button handler and sets the title. It builds _fillterList
                // before CostumeListDispState's first UpdateSort reads it, and initializes the
                // info and sort windows. It then fades in and moves to the display state, and the
                // UI show runs in OnExit.
                state_machine_._CopyObjList["InfoWindow"].SetActive(true);

				// ホームボタン
				state_machine_._CopyObjList["Home"].GetComponent<TrainingSelect_Common.HomeButtonCtrl>().onPush(this.onHome);

				// 戻るボタン
				state_machine_._CopyObjList["Back"].GetComponent<TrainingSelect_Common.BackButtonCtrl>().onPush(state_machine_.onBack, false);

				// 並び替え
				state_machine_._CopyObjList["UpperSort"].GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().onPush(this.onSort);

				// キャラクターの絞込み
				state_machine_._CopyObjList["UpperFilter"].GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().onPush(this.onFilter);


				// タイトルベース
				state_machine_._CopyObjList["TitleBase"].SetActive(true);
				state_machine_._CopyObjList["TitleBase"].GetComponent<TrainingSelect_ItemList.TitleCtrl>().SetParam("衣装一覧");

				//キャラクターの絞込み
				state_machine_._fillterList												= state_machine_.GetLine2SortList();


				// 初期化処理
                state_machine_._CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>().Initialize(state_machine_._CostumeListRoot);


				// ソートの初期化
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Initialize("WeaponItem");


				// フェード
				GameSystem.instance.fade_controller.FadeIn();


				// 次のステート
				state_machine_.SetState<CostumeListDispState>();


				// 基底処理
				base.OnEnter();
			}

			//-----------------------------------------------------------
			//! @brief		終了時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnExit() {

				// Uiを出現させる
				state_machine_.showUI();

				// 基底処理
				base.OnExit();
			}

			#endregion



			#region ファンクション

			// 並び替え
			private void onSort() {

                // is_Sort records which list the shared sort window shows, so the display state
                // knows how to apply the chosen line once IsEnd reports.
                state_machine_.is_Sort = true;

                OperSortWindow();

                // The sort names are listed with the current sort type as the selected line.
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Show(state_machine_._sortString, (int)state_machine_._sortType, null);
			}

			// 絞り込み
			private void onFilter() {

                state_machine_.is_Sort = false;

                OperSortWindow();

                // The filter list is rebuilt from current character data with the current filter
                // index selected. An index of 0 selects the fixed first entry.
                state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Show(state_machine_.GetLine2SortList(), state_machine_.filterCharacterId, null);
			}

			// 並び替えウィンドウの共通動作
			private void OperSortWindow() {

				// 並び替え画面を出現させる
				state_machine_._CopyObjList["SortWindow_Single"].SetActive(true);

				// レイヤーを強化画面が手前になるように変更
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().WindowRoot = state_machine_._CostumeListRoot.gameObject;
			}



			// ホームボタン
			private void onHome() {

				// リソースの解放
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
				// Same release-then-Hide order as onBack, because Hide destroys these window
				// clones.
				state_machine_._CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>().ReleasePoolData();
				state_machine_.Hide();
			}

			#endregion
		}

        //-----------------------------------------------------------
		//! @brief		他の画面に移動するときのステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/12/13
		//-----------------------------------------------------------
		public class CostumeListStateMoveState : Common.SubStateBase<CostumeListState, TrainingSelect> {
			#region ステート

			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {

				// 選択時の音
				state_machine_.main_state_machine_.SelectSE();

				// 次のステートを選択
				state_machine_.main_state_machine_.NextState							= SubStateData.TrnType.TrainingSelect;

				// リソースの解放
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
				state_machine_._CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>().ReleasePoolData();
				// Unlike onBack there is no fade here: hideUI, Hide and the power-up state's Show
				// all run in the same call.
				state_machine_.hideUI();
				state_machine_.Hide();


				// 次のステートを選択
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_PowerUp.CostumePowerUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
				// The power-up state is handed the main state machine before Show, as onBack does
				// for the training select state.
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_PowerUp.CostumePowerUpState>().Show();


				// 基底処理
				base.OnEnter();
			}

			#endregion
		}

		//-----------------------------------------------------------
		//! @brief	チュートリアル背景読込みステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/12/19
		//-----------------------------------------------------------
		public class CostumeListTutorialLoadState : Common.SubStateBase<CostumeListState, TrainingSelect> {


			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {

                // 背景読み込み
				state_machine_.main_state_machine_.BGLoad("tutorial_costume_streng", delegate() {

                    // チュートリアル用のウィンドウを出す
                    state_machine_._TutorialOK.gameObject.SetActive(true);


					// フェード
					GameSystem.instance.fade_controller.FadeIn();


					// 次のステートに遷移する
					state_machine_.SetState<CostumeListTutorialState>();
				});

				//----------------------------------------------------
				// 基底処理
				//----------------------------------------------------
				base.OnEnter();
			}
		}

		//-----------------------------------------------------------
		//! @brief	チュートリアルステート
		//!
		//! @attention	なし
		//!
		//! @date		2016/12/19
		//-----------------------------------------------------------
		public class CostumeListTutorialState : Common.SubStateBase<CostumeListState, TrainingSelect> {

			//-----------------------------------------------------------
			//! @brief		開始時に一度だけ処理
			//!
			//! @param[in]	なし
			//! @param[out]	なし
			//!
			//! @retval		なし
			//!
			//-----------------------------------------------------------
			public override void OnEnter() {

				// イベント登録
				EventDelegate.Set(state_machine_._TutorialOK.onClick, onOk);


				// 戻るボタンのイベントを無効にする
				GameSystem.instance.android_backkey.Reset();


				// 基底処理
				base.OnEnter();
			}

            // OKボタン
            private void onOk() {

                // 選択時の音
				state_machine_.main_state_machine_.SelectSE();


				// 戻るボタンのイベントを無効にする
				GameSystem.instance.android_backkey.Reset();


                // チュートリアルウィンドウを非表示
                state_machine_._TutorialOK.gameObject.SetActive(false);


				// フェード処理
				GameSystem.instance.fade_controller.FadeOut(delegate () {

					// 次のステートに遷移する
					state_machine_.SetState<CostumeListBgLoadState>();
				});
            }
		}
	}
}
