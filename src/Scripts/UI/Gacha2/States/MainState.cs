/*
 * Drives the main gacha screen while it is idle and waiting for input. OnEnter wires buttons, the
 * Android back key and the carousel events, and OnExit removes each of them, so re-entering
 * MainState leaves one handler per event. Each handler plays the select sound and then does one of
 * three things: it opens a popup through OpenPopup, it switches to another state, or it starts a
 * draw. Most popup callbacks end in SetState<MainState>, which restarts this cycle. The
 * isForceClose flag is shared between the consume popup's callbacks so that chaining one popup
 * into the next does not return to MainState too early.
 */
using UnityEngine;
using Gacha;
using Gacha2.UI;

namespace Gacha2.States
{
	public class MainState : StateBase<StateMachine>
	{
		/// <summary>
		/// Set just before the consume popup is closed to open the draw confirmation. It tells that
		/// popup's close callback not to return to MainState; the callback then clears it.
		/// </summary>
		bool isForceClose = false;


		EventDelegatePair events_ = new EventDelegatePair ();

		public MainState()
		{
		}

		public override void OnEnter ()
		{
			var uiRoot = state_machine_.scene.uiRoot;

			// During the tutorial the back button, the shop button and the Android back key are
			// not wired, so the player cannot leave the screen that way.
			if( !(GameSystem.instance.user_parameter_.user_data_.isTutorial()) ) {
				events_.Add (uiRoot.backButton.onClick, OnBackButton);
			}
			events_.Add (uiRoot.closingButton.onClick, OnClosingButton);
			events_.Add (uiRoot.commerceButton.onClick, OnCommerceButton);
			if( !(GameSystem.instance.user_parameter_.user_data_.isTutorial()) ) {
				events_.Add (uiRoot.shopButton.onClick, OnShopButton);
			}
			events_.Add (uiRoot.probabilityButton.onClick, OnProbabilityButton);

			if( !(GameSystem.instance.user_parameter_.user_data_.isTutorial()) ) {
				GameSystem.instance.android_backkey.Reset ();
				GameSystem.instance.android_backkey.SetEvent (OnBackButton);
			}

			uiRoot.mainContents.onItemClick += OnDrawItem;
			uiRoot.mainContents.onContentsClick += OnContentsItem;
			uiRoot.mainContents.onResetClick += OnResetItem;
			uiRoot.mainContents.onMoveFinished += OnMoveFinished;
			uiRoot.mainContents.onMoveStarted += OnMoveStarted;
			uiRoot.ActiveArrow (true);

			// Assumes the centred carousel object has a ContentItem with at least one entry in
			// dataList.
			GameObject centerObj = uiRoot.mainContents.GetCenterObject ();
			ContentItem centerContentsItem = centerObj.GetComponent<ContentItem> ();

			// Shows the probability button only for a lined-up item whose gashaType is neither 1
			// nor 3. OnMoveFinished applies the same rule after each scroll, so the two must stay
			// in sync.
			uiRoot.probabilityButton.gameObject.SetActive (centerContentsItem.dataList [0].gashaType != 1 &&
															centerContentsItem.dataList [0].gashaType != 3 &&
															centerContentsItem.isLineup);

			isForceClose = false;
		}

		public override void OnExit ()
		{
			events_.Dispose ();
			// Reset even during the tutorial, when no back-key event was set.
			GameSystem.instance.android_backkey.Reset ();
			state_machine_.scene.uiRoot.mainContents.onItemClick -= OnDrawItem;
			state_machine_.scene.uiRoot.mainContents.onResetClick -= OnResetItem;
			state_machine_.scene.uiRoot.mainContents.onContentsClick -= OnContentsItem;
			state_machine_.scene.uiRoot.mainContents.onMoveFinished -= OnMoveFinished;
			state_machine_.scene.uiRoot.mainContents.onMoveStarted -= OnMoveStarted;
		}

		public void OnBackButton()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            // Switching to NullState after leaving the scene runs OnExit, which stops further
            // input here.
            state_machine_.scene.BackScene ();
			state_machine_.SetState<NullState> ();
		}

