/*
 * Runs the gacha screen. It loads the shared N atlas and the background textures, builds one
 * clickable cell per gacha from the server list, and plays a draw from the confirmation popup
 * through to the production prefab. GachaDrawSetting is the entry coroutine: in tutorial mode it
 * wires the single tutorial cell, otherwise it sorts the gachas and starts GachaSetting, which
 * builds the cells with CellSet. A click stores the selection through GachaDataSetting; PlayGacha
 * then requests the draw, and EventSet and ListResetEnd play the result. Flags such as isPanelN,
 * isBannerLoad, isLoadEnd and gachaDrawWait pass progress between these coroutines and callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SaveData;
using System;
using System.Linq;

/// <summary>
/// ガシャベース
/// </summary>
public class GachaBase : MonoBehaviour
{
		/// <summary>
		/// Cache entry for the banner textures loaded for one gacha, keyed by gashaId in
		/// cellsDataList. Later rebuilds of the cells reuse these textures and do not load the
		/// bundles again.
		/// </summary>
		public class GashaCellData
		{

				public int gashaId;
				public Texture texture;
				public Texture subTexture;
		}

		/// <summary>
		/// Parent objects for the costume and weapon cells. GachaReset destroys their children
		/// before the cells are rebuilt.
		/// </summary>
		[SerializeField] private GameObject costumesBase;
		[SerializeField] private GameObject weaponeBase;
		//衣装を格納しているuiPanel
		[SerializeField] private UIPanel costumesView;
		//武器を格納しているuiPanel
		[SerializeField] private UIPanel weaponeView;

		/// <summary>
		/// Normal and SPECIAL cell prefabs. GachaSetting picks one for each gacha, together with
		/// cellSize or specialCellSize.
		/// </summary>
		[SerializeField] private GameObject GachaCell;
		[SerializeField] private GameObject specialGachaCell;

		/// <summary>
		/// Shown only in tutorial mode. GachaDrawSetting destroys it in the normal branch.
		/// </summary>
		[SerializeField] private UIButton tutorialGachaObject;

		//ガシャ演出のPrefab
		[SerializeField] private GameObject production;
		//ガシャ演出を格納しているオブジェクト
		[SerializeField] private GameObject productionBase;
		//パラメータ系の設定クラス
		[SerializeField] private UserParamSetting userParam;
		//ポップアップのクラス
		[SerializeField] private GachaPopUp popUp;
		//ボタンのイベント設定クラス
		[SerializeField] private GachaButtonControl buttonControl;
		//ガシャの挙動クラス
		[SerializeField] private GachaStateControl control;

		[SerializeField] private UITexture bg;
		/// <summary>
		/// Collider that DrawWait toggles to block input while a draw is in progress.
		/// </summary>
		[SerializeField] private BoxCollider waitCollider;
		[SerializeField] private UITexture tutorialTexture;
		/// <summary>
		/// Parent of the lineup entries. GachaSetting clears it before GashaDrawSetting fills it
		/// again.
		/// </summary>
		[SerializeField] private GameObject probabilityBase;
		[SerializeField] private GameObject drawListPrefab;
		//キャラ３Ｄモデルのカメラ
		[SerializeField] private GameObject detailCamera;
		//武器モデル生成クラス
		[SerializeField] private SetWeaponModel weponeModel;
		//キャラモデル生成クラス
		[SerializeField] private TrainingSelect_Common.CharaDetailModel cosModel;
		/// <summary>
		/// 背景オブジェクト
		/// </summary>
		[SerializeField] GameObject firstLoadBG;
		/// <summary>
		/// NのAtlas在
		/// </summary>
		[SerializeField] UISprite gachaContent;

		[SerializeField] GachaManager gacha_manager_;

		/// <summary>
		/// Callback passed to GachaDrawSetting. The first pass of GachaSetting registers it as the
		/// device back-key event.
		/// </summary>
		System.Action firstLoadEndAction;
		//戻る時に装飾を読み込ませないための処理にしようしている
		private bool firstLoadFlg = false;
		//ガシャデータが読み込まれているかどうかを判定する変数
		bool isBannerLoad = false;
		//演出中にボタンを押された時の処理を行わないためのフラグ変数
		bool gachaDrawWait = false;
		//おまけ判定
		bool isOmake = false;
		//おまけ判定
		bool omake = false;
		/// <summary>
		/// データが読み込まれているかどうかを判定するフラグ変数
		/// </summary>
		bool isLoadEnd = false;

		/// <summary>
		/// Set by the atlas load callback. GachaDrawSetting waits on it, and once it is true the
		/// atlas is never loaded again.
		/// </summary>
		bool isPanelN = false;

		/// <summary>
		/// End time of the last clicked gacha. PlayGacha checks it again just before drawing;
		/// defortTime means no limit.
		/// </summary>
		string endTime = string.Empty;

		/// <summary>
		/// Currency flag of the confirmed draw. GachaDataSetting stores it and PlayGacha passes it
		/// to DrawGacha.
		/// </summary>
		bool cost_type_cp;

		/// <summary>
		/// Amount of the paying item the user owns. CellSet rewrites it for every cell.
		/// </summary>
		int useItemGetNum;

		/// <summary>
		/// Running offset for lineup entries. GachaSetting resets it to 0, and each entry advances
		/// it by its DrawListSize.
		/// </summary>
		int drawListPosition = 0;

		//演出用の画像データ
		Texture productionBG = null;
		//演出用の画像データ結果背景
		Texture productionResultBG = null;
		//演出用の画像データSR背景
		Texture productionSRBG = null;
		//演出用の画像データSSR背景
		Texture productionSSRBG = null;

		/// <summary>
		/// Along with the textures above, passed to the production prefab's BGSetting. The load
		/// loops wait until the textures they need are non-null.
		/// </summary>
		Texture productionPileBG = null;

		UIAtlas gacha_n = null;

		System.Action omakeAction;

		/// <summary>
		/// Production instance created by EventSet. ListResetEnd later starts its ProductionSetting
		/// with the drawn items.
		/// </summary>
		GachaProduction drawPrefab = null;

		/// <summary>
		/// Current server data. After each draw, EventSet replaces it with control.GetData so the
		/// counts and currency shown are refreshed.
		/// </summary>
		GachaAPIData.Gacha_Data_List gachaAPI;

		List<GashaCellData> cellsDataList = new List<GashaCellData>();
		/// <summary>
		/// Sentinel end time that TimeOutCheck treats as never expiring. The tutorial uses it as
		/// its end time.
		/// </summary>
		private string defortTime = "0000-00-00 00:00:00";
		/// <summary>
		/// Stored as strings by GachaDataSetting, together with drawCounts, and passed unchanged to
		/// DrawGacha.
		/// </summary>
		private string gachaId = string.Empty;
		private string drawCounts = string.Empty;

		//背景画像データ
		string bg_name = "bg_gacha";
		string bg_name_result = "bg_gacha02";
		string bg_name_SR = "bg_gacha03";
		string bg_name_SSR = "bg_gacha04";
		string bg_pile = "gasha_storehousebg";

		//ガシャの位置調整の番号
		float weaponeCellPosition = 10f;
		//ガシャの位置調整の番号
		float costumeCellPosition = 10f;
		//ガシャの初期位置
		Vector3 defortCostumesPos = new Vector3(0f, 0f, 0f);
		/// <summary>
		/// Scroll position and clip offset are captured in GachaDrawSetting before any cell is
		/// built. GritPositionReset restores them after GachaSetting has placed the cells.
		/// </summary>
		Vector2 defortCostumesOffset = new Vector2(0f, 0f);

		Vector3 defortWeaponePos = new Vector3(0f, 0f, 0f);
		Vector2 defortWeaponeOffset = new Vector2(0f, 0f);

		/// <summary>
		/// Height of a normal cell. Together with specialCellSize it sets the vertical spacing that
		/// CellSet computes.
		/// </summary>
		const float cellSize = 350f;

		const float specialCellSize = 600f;

		/// <summary>
		/// Entry coroutine for the screen. It first loads the N atlas once and waits for it,
		/// because both branches and every later production use gacha_n. In tutorial mode it sets
		/// up the tutorial cell, loads three backgrounds and starts the scene itself. Otherwise it
		/// prepares the server list and leaves the loading and the scene start to GachaSetting.
		/// </summary>
		public IEnumerator GachaDrawSetting(GachaAPIData.Gacha_Data_List gacha_api,System.Action endAction)
		{
				firstLoadEndAction = endAction;
				gachaAPI = gacha_api;
				// Resets the layout cursors so the cells start at the top on every call.
				weaponeCellPosition = 10;
				costumeCellPosition = 10;

				if (isPanelN == false)
				{
						GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_gacha_n", (AssetBundle file) => {
								// The bundle's first asset is taken as the atlas list data. The
								// sprite's atlas is then picked from that list by the sprite name.
								UIAtlasListData script = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
								script.Init();
								if (null != script && !string.IsNullOrEmpty("atlas_gacha_n"))
								{


										gacha_n = script["gacha_win_00"];
										gachaContent.atlas = gacha_n;
										gachaContent.spriteName = "gacha_win_00";
										// Turning the object off and then on makes Unity run its
										// OnDisable and OnEnable again with the new atlas
										// assigned.
										gachaContent.gameObject.SetActive(false);
										gachaContent.gameObject.SetActive(true);
								}
								else
								{
										Debug.LogError("N NotAtlas");
								}
							// Set even when no atlas was found, so the wait below still ends.
							isPanelN = true;
						});
				}

				while (isPanelN == false)
				{
						yield return null;
				}

			//チュートリアルならば処理を分ける
			if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
			{
					popUp.ShowTutorial();

					//演出用の画像データ
					if(tutorialGachaObject != null)
					{
							tutorialGachaObject.gameObject.SetActive(true);
							// Lowers the costume cursor by one normal cell height to make room for
							// the tutorial cell.
							costumeCellPosition -= cellSize;
							if (tutorialTexture != null)
							{
									bool tutorialBanner = false;
									GameSystem.instance.assetbundle_loader.LoadAssetBundle("banner_gasha_019", (AssetBundle ab) => {
											if (ab != null)
											{
													string[] a = ab.GetAllAssetNames();

													tutorialTexture.mainTexture = ab.LoadAsset<Texture>(a[0]);
											}
											// Set whether or not the bundle loaded, so the wait
											// ends in either case.
											tutorialBanner = true;
									});
									while (tutorialBanner == false)
									{
											yield return null;
									}
							}
					}
					
					// The tutorial click passes no bonus, the non-rare currency, one item used,
					// the ticket flag, gacha id "0" and draw count "1". In tutorial mode PlayGacha
					// then skips the server and calls EventAction directly.
					EventDelegate click_tuto = new EventDelegate(() =>
					{
							GameSystem.instance.cri_manager.PlaySE("common_se", "select");
							//チュートリアル用設定
							endTime = defortTime;
							GachaDataSetting(
									//おまけ情報の設定
									false,
									//通貨の種類
									false,
									//チュートリアルの時のみ入れる文字列
									"チュートリアルガシャチケット",
									//アイテムの消費量
									1,
									//チケット判定
									true,
									"0","1"
								);
					});


					// The tutorial shows zero of both currencies.
					userParam.SetManadite(0, 0);

					tutorialGachaObject.onClick.Add(click_tuto);
					// The same delegate is registered both on the button and on the cell
					// component.
					this.tutorialGachaObject.GetComponent<GachaCell>().ButtonEventSetting(click_tuto);

					if (isLoadEnd == false)
					{
							GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name, (AssetBundle ab) => {
									if (ab != null)
									{
											string[] a = ab.GetAllAssetNames();

											//サムネイルをset
											bg.mainTexture = ab.LoadAsset<Texture>(a[0]);
											productionBG = bg.mainTexture;
									}
							});
							GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name_result, (AssetBundle ab) => {
									if (ab != null)
									{
											string[] a = ab.GetAllAssetNames();

											//サムネイルをset
											productionResultBG = ab.LoadAsset<Texture>(a[0]);
									}
							});
							GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_pile, (AssetBundle ab) => {
									if (ab != null)
									{
											string[] a = ab.GetAllAssetNames();

											//サムネイルをset
											productionPileBG = ab.LoadAsset<Texture>(a[0]);
									}
							});

							// The tutorial waits only for the normal, result and pile backgrounds;
							// the SR and SSR textures stay null in this branch.
							while (null == productionBG || null == productionResultBG || null == productionPileBG)
							{
									yield return null;
							}

							isLoadEnd = true;
							StartCoroutine(buttonControl.ButtonSetting(false,true));
							while (isLoadEnd == false)
							{
									yield return null;
							}
					}
					firstLoadBG.SetActive(false);

					GameSystem.instance.loading_indicator.SetActive(false);
					GameSystem.instance.scene_manager.StartScene();

			}
			else
			{
					// Sorts in descending order, so orders 3 and 7 give 7 first. Higher-order
					// gachas are therefore laid out first.
					gachaAPI.gashas.Sort((a, b) => {
							return (b.order - a.order);
					});

					for (int count = 0; count < gachaAPI.gashas.Count; count++)
					{
							// Copies each gacha's order onto the first lineup with the same
							// gashaId. GashaDrawSetting's descending sort then follows the same
							// order as the cells.
							if(gachaAPI.gashaLineups.Find(x => x.gashaId == gachaAPI.gashas[count].gashaId) != null)
							{
									gachaAPI.gashaLineups.Find(x => x.gashaId == gachaAPI.gashas[count].gashaId).order = gachaAPI.gashas[count].order;
							}
					}

					if (tutorialGachaObject != null)
					{
							Destroy(tutorialGachaObject.gameObject);
					}

					userParam.SetManadite(gachaAPI.pointList.raremanadite, gachaAPI.pointList.manadite);
					// Captured before GachaSetting adds any cell, so the views can be moved back
					// to this spot after the layout.
					defortCostumesPos = costumesView.transform.localPosition;
					defortCostumesOffset = costumesView.clipOffset;
					defortWeaponePos = weaponeView.transform.localPosition;
					defortWeaponeOffset = weaponeView.clipOffset;
					buttonControl.TabReset();
					StartCoroutine(GachaSetting());
			}
		}

		private void InitPositionSet(Vector3 defortPos, Vector2 defortOffset, Vector3 viewPos, Vector2 viewOffset)
		{
				defortPos = viewPos;
				defortOffset = viewOffset;
		}

		/// <summary>
		/// Sets a panel back to a stored position and clip offset. The two are set together so the
		/// clipped window still lines up with the content.
		/// </summary>
		private void GritPositionReset(UIPanel gridObject, Vector3 pos, Vector2 offset)
		{
				gridObject.transform.localPosition = pos;
				gridObject.clipOffset = offset;
		}

		/// <summary>
		/// 引き数のガシャIDをチケットデータのガシャIDと照合する。
		/// ガシャのチケットデータが無ければ数量0のデータを返す。
		/// </summary>
		/// <param name="t_data"></param>
		/// <param name="gachaId"></param>
		/// <returns></returns>
		private GachaAPIData.TicketData CheckTiketData(List<GachaAPIData.TicketData> t_data, int gachaId)
		{

				// Starts from an entry with count 0 and id 0, so callers always get a non-null
				// result. That entry is replaced by the first ticket in gachaAPI whose ticketId
				// equals the gacha id. A count of 0 is what the click handler reads as not being a
				// ticket draw.
				GachaAPIData.TicketData ticketData = new GachaAPIData.TicketData();
				ticketData.ticketCount = 0;
				ticketData.ticketId = 0;

				if (gachaAPI.pointList.ticketLists.ToList().Find(x => x.ticketId == gachaId) != null)
				{
						ticketData = gachaAPI.pointList.ticketLists.ToList().Find(x => x.ticketId == gachaId);
				}

				return ticketData;
		}



		//各Cellのデータを設定する関数 type 1＝武器,2＝キャラ
		private void CellSet(int gachaCount, GameObject baseObject, GameObject cellObject, BannerDatas bannerTexture, float cellSize, int type)
		{

				// Creates a cell under baseObject, places it, sets its price and owned amount by
				// drawType and paymentType, sets its banner and attaches the click handler.
				// useItemName and l_cost_type_cp are captured by that handler.
				string useItemName = string.Empty;
				bool l_cost_type_cp = false;
				var cell = ParentSet(baseObject, cellObject).GetComponent<GachaCell>();

				//位置の調整
				if (type == 1)
				{

						//最初のセルはマージンの分だけ下げたいので位置調節
						if (weaponeCellPosition != 10)
						{
								// The check against 10 skips this step for the first cell. After
								// that, the cursor moves by half of the previous cell and then
								// half of this cell, so cell centres are spaced by the mean of
								// adjacent sizes. With normal cells starting from 10, the first
								// cell sits at 0 and the cursor goes to -165; the second cell
								// moves the cursor to -340, sits at -350, and the cursor goes to
								// -515. A special cell after a normal one lands 175 + 300 = 475
								// below it.
								weaponeCellPosition -= cellSize / 2;
						}

						cell.transform.localPosition = new Vector3(0, weaponeCellPosition - 10f, 0);
						weaponeCellPosition -= cellSize / 2;
				}
				else
				{

						//最初のセルはマージンの分だけ下げたいので位置調節
						if (costumeCellPosition != 10)
						{
								costumeCellPosition -= cellSize / 2;
						}

						cell.transform.localPosition = new Vector3(0, costumeCellPosition - 10f, 0);
						costumeCellPosition -= cellSize / 2;
				}

				// Replaced by the setting call in whichever branch matches. If no payment type
				// matches, these defaults stay, with isPlayGacha false.
				DrawGachaData gachaPlayData = new DrawGachaData();

				GachaAPIData.TicketData ticket = CheckTiketData(gachaAPI.pointList.ticketLists, gachaAPI.gashas[gachaCount].gashaId);

				// Reset for each cell, so a currency that is not found below shows as zero.
				useItemGetNum = 0;

				// Edit draws pass the draw count into VariableGachaSetting. The other branch
				// copies the same count into drawNums after the setup call.
				if (gachaAPI.gashas[gachaCount].drawType == (int)TrainingDefine.gacha_draw_type.Edit)
				{
						if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.RareManadite)
						{
								//レアマナダイトを使用している場合
								useItemName = "キラストーン";
								// Only rare-stone payments set the cost-type flag that is later
								// passed on to DrawGacha.
								l_cost_type_cp = true;
								//アイテムの所持数を設定
								useItemGetNum = gachaAPI.pointList.raremanadite;
								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								gachaPlayData = cell.VariableGachaSetting(useItemName, gachaAPI.gashas[gachaCount].price, useItemGetNum, gachaAPI.gashas[gachaCount].count, gachaAPI.gashas[gachaCount].paymentType, ticket.ticketCount, ticket.ticketId.ToString());
						}
						else if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.Manadite)
						{
								//マナダイトを使用している場合
								useItemName = "フェスコイン";

								//アイテムの所持数を設定
								useItemGetNum = gachaAPI.pointList.manadite;
								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								gachaPlayData = cell.VariableGachaSetting(useItemName, gachaAPI.gashas[gachaCount].price, useItemGetNum, gachaAPI.gashas[gachaCount].count, gachaAPI.gashas[gachaCount].paymentType, ticket.ticketCount, ticket.ticketId.ToString());
						}
						else if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.EventPoint)
						{
								//イベントポイントを使用している場合
								useItemName = "イベントポイント";

								//アイテムの所持数を設定
								if (gachaAPI.pointList.eventPoints.ToList().Find(x => x.eventId == gachaAPI.gashas[gachaCount].eventId) != null)
								{
										// Event points are looked up by the gacha's eventId. With
										// no matching entry the owned amount stays 0.
										useItemGetNum = gachaAPI.pointList.eventPoints.ToList().Find(x => x.eventId == gachaAPI.gashas[gachaCount].eventId).eventPoint;
								}

								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								gachaPlayData = cell.VariableGachaSetting(useItemName, gachaAPI.gashas[gachaCount].price, useItemGetNum, gachaAPI.gashas[gachaCount].count, gachaAPI.gashas[gachaCount].paymentType, ticket.ticketCount, ticket.ticketId.ToString());
						}
						else if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.Ticket)
						{
								//チケットを使用している場合

								MasterItemData masterTicketData = GameSystem.instance.master_data_service.masterItems[gachaAPI.gashas[gachaCount].gashaId + "_" + (int)TrainingDefine.ItemType.GachaTicket];
								// The master item key is the gacha id, an underscore and the
								// GachaTicket item type number. For gacha 12, for example, the key
								// is "12_" followed by that number.
								useItemName = masterTicketData.itemName;

								//アイテムの所持数を設定
								if (gachaAPI.pointList.ticketLists.ToList().Find(x => x.ticketId == gachaAPI.gashas[gachaCount].gashaId) != null)
								{
										useItemGetNum = gachaAPI.pointList.ticketLists.ToList().Find(x => x.ticketId == gachaAPI.gashas[gachaCount].gashaId).ticketCount;
								}

								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								// Ticket cells use the gacha's ticket cost rather than its price.
								gachaPlayData = cell.TicketGachaSetting(useItemName, gachaAPI.gashas[gachaCount].ticket, useItemGetNum);
						}
				}
				else
				{
						//初期設定
						if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.RareManadite)
						{
								//レアマナダイトを使用している場合
								useItemName = "キラストーン";
								//アイテムの所持数を設定
								useItemGetNum = gachaAPI.pointList.raremanadite;

								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								gachaPlayData = cell.GachaSetting(gachaAPI.gashas[gachaCount].price, useItemGetNum, useItemName, gachaAPI.gashas[gachaCount].paymentType, ticket.ticketCount, ticket.ticketId.ToString());
						}
						else if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.Manadite)
						{
								//マナダイトを使用している場合
								useItemName = "フェスコイン";
								//アイテムの所持数を設定
								useItemGetNum = gachaAPI.pointList.manadite;
								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								gachaPlayData = cell.GachaSetting(gachaAPI.gashas[gachaCount].price, useItemGetNum, useItemName, gachaAPI.gashas[gachaCount].paymentType, ticket.ticketCount, ticket.ticketId.ToString());
						}
						else if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.EventPoint)
						{
								//イベントポイントを使用している場合
								useItemName = "イベントポイント";

								//アイテムの所持数を設定
								if (gachaAPI.pointList.eventPoints.ToList().Find(x => x.eventId == gachaAPI.gashas[gachaCount].eventId) != null)
								{
										useItemGetNum = gachaAPI.pointList.eventPoints.ToList().Find(x => x.eventId == gachaAPI.gashas[gachaCount].eventId).eventPoint;
								}
								cell.cellId = gachaAPI.gashas[gachaCount].gashaId;
								gachaPlayData = cell.GachaSetting(gachaAPI.gashas[gachaCount].price, useItemGetNum, useItemName, gachaAPI.gashas[gachaCount].paymentType, ticket.ticketCount, ticket.ticketId.ToString());
						}
						else if (gachaAPI.gashas[gachaCount].paymentType == (int)TrainingDefine.gacha_payment_type.Ticket)
						{
								//チケットを使用している場合

								MasterItemData masterTicketData = GameSystem.instance.master_data_service.masterItems[gachaAPI.gashas[gachaCount].gashaId + "_" + (int)TrainingDefine.ItemType.GachaTicket];
								useItemName = masterTicketData.itemName;

								//アイテムの所持数を設定
								if (gachaAPI.pointList.ticketLists.ToList().Find(x => x.ticketId == gachaAPI.gashas[gachaCount].gashaId) != null)
								{
										useItemGetNum = gachaAPI.pointList.ticketLists.ToList().Find(x => x.ticketId == gachaAPI.gashas[gachaCount].gashaId).ticketCount;
								}
								gachaPlayData = cell.TicketGachaFixingSetting(useItemName, gachaAPI.gashas[gachaCount].ticket, useItemGetNum);
						}
						// Set after the setup call for every non-Edit branch, including tickets.
						gachaPlayData.drawNums = gachaAPI.gashas[gachaCount].count;
				}

				//武器と衣装でマテリアルの差し替える変数が違うので条件分岐
				//武器
				if (gachaAPI.gashas[gachaCount].itemType == (int)TrainingDefine.ItemSubType.Weapon)
				{
						// Each banner gets the scroll view of the tab it belongs to.
						cell.BannerChange(weaponeView.GetComponent<UIScrollView>(), bannerTexture.mainTexture, bannerTexture.subTexture);
				}
				else
				{
						cell.BannerChange(costumesView.GetComponent<UIScrollView>(), bannerTexture.mainTexture, bannerTexture.subTexture);
				}


				//セルがクリックされた時の処理　ガシャの処理を呼び出す
				EventDelegate leftEvent1 = new EventDelegate(() =>
				{

						//iOSのストーリーエラー対策
						if (gacha_manager_.isBackFlg)
						{
								return;
						}

						// Normal cells ignore clicks in tutorial mode.
						if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
						{
								return;
						}

						//演出中はボタンを押されても処理を行わない
						if (gachaDrawWait == true)
						{
								return;
						}

						//終了時間
						bool isTimeOut = TimeOutCheck(gachaAPI.gashas[gachaCount].endDatetime);
						endTime = gachaAPI.gashas[gachaCount].endDatetime;

						if (isTimeOut == false)
						{
								GameSystem.instance.cri_manager.PlaySE("common_se", "select");
								// isPlayGacha comes from the cell's setting call. When it is
								// false, the shortage popup names the paying item.
								if (gachaPlayData.isPlayGacha)
								{
										//おまけ情報の設定
										bool isBonus = gachaAPI.gashas[gachaCount].bonus != string.Empty;
										// When tickets are held for this gacha, the confirmation
										// names the ticket item instead of the currency, and the
										// draw is marked as a ticket draw. The name is written to
										// the captured useItemName, so it stays for later clicks
										// on this cell.
										if (ticket.ticketCount != 0)
										{
												MasterItemData masterTicketData = GameSystem.instance.master_data_service.masterItems[ticket.ticketId.ToString() + "_" + (int)TrainingDefine.ItemType.GachaTicket];
												useItemName = masterTicketData.itemName;
										}
										GachaDataSetting(isBonus,
												//通貨の種類
												l_cost_type_cp,
												//アイテム名
												useItemName,
												//アイテムの消費量
												gachaPlayData.useItemNum,
												//チケット判定
												ticket.ticketCount != 0? true:false,
												gachaAPI.gashas[gachaCount].gashaId.ToString(),gachaPlayData.drawNums.ToString()
												);
								}
								else
								{
										popUp.ShortageLabelSetting(useItemName);
										popUp.ShowLackPossessionNum();
								}

						}
						else
						{
								popUp.ShowTimeUp();
						}
				});


				// Registered on both the cell component and its UIButton, in the same way as the
				// tutorial cell.
				cell.ButtonEventSetting(leftEvent1);
				cell.gameObject.GetComponent<UIButton>().onClick.Add(leftEvent1);
		}

		/// <summary>
		/// Clears and drops the cached banner list and releases the normal, SR and pile background
		/// references.
		/// </summary>
		public void CrearTexture()
		{

				if (cellsDataList != null)
				{
						cellsDataList.Clear();
				}

				cellsDataList = null;
				productionBG = null;
				productionSRBG = null;
				productionPileBG = null;
		}

		/// <summary>
		/// ガシャのITEMエントリー終了まで回して表示するコルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator GachaSetting()
		{
			
				// Builds the screen from gachaAPI. It clears the lineup entries, enables only the
				// tabs that have gachas, and builds each cell once its banner textures are ready.
				// It then restores the scroll positions, fills the lineups, loads the backgrounds
				// once, hides the loading UI and starts the scene. Cells are built one at a time
				// because each one waits on its own banner loads.
				foreach (Transform trans in probabilityBase.transform)
				{
						Destroy(trans.gameObject);
				}

				// Here item type 1 means weapons and type 2 means costumes, matching the type
				// argument of CellSet.
				int weaponeCount = gachaAPI.gashas.FindAll(x => x.itemType == 1).Count;
				int costumesCount = gachaAPI.gashas.FindAll(x => x.itemType == 2).Count;

				StartCoroutine(buttonControl.ButtonSetting(weaponeCount != 0? true:false, costumesCount != 0? true:false));

				//処理終了まで非表示にするため。
				costumesView.GetComponent<UIScrollView>().enabled = false;
				// The scroll views stay off while cells are added. They are turned back on after
				// the positions have been restored.
				weaponeView.GetComponent<UIScrollView>().enabled = false;

				//コスチュームとウェポンの設定
				//ガシャ分回して回数の設定を設定
				for (int gachaCount = 0; gachaCount < gachaAPI.gashas.Count; gachaCount++)
				{
						bool LoadImage1 = false;
						bool LoadImage2 = false;

						string bannerName = string.Empty;
						string bannerName2 = string.Empty;

						BannerDatas bannerTexture = new BannerDatas();

						//バナー数のカウント
						int bannerCount = 0;

						// Banner textures are loaded only the first time a gashaId is seen.
						// Rebuilds take them from cellsDataList.
						if (cellsDataList.Find(x => x.gashaId == gachaAPI.gashas[gachaCount].gashaId) == null)
						{

								// bannerCount counts the non-empty slots. The indices below map to
								// slots by position, so this relies on the filled banners being
								// the leading slots.
								if (gachaAPI.gashas[gachaCount].banner1 != string.Empty)
								{
										bannerCount++;
								}

								if (gachaAPI.gashas[gachaCount].banner2 != string.Empty)
								{
										bannerCount++;
								}

								if (gachaAPI.gashas[gachaCount].banner3 != string.Empty)
								{
										bannerCount++;
								}

								if (gachaAPI.gashas[gachaCount].banner4 != string.Empty)
								{
										bannerCount++;
								}

								//バナー数からの乱数
								int bannerNum = UnityEngine.Random.Range(0, bannerCount);
								// Random.Range with ints excludes the maximum, so with 3 banners
								// bannerNum is 0, 1 or 2.
								int bannerNum2 = 0;

								//CSVでエントリーされているバナーが二種類以上の場合
								if (bannerCount > 1)
								{
										bannerNum2 = UnityEngine.Random.Range(0, bannerCount);
										// Draws again until the second index differs from the
										// first, so a gacha with two or more banners shows two
										// different ones. With a count of 2 and a first index of
										// 1, the second index is forced to 0.
										while (bannerNum == bannerNum2)
										{
												bannerNum2 = UnityEngine.Random.Range(0, bannerCount);

										}
										if (bannerNum2 == 0)
										{
												bannerName2 = gachaAPI.gashas[gachaCount].banner1;
										}
										else if (bannerNum2 == 1)
										{
												bannerName2 = gachaAPI.gashas[gachaCount].banner2;
										}
										else if (bannerNum2 == 2)
										{
												bannerName2 = gachaAPI.gashas[gachaCount].banner3;
										}
										else if (bannerNum2 == 3)
										{
												bannerName2 = gachaAPI.gashas[gachaCount].banner4;
										}
								}

								//生成しない番号の乱数
								if (bannerNum == 0)
								{
										bannerName = gachaAPI.gashas[gachaCount].banner1;
								}
								else if (bannerNum == 1)
								{
										bannerName = gachaAPI.gashas[gachaCount].banner2;
								}
								else if (bannerNum == 2)
								{
										bannerName = gachaAPI.gashas[gachaCount].banner3;
								}
								else if (bannerNum == 3)
								{
										bannerName = gachaAPI.gashas[gachaCount].banner4;
								}


								//演出用の画像データ
								GashaCellData celldata = new GashaCellData();
								celldata.gashaId = gachaAPI.gashas[gachaCount].gashaId;
								// The loaded main texture is stored both in this cell's
								// BannerDatas and in the cache entry.
								GameSystem.instance.assetbundle_loader.LoadAssetBundle(bannerName, (AssetBundle ab2) => {
										if (ab2 != null)
										{
												string[] a = ab2.GetAllAssetNames();
												bannerTexture.mainTexture = ab2.LoadAsset<Texture>(a[0]);
												celldata.texture = bannerTexture.mainTexture;
										}
										LoadImage1 = true;
								});

								//CSVに二種類以上エントリーされているパナーの場合のみ、追加で読み込む。
								if (bannerCount > 1 && bannerName != bannerName2)
								{
										// The second banner is loaded only when there are several
										// banners and the two names differ. It goes into
										// subTexture.
										GameSystem.instance.assetbundle_loader.LoadAssetBundle(bannerName2, (AssetBundle ab3) => {
												if (ab3 != null)
												{
														string[] a = ab3.GetAllAssetNames();
														bannerTexture.subTexture = ab3.LoadAsset<Texture>(a[0]);
														celldata.subTexture = bannerTexture.subTexture;

														LoadImage2 = true;

												}
										});
										LoadImage2 = true;
								}
								else
								{
										LoadImage2 = true;
								}

								// Waits for the load callbacks before creating the cell, so the
								// cell has its banners when it is built.
								while (LoadImage1 == false || LoadImage2 == false)
								{
										yield return null;
								}

								// Cached only after the loads, so later rebuilds reuse these
								// textures.
								cellsDataList.Add(celldata);

						}
						else
						{
								//二回目以降のデータのロード
								bannerTexture.mainTexture = cellsDataList.Find(x => x.gashaId == gachaAPI.gashas[gachaCount].gashaId).texture;
								bannerTexture.subTexture = cellsDataList.Find(x => x.gashaId == gachaAPI.gashas[gachaCount].gashaId).subTexture;
						}

						GameObject cellType = this.GachaCell;
						float cellSizeData = cellSize;

						// Special gachas use the larger prefab and the 600 spacing.
						if (gachaAPI.gashas[gachaCount].gashaType == (int)TrainingDefine.gachaType.SPECIAL)
						{
								cellType = specialGachaCell;
								cellSizeData = specialCellSize;

						}

						// Gachas of any other item type get no cell.
						if (gachaAPI.gashas[gachaCount].itemType == (int)TrainingDefine.ItemSubType.Costume)
						{
								CellSet(gachaCount, costumesBase, cellType, bannerTexture, cellSizeData, gachaAPI.gashas[gachaCount].itemType);
								
						}
						else if (gachaAPI.gashas[gachaCount].itemType == (int)TrainingDefine.ItemSubType.Weapon)
						{
							
								CellSet(gachaCount, weaponeBase, cellType, bannerTexture, cellSizeData, gachaAPI.gashas[gachaCount].itemType);
							
						}
		
				}

				// Lets a waiting EventSet continue, now that the cells exist.
				isBannerLoad = true;

				// Restores the positions captured in GachaDrawSetting now that every cell is
				// placed.
				GritPositionReset(costumesView, defortCostumesPos, defortCostumesOffset);
				costumesView.GetComponent<UIScrollView>().enabled = true;

				GritPositionReset(weaponeView, defortWeaponePos, defortWeaponeOffset);
				weaponeView.GetComponent<UIScrollView>().enabled = true;


				// Lineup lists are stacked from 0. Costume lineups, whose first object has type 2,
				// come first; weapon lineups with type 1 continue from the same running offset.
				drawListPosition = 0;
				if (gachaAPI.gashaLineups.FindAll(x => x.objects[0].type == 2) != null)
				{
						GashaDrawSetting(gachaAPI.gashaLineups.FindAll(x => x.objects[0].type == 2));
				}
				if (gachaAPI.gashaLineups.FindAll(x => x.objects[0].type == 2) != null)
				{
						GashaDrawSetting(gachaAPI.gashaLineups.FindAll(x => x.objects[0].type == 1));
				}

				if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
				{
						costumesView.GetComponent<UIScrollView>().enabled = false;
				}

				// Backgrounds are loaded once per instance. isLoadEnd stays true for later
				// rebuilds.
				if (isLoadEnd == false)
				{
						GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name, (AssetBundle ab) => {
								if (ab != null)
								{
										string[] a = ab.GetAllAssetNames();

										//サムネイルをset
										bg.mainTexture = ab.LoadAsset<Texture>(a[0]);
										productionBG = bg.mainTexture;
								}
						});
						GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name_result, (AssetBundle ab) => {
								if (ab != null)
								{
										string[] a = ab.GetAllAssetNames();

										//サムネイルをset
										productionResultBG = ab.LoadAsset<Texture>(a[0]);
								}
						});
						GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name_SR, (AssetBundle ab) => {
								if (ab != null)
								{
										string[] a = ab.GetAllAssetNames();

										//サムネイルをset
										productionSRBG = ab.LoadAsset<Texture>(a[0]);
								}
						});
						GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name_SSR, (AssetBundle ab) => {
								if (ab != null)
								{
										string[] a = ab.GetAllAssetNames();

										//サムネイルをset
										productionSSRBG = ab.LoadAsset<Texture>(a[0]);
								}
						});
						GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_pile, (AssetBundle ab) => {
								if (ab != null)
								{
										string[] a = ab.GetAllAssetNames();

										//サムネイルをset
										productionPileBG = ab.LoadAsset<Texture>(a[0]);
								}
						});

						// Waits until all five textures are loaded, since the production receives
						// all of them.
						while (null == productionBG || null == productionResultBG || null == productionSRBG || null == productionSSRBG || null == productionPileBG)
						{
								yield return null;
						}

						isLoadEnd = true;
				}

					//アプリ起動して最初のガシャだけの処理
				if (firstLoadFlg == false)
				{
						// Only the first pass registers the back key.
						firstLoadFlg = true;

						//端末の戻るボタンの設定
						GameSystem.instance.android_backkey.SetEvent(firstLoadEndAction);
				}

			// Every completed pass hides the background cover and the loading indicator and starts
			// the scene.
			firstLoadBG.SetActive(false);
						GameSystem.instance.loading_indicator.SetActive(false);
						GameSystem.instance.scene_manager.StartScene();
			
		}

		private void GashaDrawSetting(List<GachaAPIData.GashaLineup_Data> drawListsContent)
		{

				// Sorts the lineups in descending order, using the order copied from the gachas in
				// GachaDrawSetting. One entry per lineup is stacked under probabilityBase at the
				// current drawListPosition, which then advances by that entry's DrawListSize. The
				// offset carries over between calls.
				drawListsContent.Sort((a, b) =>
				{
						return (b.order - a.order);
				});

				for (int count = 0; count < drawListsContent.Count; count++)
				{
						GachaProbability content = Instantiate(drawListPrefab).GetComponent<GachaProbability>();
						content.transform.SetParent(probabilityBase.transform);
						// Set after SetParent so the entry keeps its unit scale in the parent's
						// space.
						content.transform.localScale = Vector3.one;
						content.transform.localPosition = new Vector3(0, drawListPosition, 0);
						content.AppearanceItemsSetting(drawListsContent[count].name, drawListsContent[count]);
						drawListPosition += content.DrawListSize();
				}
		}

		/// <summary>
		/// YES NOボタンイベントの設定 覚えておくデータはおまけなどチケット消費で遷移するなどの必要データを設定
		/// </summary>
		private void GachaDataSetting(bool gachaOmake, bool cost_type_cp, string itemName, int useNum, bool isTicket, string gachaId, string drawNum)
		{
				Debug.Log(gachaId);
				// Keeps the selection in fields because the popup later calls PlayGacha with no
				// arguments. PlayGacha and DrawWait are handed to the popup as its callbacks.
				this.cost_type_cp = cost_type_cp;
				this.gachaId = gachaId;
				this.drawCounts = drawNum;
				//おまけを抽選するように
				omake = gachaOmake;
				//YES NOボタンの設定
				popUp.ConfirmationLabelSetting(itemName, useNum, isTicket, PlayGacha, DrawWait);
		}
		//ガチャを引いた時の挙動
		public void PlayGacha()
		{

				// The back key is reset as soon as a draw is confirmed.
				GameSystem.instance.android_backkey.Reset();

				// The tutorial draws without the server and never gets a bonus.
				if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
				{
						omake = false;
						EventAction();
				}
				else
				{
						// Checked again because time may pass while the confirmation is open.
						if (!TimeOutCheck(endTime))
						{
								// Input is blocked before the request is sent. DrawGacha receives
								// EventAction and DrawWait as its callbacks.
								DrawWait(true);
								control.DrawGacha(EventAction, DrawWait,cost_type_cp,gachaId, drawCounts);
						}
						else
						{
								//引く前に時間がオーバーしていた場合はポップアップ表示して更新
							control.GetList(null, ResetCells);
						}
				}
		}

		private void ResetCells()
		{
				// Shows the time-up popup, destroys the current cells and rebuilds them from the
				// refreshed list. The layout cursors and the tabs are reset before GachaSetting
				// runs again.
				popUp.ShowTimeUp();
				StartCoroutine(GachaReset());
				weaponeCellPosition = 10;
				costumeCellPosition = 10;
				buttonControl.TabReset();
				StartCoroutine(GachaSetting());
		}


		/// <summary>
		/// 親を設定した、子のオブジェクトを返す
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="chald"></param>
		/// <returns></returns>
		private GameObject ParentSet(GameObject parent, GameObject chald)
		{
				// Instantiates a copy of chald under parent and returns it. If the copy has a
				// GachaProduction, it is given this screen's gacha manager.
				GameObject gameObject = Instantiate(chald);
				gameObject.transform.SetParent(parent.transform);
				// SetParent keeps the world transform, so the local scale is set back to one.
				gameObject.transform.localScale = Vector3.one;

			if(null != gameObject.GetComponent<GachaProduction>())
			{
				gameObject.GetComponent<GachaProduction>().gacha_manager = gacha_manager_;
			}

				return gameObject;
		}

		/// <summary>
		/// 時間切れの判定
		/// </summary>
		/// <param name="time">string書式 yyyy-mm-dd 00:00:00</param>
		/// <returns></returns>
		private bool TimeOutCheck(string time)
		{
				//現在時間
				System.DateTime nowTime = System.DateTime.Now;
				// Returns true only when the current local time is later than the given time.
				// defortTime is treated as never expired. DateTime.Parse throws a FormatException
				// on a string it cannot read.
				bool isDeta = false;

				if ( time == defortTime )
				{
						isDeta = false;
				}
				else
				{
						//時間書式に引けて条件分岐使用がないためパースして判定する。書式　デフォルト(yyyy-mm-dd 00:00:00) 
						System.DateTime parseTime = DateTime.Parse(time);

						//現在時間が終了時刻を超えたときにtrue
						isDeta = nowTime > parseTime;
				}

				return isDeta;
		}

		/// <summary>
		/// 演出とコルーチンのスタートを呼ぶ
		/// </summary>
		private void EventAction()
		{
				// The omake field is read when the draw callback runs, not when the cell was
				// clicked.
				StartCoroutine(EventSet(omake));
		}

		//ガシャの演出開始
		private IEnumerator EventSet(bool omake = false)
		{
				// Copied into a field so that ListResetEnd, which runs later as a callback, sees
				// the same bonus flag.
				isOmake = omake;
				//演出用変数の初期化
				drawPrefab = null;


				// A new production object is created under productionBase for each draw.
				GameObject obj = ParentSet(productionBase, production);

				drawPrefab = obj.GetComponent<GachaProduction>();

				/*チュートリアル用*/
				var tutorialList = new List<GachaAPIData.GachaDrawDate>();
				// The tutorial branch uses this single fixed result instead of server draw data.
				var tutorialParam = new GachaAPIData.GachaDrawDate();
				tutorialParam.id = 1000;
				tutorialParam.newCharaFlg = 1;
				tutorialParam.newFlg = 1;
				tutorialParam.type = 2;
				tutorialList.Add(tutorialParam);

				// The backgrounds are handed over before ProductionSetting starts.
				StartCoroutine(drawPrefab.BGSetting(productionBG, productionResultBG, productionSRBG, productionSSRBG, productionPileBG));

				if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
				{
						//チュートリアル用
						StartCoroutine(
							drawPrefab.ProductionSetting(
							isOmake, gacha_n,
							tutorialList, control.loadingObject,
							detailCamera, null, cosModel, null));
						// In the tutorial, input is unblocked and the cells are cleared straight
						// away.
						DrawWait(false);
						StartCoroutine(GachaReset());
				}

				else
				{
						// Fetches the data refreshed by the draw and updates the currency shown.
						gachaAPI = control.GetData();
						userParam.SetManadite(gachaAPI.pointList.raremanadite, gachaAPI.pointList.manadite);
						// Cleared on every draw so a bonus popup from an earlier draw is never
						// reused.
						omakeAction = null;
						//おまけがあるかないか判定、あった場合はおまけ演出の方も呼ぶ
						if (isOmake)
						{
								//おまけ初期化
								omakeAction = popUp.ShowOmake;
						}
						// Waits until GachaSetting has finished building the cells. The flag is
						// then cleared, so the next draw waits for the next build.
						while (isBannerLoad == false)
						{
								yield return null;
						}

						isBannerLoad = false;

						// Removes the old cells. control.GetList then fetches the item list and
						// calls ListResetEnd, which starts the production.
						StartCoroutine(GachaReset());
						//演出終了まで押せないようにする
						DrawWait(false);
						//ガシャの演出に渡すデータを作成
						control.GetList(ListResetEnd, null);
				}

				yield return null;
		}

		/// <summary>
		/// リストデータを受け取って、getitemから演出を行う
		/// </summary>
		private void ListResetEnd()
		{
				// Uses the drawPrefab, bonus flag and bonus action that EventSet prepared, with
				// the items returned by control.GetDrawItems.
				StartCoroutine(drawPrefab.ProductionSetting(isOmake, gacha_n, control.GetDrawItems(), control.loadingObject, detailCamera, weponeModel, cosModel, omakeAction));
		}

		//戻るボタンを押した際に背景オブジェクトのみ非表示に
		public void BackAction()
		{
				// Shows the background cover object again.
				firstLoadBG.SetActive(true);
		}

		private void OmakePopUp()
		{
				popUp.ShowOmake();
				Debug.Log("おまけ表示");
		}

		IEnumerator GachaReset()
		{
				// Turns off both scroll views and destroys every cell in both tabs.
				StartCoroutine(ViewEnabled(false));

				DestroyChild(costumesBase);
				DestroyChild(weaponeBase);
				yield return null;
		}

		IEnumerator ViewEnabled(bool isenable)
		{
				costumesView.GetComponent<UIScrollView>().enabled = isenable;
				weaponeView.GetComponent<UIScrollView>().enabled = isenable;
				yield break;
		}

		private void DestroyChild(GameObject obj)
		{
				// Unity's Destroy removes objects only after the current frame's update, so
				// destroying children inside this loop does not change the set being iterated.
				foreach (Transform children in obj.transform)
				{
						Destroy(children.gameObject);
				}
		}

		//boxColliderがあるオブジェクトを有効化無効化してボタンを触れなくする処理
		private void DrawWait(bool waitFlg)
		{
				// The collider and the flag always change together. The collider blocks touches,
				// and the flag makes the click handlers return early.
				waitCollider.enabled = waitFlg;
				gachaDrawWait = waitFlg;
		}

		//ガシャのコール時にどの演出に入るのかの判定

		public class DrawGachaData
		{
				/// <summary>
				/// Result of a cell's setting call: the items used per play, the draws per play,
				/// and whether the user owns enough to play.
				/// </summary>
				public int useItemNum;
				public int drawNums;
				public bool isPlayGacha;

		}

		/// <summary>
		/// Main banner texture and optional second banner texture passed to a cell's BannerChange.
		/// </summary>
		public class BannerDatas
		{
				public Texture mainTexture;
				public Texture subTexture;

		}
}