		void OnClosingButton()
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");
			state_machine_.OpenPopup (delegate() {
				// Differs from OnCommerceButton only in the first argument to CreateLegalPopup.
				state_machine_.scene.uiRoot.popup.CreateLegalPopup(0, delegate(){
					state_machine_.SetState<MainState> ();
				});
			});
		}
		
		void OnCommerceButton()
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");
			state_machine_.OpenPopup (delegate() {
				state_machine_.scene.uiRoot.popup.CreateLegalPopup(1, delegate(){
					state_machine_.SetState<MainState> ();
				});
			});
		}
		
		void OnShopButton()
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");
			// The shop scene receives the current scene and its push parameter.
			GameSystem.instance.scene_manager.PushScene (SceneName.Shop, null, new ShopSceneParameter (GameSystem.instance.scene_manager.current, GameSystem.instance.scene_manager.GetParameter<PushSceneParameter>()));
			state_machine_.SetState<NullState> ();
		}

		void OnProbabilityButton()
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");

			var uiRoot = state_machine_.scene.uiRoot;
			// Arrows are hidden while the popup is open; they are turned back on when the close
			// callback re-enters MainState.
			uiRoot.ActiveArrow (false);

			state_machine_.OpenPopup (delegate() {
				// The centre object is read only when the popup opens, not at click time.
				GameObject centerObj = state_machine_.scene.uiRoot.mainContents.GetCenterObject ();
				ContentItem centerContentsItem = centerObj.GetComponent<ContentItem> ();
				state_machine_.scene.uiRoot.popup.OpenProbabilityTable (centerContentsItem.dataList [0].gashaGroupId, delegate() {
					state_machine_.SetState<MainState> ();
				});
			});
		}

		void OnDrawItem( ContentItem item )
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");

			// The first check uses currentDataList[0]. For a box gacha (type 1 or 3), a playCount
			// above userBoxCount opens the box shortage popup; for example, playCount 10 with
			// userBoxCount 3 shows that popup with 10.
			ConsumeItemData consumeItemData = GachaUtility.GetConsumeItemData (item.currentDataList [0], state_machine_.scene.listResponse.responce.pointList);
			bool boxPlayable = (item.currentDataList [0].gashaType == 1 ||
			                    item.currentDataList [0].gashaType == 3) &&
								(consumeItemData.playCount > item.userBoxCount);
			if (boxPlayable) {
				state_machine_.OpenPopup (delegate() {
					state_machine_.scene.uiRoot.popup.OpenBoxShortagePopup (consumeItemData.playCount, delegate() {
						state_machine_.SetState<MainState> ();
					});
				});
			}
			else if (item.isTicket) {
				state_machine_.OpenPopup (delegate() {
					state_machine_.scene.uiRoot.popup.OpenConsumePopup (item, item.currentDataList, state_machine_.scene.listResponse.responce.pointList, delegate(ContentItem i) {
						GameSystem.instance.cri_manager.PlaySE ("common_se", "select");
						// Marks this close as deliberate so the close callback below skips
						// SetState<MainState>.
						isForceClose = true;
						state_machine_.scene.uiRoot.popup.ClosePopup ();
						state_machine_.OpenPopup (delegate() {
							state_machine_.scene.uiRoot.popup.OpenDrawConfirmation (i, state_machine_.scene.listResponse.responce.pointList, delegate(bool response) {
								// The draw reads item.currentData, which ConsumeItemCell sets on
								// its content item before calling back.
								DrawConfirmationCallback (response, item);
							});
						});
					}, delegate() {
						if (!isForceClose) {
							state_machine_.SetState<MainState>();
						}
						isForceClose = false;
					});
				});
			}
			else {
				// Non-ticket draws use item.currentData, not currentDataList[0], to decide between
				// confirming and showing a shortage.
				consumeItemData = GachaUtility.GetConsumeItemData (item.currentData, state_machine_.scene.listResponse.responce.pointList);
				if (consumeItemData.playable) {
					state_machine_.OpenPopup (delegate() {
						state_machine_.scene.uiRoot.popup.OpenDrawConfirmation (item, state_machine_.scene.listResponse.responce.pointList, delegate(bool response) {
							DrawConfirmationCallback (response, item);
						});
					});
				}
				else {
					state_machine_.OpenPopup (delegate() {
						state_machine_.scene.uiRoot.popup.OpenShortagePopup (consumeItemData.useItemName, delegate() {
							state_machine_.SetState<MainState>();
						});
					});
				}
			}
		}

		void OnResetItem( ContentItem item )
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");

			state_machine_.OpenPopup (delegate() {
				state_machine_.scene.uiRoot.popup.OpenResetConfirmation (delegate(bool response) {
					ResetConfirmationCallback (response, item);
				});
			});
		}

		void OnContentsItem( ContentItem item )
		{
			GameSystem.instance.cri_manager.PlaySE ("common_se", "select");

			int gashaGroupId = item.dataList [0].gashaGroupId;
			var gasha = state_machine_.scene.uiRoot.probabilityTable.GetTopGasha (gashaGroupId);
			// If lineup objects for the group's top gasha already exist, the table opens directly.
			// Otherwise the ids are stored on the scene and LineupAPIState fetches them.
			if (state_machine_.scene.ExistLineupObjects (gasha.gashaId)) {
				var uiRoot = state_machine_.scene.uiRoot;
				uiRoot.ActiveArrow (false);

				state_machine_.OpenPopup (delegate() {
					state_machine_.scene.uiRoot.popup.OpenProbabilityTable (gashaGroupId, delegate() {
						state_machine_.SetState<MainState> ();
					});
				});
			}
			else {
				state_machine_.scene.lineupGachaId = gasha.gashaId;
				state_machine_.scene.lineupGachaGroupId = gashaGroupId;
				state_machine_.SetState<LineupAPIState> ();
			}
		}

		void OnMoveStarted()
		{
			EnableUnderButton (false);
			// Disables the buttons and fades them out over 0.1 seconds while the carousel moves.
			LeanTween.value (state_machine_.scene.uiRoot.gameObject, OnAlphaValue, 1.0f, 0.0f, 0.1f);
		}

		void OnMoveFinished( ContentItem item )
		{
			state_machine_.scene.uiRoot.probabilityButton.gameObject.SetActive (item.dataList [0].gashaType != 1 &&
																				item.dataList [0].gashaType != 3 &&
																				item.isLineup);
			state_machine_.scene.uiRoot.closingButton.gameObject.SetActive (true);
			state_machine_.scene.uiRoot.commerceButton.gameObject.SetActive (true);
			// Buttons are re-enabled only after the 0.1 second fade-in completes, so taps made
			// during the fade are ignored.
			LeanTween.value (state_machine_.scene.uiRoot.gameObject, OnAlphaValue, 0.0f, 1.0f, 0.1f).setOnComplete (delegate() {
				EnableUnderButton (true);
			});
		}

		void OnAlphaValue( float val )
		{
			state_machine_.scene.uiRoot.probabilityButton.GetComponent<UISprite>().alpha = val;
			state_machine_.scene.uiRoot.closingButton.GetComponent<UISprite>().alpha = val;
			state_machine_.scene.uiRoot.commerceButton.GetComponent<UISprite>().alpha = val;
			// mainContents buttons fade as well, but EnableUnderButton does not disable them.
			state_machine_.scene.uiRoot.mainContents.SetButtonAlpha (val);
		}

		void EnableUnderButton( bool enabled )
		{
			state_machine_.scene.uiRoot.probabilityButton.enabled = enabled;
			state_machine_.scene.uiRoot.closingButton.enabled = enabled;
			state_machine_.scene.uiRoot.commerceButton.enabled = enabled;
		}

		void DrawConfirmationCallback( bool response, ContentItem item )
		{
			if (response) {
				ConsumeItemData consumeItemData = GachaUtility.GetConsumeItemData (item.currentData, state_machine_.scene.listResponse.responce.pointList);
				// The bonus flag is true when currentData.bonus is non-empty.
				state_machine_.DrawGacha (item.currentData.gashaId, consumeItemData.playCount, !string.IsNullOrEmpty(item.currentData.bonus));
			}
			else {
				state_machine_.SetState<MainState>();
			}
		}

		void ResetConfirmationCallback( bool response, ContentItem item )
		{
			if (response) {
				// The reset targets dataList[0], not currentData; ResetAPIState reads
				// resetGachaId.
				state_machine_.scene.resetGachaId = item.dataList [0].gashaId;
				state_machine_.SetState<ResetAPIState> ();
			}
			else {
				state_machine_.SetState<MainState>();
			}
		}
	}
}
