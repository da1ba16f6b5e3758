/*
 * Plays the animated reveal for a finished gacha draw and then walks the player through each drawn
 * weapon or costume. `ProductionSetting` is the entry point. It looks up master data for every
 * draw entry, rolls a displayed rarity per item with `RareCheck`, and waits for the asset-bundle
 * atlases. It then lets `RareUp` dress the sprites and starts `Production`, which runs a timed
 * LeanTween sequence (`PillerProduction`, then `PanelAction`). When the sequence ends or is
 * skipped, `GachaDetailSet`, `NextButton` and `ModelLoadEnd` step the shared counter `darawCount`
 * through `cellDataList` and the voice lists, all indexed in draw order. Result and unlock popups
 * come next, and `PopUpDraw` tears the object down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GachaAPIData;
using TrainingSelect_Common;
using TrainingSelect_Present;
using UnityEngine;
using WebClient.Struct;

// gacha演出を再生するクラスです
public class GachaProduction : MonoBehaviour
{
	// 単発かどうか
	private bool isSingle = true;

	/// <summary>
	/// Tint colours indexed by the reveal stage (`startConfeti`, 0 to 3) in `ItemColorChenge`, so
	/// the list needs at least four entries.
	/// </summary>
	[SerializeField]
	private List<Color> colorList = new List<Color>();

	// スキップ用のパネル
	[SerializeField]
	private GameObject skipPanel;

	[SerializeField]
	private UILabel newOpenLabel;

	[SerializeField]
	private Common.ItemIcon item_prefab;

	/*
	*  AdvSystem.isLastPage → 最後のページのときに渡す
	*  他はnull渡し
	*/
	private Action popupAction = null;

	// おまけから遷移した場合かどうか
	private bool isOmake = false;

	#region Control
	/// <summary>
	/// Rarity values as they appear in master data and in `rareList`: 0 is the lowest and 4 the
	/// highest.
	/// </summary>
	private const int RARITY_N_ = 0;
	private const int RARITY_R_ = 1;
	private const int RARITY_HR_ = 2;
	private const int RARITY_SR_ = 3;

	private const int RARITY_SSR_ = 4;
	/// <summary>
	/// Upper bound on unlock messages joined into one popup; any further messages stay in
	/// `openCharaList` for the next popup shown by `CloseNewCharacterPopUp`.
	/// </summary>
	private const int MAX_CHARACTER_DRAW = 5;

	// panel or Please
	[SerializeField]
	private List<UISprite> panels;

	/// <summary>
	/// Text overlays on the item panels; `RareUp` hides all of them once the reveal stage is above
	/// 0.
	/// </summary>
	[SerializeField]
	private List<UISprite> panelsText;

	/// <summary>
	/// Per-entry "new" badges, indexed like `drawResponse`; only the multi-draw branch of
	/// `ProductionSetting` turns them on.
	/// </summary>
	[SerializeField]
	private List<GameObject> newObjects = new List<GameObject>();

	[SerializeField]
	private GameObject endPanel;

	[SerializeField]
	private UISprite select;

	[SerializeField]
	private UISprite graf;

	[SerializeField]
	private GameObject production;
	[SerializeField]
	private UISprite grafImage;

	[SerializeField]
	private UISprite flash;

	[SerializeField]
	private UISprite load_flash;

	[SerializeField]
	private GameObject smoke;

	[SerializeField]
	private GameObject normal_smoke;

	[SerializeField]
	private GameObject smoke_sr_over;

	[SerializeField]
	private UISprite one;

	[SerializeField]
	private UISprite ten;

	[SerializeField]
	private UISprite hundred;

	[SerializeField]
	private GameObject piller;

	[SerializeField]
	private GameObject cover;

	[SerializeField]
	private GameObject storehouse;

	[SerializeField]
	private Transform pillerTarget;

	[SerializeField]
	private Transform storehouseTarget;

	[SerializeField]
	private Transform storehouseFirstTarget;

	[SerializeField]
	private UISprite updateObject;

	[SerializeField]
	private GameObject updataEffect;

	[SerializeField]
	private UIButton closeButton;

	[SerializeField]
	private UIButton characterCloseButton;

	[SerializeField]
	private GameObject skipText;

	/// <summary>
	/// Atlases filled in by the asset-bundle callbacks in `ProductionSetting`; they stay null when
	/// their bundle is not requested, for example the rarity atlases when every displayed rarity is
	/// 0.
	/// </summary>
	private UIAtlas panelMat;
	private UIAtlas selectMat;
	private UIAtlas noiseMat;
	private UIAtlas atlas_n;
	private UIAtlas atlas_hr;
	private UIAtlas atlas_sr;
	private UIAtlas atlas_ssr;

	/// <summary>
	/// Sprite-name prefixes; `RareUp` appends the reveal stage, so an SR reveal (stage 2) uses
	/// `GRAF_STR` + "2" and `SELECTED_STR` + "2".
	/// </summary>
	private const string SELECTED_STR = "gacha_win_02_";
	private const string GRAF_STR = "gacha_win_01_";
	private const string NOISE_STR = "gacha_noise_0";

	/// <summary>
	/// Final scale of the selection frame in its easeInBack burst, reached just before the frame is
	/// destroyed.
	/// </summary>
	private Vector3 selectScale = new Vector3(2f, 2f, 2f);
	/// <summary>
	/// Full width of the growing gauge; `GrafSizeChange` maps 0..588 onto the 0..100 counter, so a
	/// width of 294 shows 50.
	/// </summary>
	private float grafMaxSize = 588f;
	private Color flashEndColor = new Color(1f, 1f, 1f, 1f);
	private Vector3 zoomSize = new Vector3(1.5f, 1.5f, 1.5f);

	#region 背景
	[SerializeField]
	private UITexture gasha_BG_Texture;
	[SerializeField]
	private UITexture gasha_Pillar_BG_Texture;
	[SerializeField]
	private GameObject continuousGachaResult;
	#endregion 背景

	[SerializeField]
	private GameObject effectPrefab;
	[SerializeField]
	private GameObject effectRainbowPrefab;

	/// <summary>
	/// Per-panel stagger in seconds, set to 3 / `panels.Count`; with 10 panels it is 0.3, so panel
	/// i starts at 0.3 × (i + 1) and the last starts at 3.0 s.
	/// </summary>
	private float WAITTIME;

	/// <summary>
	/// Index into `drawResponse` for the single-draw path; `ProductionSetting` bumps it to 1 after
	/// `ItemSetting()`, which is what lets `CloseGetItemPopup` reach `PopUpDraw`.
	/// </summary>
	private int popupDrawCount = 0;
	/// <summary>
	/// Number of entries processed by `ProductionSetting`, so it ends equal to the draw count;
	/// `NextButton` compares it with `darawCount` to decide between the next detail and the result
	/// list.
	/// </summary>
	private int drawItemCount = 0;
	private bool isNewObject = false;

	/// <summary>
	/// Highest displayed rarity seen so far by `RareCheck`; both fields are raised together, and
	/// `RareUp` receives `maxRareProduction`.
	/// </summary>
	private int maxRare = 0;
	private int maxRareProduction = 0;
	/// <summary>
	/// Set by `RareUp` for SR and SSR reveals; it decides whether a particle effect is created and
	/// whether the noise flash plays.
	/// </summary>
	private bool isDrawParticre = false;
	private bool isMaxRare = false;
	/// <summary>
	/// Set by `RareCheck` on a rare roll for a real SSR; it makes the first reveal show SR and adds
	/// a second upgrade reveal at the end of `PanelAction`.
	/// </summary>
	private bool isUpProduction = false;
	/// <summary>
	/// True as soon as any entry is not type 1; it affects the whole reveal (no pillar, gauge
	/// animation, single-draw timing) and the table used for the top item icon.
	/// </summary>
	private bool isCostume = false;
	private GameObject costumeEffect;
	private GameObject upEffect;
	private Texture bg_texture;
	private Texture bg_textureResult;
	private Texture bg_textureSR;
	private Texture bg_textureSSR;
	private Texture bg_pile_texture;
	#endregion Control

	// 紙吹雪
	[SerializeField]
	private GameObject maskObject;
	[SerializeField]
	private GameObject characterImage;
	[SerializeField]
	private UISprite noiseImage;
	[SerializeField]
	private UIPanel noiseBase;

	// ガチャの管理
	public GachaManager gacha_manager { get; set; }

	/// <summary>
	/// Weapon or costume id of the item shown at the highest displayed rarity, recorded only once
	/// that rarity reaches 3; `RareUp` uses it for the big icon.
	/// </summary>
	private int maxRareCharaID;

	/// <summary>
	/// The draw entries in server order; every per-item list here (`rareList`, `cellDataList`,
	/// voice lists) uses the same index.
	/// </summary>
	private List<GachaAPIData.GachaDrawDate> drawResponse = new List<GachaAPIData.GachaDrawDate>();

	// 解放キャラクターのリスト
	private List<string> openCharaList = new List<string>();

	// キャラクター排出リスト
	// ドロップ通知
	private string drawItemList = string.Empty;

	// 出現した物のレアリティリスト
	private List<int> rareList = new List<int>();

	// drawの種類 image or pont
	private int drawType;

	/// <summary>
	/// Model helper for character display; `GachaDetailSet` uses it for both costume and weapon
	/// draws.
	/// </summary>
	private TrainingSelect_Common.CharaDetailModel charaModelData;

	/// <summary>
	/// One cell per draw entry, indexed like `drawResponse`; it needs at least as many cells as
	/// entries, and `GachaDetailSet` reads their `costumeData` and `weaponeData`.
	/// </summary>
	[SerializeField]
	private List<GachaCellData> cellDataList;

	// 詳細表示系
	private SetWeaponModel weaponeModelData;

	private GameObject loadingObject;

	// ガチャ詳細表示
	private GameObject detailObject;

	[SerializeField]
	private GameObject skipButton;

	[SerializeField]
	private GameObject nextButton;

	[SerializeField]
	private GameObject _DiscriptionWindow;

	/// <summary>
	/// The description window currently on screen; `NextButton` does nothing beyond cancelling
	/// tweens and audio while this is null.
	/// </summary>
	private GameObject _Window;
	/// <summary>
	/// Set once teardown or a scene change has been committed, so later `PopUpDraw` calls return at
	/// once.
	/// </summary>
	private bool ischangeScene;

	/// <summary>
	/// Index of the item whose detail and model are being shown; only `ModelLoadEnd` advances it,
	/// after a model load completes.
	/// </summary>
	private int darawCount = 0;

	// SE再生系
	private List<string> voiceSheetName = new List<string>();
	/// <summary>
	/// Cue names, parallel to `voiceSheetName` and appended in draw order by `VoiceNameString`;
	/// `VoicePlay` reads both lists at `darawCount`.
	/// </summary>
	private List<string> voicequeName = new List<string>();

	// BGを先読みしたものに変更する
	// 背景のみ変更されます
	public IEnumerator BGSetting(Texture bg, Texture resultBG, Texture bgSR, Texture bgSSR, Texture pilebg)
	{
		// Only stores the textures; `RareUp` and the reveal timeline assign them later, so this
		// has to run before `ProductionSetting` reaches `RareUp` or the backgrounds are set to
		// null.
		bg_texture = bg;
		bg_textureResult = resultBG;
		bg_textureSR = bgSR;
		bg_textureSSR = bgSSR;

		bg_pile_texture = pilebg;
		// Yields a single frame so the caller can drive this as a coroutine.
		yield return null;
	}

	// 演出を作成する
	// この中でDelegateを実行したりしない
	public IEnumerator ProductionSetting(bool omake, UIAtlas gacha_n, List<GachaAPIData.GachaDrawDate> drawList, GameObject loading, GameObject detail,
	SetWeaponModel model = null, TrainingSelect_Common.CharaDetailModel cosModel = null, Action action = null)
	{
		// The N atlas is supplied by the caller rather than loaded here, which is why an all-N
		// draw needs no rarity bundles.
		atlas_n = gacha_n;

		detailObject = detail;
		// The model helpers are optional; each is initialised only when passed in.
		if (model != null)
		{
			weaponeModelData = model;
			weaponeModelData.WeaponeListInit();
		}

		if (cosModel != null)
		{
			charaModelData = cosModel;
			charaModelData.InitList();
		}

		loadingObject = loading;

		// The close button stays disabled until a result or unlock popup path re-enables it.
		closeButton.enabled = false;
		// Reads the first entry to pick the intro style, so an empty draw list throws here.
		drawType = drawList[0].type;

		drawResponse = drawList;

		popupAction = action;
		isOmake = omake;
		maxRare = 0;

		// For each entry, type 1 is looked up as a weapon and anything else as a costume. Each
		// cell gets `PopUpDraw` as its long-tap action and its "new" flag. `RareCheck` appends to
		// `rareList` in the same order, so `rareList[i]` always matches entry i.
		for (int i = 0; i < drawList.Count; i++)
		{
			// キャラの時
			if (drawList[i].type == 1)
			{
				MasterCharacterWeaponsData weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[drawList[i].id];

				cellDataList[i].LongTapAction(PopUpDraw, weapon);
				cellDataList[i].isNewFlg = (drawList[i].newFlg == 1);

				MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[weapon.characterId];

				RareCheck(weapon.rarity, weapon.weaponId, true);

				// Builds the multi-draw result text as one "first name:item name" line per entry.
				drawItemList += chara.characterFirstName + ":" + weapon.weaponName + "\n";
			}
			// 衣装
			else
			{
				// A single costume entry marks the whole draw as a costume draw.
				isCostume = true;
				MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[drawList[i].id];

				cellDataList[i].isNewFlg = (drawList[i].newFlg == 1);
				cellDataList[i].LongTapAction(PopUpDraw, null, costume);

				MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[costume.characterId];

				RareCheck(costume.rarity, costume.costumeId, false);

				drawItemList += chara.characterFirstName + ":" + costume.costumeName + "\n";
			}

			drawItemCount++;
        }

        // Exactly one entry keeps the single-draw flow; two or more switch every later branch to
        // the multi-draw flow.
        if (drawList.Count > 1)
        {
            this.isSingle = false;
        }

		// Completion flags set inside the asset-bundle callbacks; the wait loop below polls until
		// all six are true.
		bool atlasLoad_hr = false;
		bool atlasLoad_sr = false;
		bool atlasLoad_ssr = false;
		bool noiseLoad = false;
		bool selectLoad = false;
		bool grafLoad = false;
		// `isUpProduction` was decided by `RareCheck` in the loop above, so the upgrade effect is
		// created here hidden and parented to this object.
		if (isUpProduction)
		{
			upEffect = Instantiate(updataEffect);
			upEffect.SetActive(false);
			upEffect.transform.SetParent(this.transform);
			upEffect.transform.localScale = Vector3.one;
			upEffect.transform.localPosition = Vector3.zero;
		}

		// The R/HR, SR and SSR atlases are requested only when some displayed rarity is above 0;
		// otherwise their flags are set directly, since only `atlas_n` is used.
		if (0 < maxRareProduction)
		{
			// Each callback loads the first asset in the bundle as a `UIAtlasListData`,
			// initialises it, picks one atlas by key and then raises its flag.
			GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_gacha_r_hr", (file) =>
			{
				UIAtlasListData atlas = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
				atlas.Init();

				if (null != atlas &&
					!string.IsNullOrEmpty("atlas_gacha_r_hr"))
				{
					this.atlas_hr = atlas["gacha_win_00"];
				}
				else
				{
					Debug.LogError("R_HR NotAtlas");
				}

				atlasLoad_hr = true;
			});

			GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_gacha_sr", (file) =>
			{
				UIAtlasListData atlas = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
				atlas.Init();

				if (null != atlas &&
				  !string.IsNullOrEmpty("Gacha_SR"))
				{
					this.atlas_sr = atlas["gacha_win_00"];
				}
				else
				{
					Debug.LogError("SR NotAtlas");
				}

				atlasLoad_sr = true;
			});

			GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_gacha_ssr", (file) =>
			{
				UIAtlasListData atlas = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
				atlas.Init();

				if (null != atlas &&
				  !string.IsNullOrEmpty("atlas_gacha_ssr"))
				{
					this.atlas_ssr = atlas["gacha_win_00"];
				}
				else
				{
					Debug.LogError("SSR NotAtlas");
				}

				atlasLoad_ssr = true;
			});

			// The noise atlas is needed only when the top displayed rarity is 3 or 4, because
			// `RareUp` shows noise only for stages 2 and 3.
			if (3 <= this.maxRareProduction)
			{
				GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_noise", (file) =>
				{
					UIAtlasListData atlas = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
					atlas.Init();

					if (null != atlas &&
					  !string.IsNullOrEmpty("atlas_noise"))
					{
						this.noiseMat = atlas["gacha_noise_00"];
					}
					else
					{
						Debug.LogError("noise NotAtlas");
					}

					noiseLoad = true;
				});
			}
			else
			{
				noiseLoad = true;
			}
		}
		else
		{
			atlasLoad_hr = true;
			atlasLoad_sr = true;
			atlasLoad_ssr = true;
			noiseLoad = true;
		}
		
		// The selection-frame and gauge atlases are loaded for every draw, because `RareUp` uses
		// them at every rarity, including all-N.
		GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_selected", (file) =>
		{
			UIAtlasListData atlas = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
			atlas.Init();

			if (null != atlas &&
			  !string.IsNullOrEmpty("atlas_selected"))
			{
				this.selectMat = atlas["gacha_win_02_0"];
			}
			else
			{
				Debug.LogError("selected NotAtlas");
			}

			selectLoad = true;
		});

		GameSystem.instance.assetbundle_loader.LoadAssetBundle("atlas_please", (file) =>
		{
			UIAtlasListData atlas = file.LoadAsset<UIAtlasListData>(file.GetAllAssetNames()[0]);
			atlas.Init();

			if (null != atlas &&
			  !string.IsNullOrEmpty("atlas_please"))
			{
				this.panelMat = atlas["gacha_win_01_0"];
			}
			else
			{
				Debug.LogError("Please NotAtlas");
			}

			grafLoad = true;
		});

		// Waits frame by frame for every callback; if any callback never runs, this coroutine
		// never moves past this point.
		while (!atlasLoad_hr || !atlasLoad_sr || !atlasLoad_ssr || !selectLoad || !grafLoad || !noiseLoad)
		{
			yield return null;
		}

		yield return null;
		// `RareUp` must run after the atlases arrive, because it assigns them to sprites.
		RareUp(maxRareProduction);

		// `isDrawParticre` and `isMaxRare` are set inside `RareUp`, so the effect choice has to
		// come after that call: rainbow for SSR, plain for SR.
		if (isDrawParticre)
		{
			if (isMaxRare)
			{
				costumeEffect = Instantiate(effectRainbowPrefab);
			}
			else
			{
				costumeEffect = Instantiate(effectPrefab);
			}
			costumeEffect.SetActive(false);
			costumeEffect.transform.SetParent(this.transform);
			costumeEffect.transform.localScale = Vector3.one;
			costumeEffect.transform.localPosition = Vector3.zero;
		}

		// For example, 10 panels give 0.3 s; zero panels would give an infinite float rather than
		// an exception.
		WAITTIME = 3f / panels.Count;

		if (isSingle)
		{
			// The single path reads entry `popupDrawCount` (0), then advances it to 1, which
			// `CloseGetItemPopup` later relies on.
			ItemSetting();
			popupDrawCount++;
		}
		else
		{
			// The multi path places an item icon under each cell, records voice and unlock data
			// through `ItemSetting`, and shows the "new" badge for new entries.
			for (int i = 0; i < drawResponse.Count; i++)
			{
				Common.ItemIcon itemIcon = Instantiate(item_prefab);
				itemIcon.transform.SetParent(cellDataList[i].transform);
				itemIcon.transform.localScale = UnityEngine.Vector3.one;
				itemIcon.transform.localPosition = Vector3.zero;

				ItemSetting(itemIcon, drawResponse[i]);

				if (drawResponse[i].newFlg == 1)
				{
					newObjects[i].SetActive(true);
				}
				itemIcon.setItemTag(true);
				itemIcon.setShadow(true);
			}

			// Joins up to five unlock messages for the first popup. For example, with 7 messages,
			// entries 0 to 4 are joined, `newCharaCount` becomes 5 and those five are removed. Two
			// remain, so the hint is not added yet.
			int newCharaCount = 0;
			for (int i = 0; i < MAX_CHARACTER_DRAW; i++)
			{
				if (openCharaList.Count <= i)
				{
					continue;
				}
				newCharaCount = i + 1;
				newOpenLabel.text += openCharaList[i];
			}

			// Removes from a snapshot so the indices stay stable; `Remove` drops the first equal
			// string, so duplicate messages are still removed one per pass.
			List<string> openData = new List<string>(openCharaList);
			for (int i = 0; i < newCharaCount; i++)
			{
				openCharaList.Remove(openData[i]);
			}

			if (openCharaList.Count == 0)
			{
				newOpenLabel.text += "\n育成→パートナーから変更が可能です";
			}
		}

		yield return null;
		// Starts the timed reveal; no delegates run before this point.
		Production();
	}

	/// <summary>
	/// Picks the rarity shown during the reveal, which may be lower than the real one, and tracks
	/// the top shown rarity and its item. `charaID` is a weapon id or a costume id, depending on
	/// the caller.
	/// </summary>
	private void RareCheck(int rare, int charaID, bool isWeapone = false)
	{
		int openRare = rare;

		if (rare == 4)
		{
			// `Random.Range` with ints excludes the maximum, so this draws 0..98, and only 97 or
			// 98 trigger the upgrade: 2 chances in 99. The flag is never cleared, so it also
			// affects later SSR entries.
			int upRaity = UnityEngine.Random.Range(0, 99);
			if (97 <= upRaity)
			{
				isUpProduction = true;
			}
		}

		int keiResult = 10;
		// One roll from 0..9 decides the displayed rarity below: real 0 and 1 are shown as they
		// are.
		int keiRand = UnityEngine.Random.Range(0, keiResult);

		if (rare == 1)
		{
			if (5 < keiRand)
			{
				openRare = rare;
			}
		}
		else if (rare == 2)
		{
			// For a real 2, rolls 4 to 9 show 1 and rolls 0 to 3 show 2.
			if (5 < keiRand)
			{
				openRare = rare - 1;
			}
			else if (3 < keiRand)
			{
				openRare = rare - 1;
			}
		}
		else if (rare == 3)
		{
			Debug.Log("RANDOMNUM:" + keiRand);
			// For a real 3, rolls 6 to 9 show 3, rolls 3 to 5 show 1 and rolls 0 to 2 show 3.
			if (5 < keiRand)
			{
				openRare = rare;
			}
			else if (3 < keiRand)
			{
				openRare = rare - 2;
			}
			else if (2 < keiRand)
			{
				openRare = rare - 2;
			}
		}
		else if (rare == 4)
		{
			// For a real 4, rolls 6 to 9 show 4, or 3 once `isUpProduction` is set. Rolls 4 and 5
			// show 3, rolls 2 and 3 show 1, and rolls 0 and 1 show 4.
			if (5 < keiRand)
			{
				openRare = rare;
				if (isUpProduction)
				{
					openRare = rare - 1;
				}
			}
			else if (3 < keiRand)
			{
				openRare = rare - 1;
			}
			else if (2 < keiRand)
			{
				openRare = rare - 3;
			}
			else if (1 < keiRand)
			{
				openRare = rare - 3;
			}
		}

		rareList.Add(openRare);

		Debug.Log("RARITY:" + openRare);
		// Raised only on a strictly higher value, so ties keep the earlier maximum.
		if (openRare > maxRare)
		{
			maxRareProduction = openRare;
			maxRare = openRare;
		}

		// Equal values overwrite, so the last item at the top rarity wins: shown rarities 3, 4, 4
		// record the id of the third entry.
		if (3 <= maxRareProduction && openRare == maxRare)
		{
			maxRareCharaID = charaID;
		}
	}

	/// <summary>
	/// `colorNum` is the reveal stage from `RareUp`, so it ranges from 0 to 3 and indexes
	/// `colorList`.
	/// </summary>
	private void ItemColorChenge(int colorNum)
	{
		hundred.color = colorList[colorNum];
		ten.color = colorList[colorNum];
		one.color = colorList[colorNum];

		grafImage.color = colorList[colorNum];
	}

	// この中にすべての演出を集める
	private void RareUp(int Rare)
	{
		// Sets the default backgrounds; the SR and SSR branches below replace the main one.
		gasha_BG_Texture.mainTexture = bg_texture;
		gasha_Pillar_BG_Texture.mainTexture = bg_pile_texture;

		// 一番レアリティの高いモノのレアリティを入れる
		int startConfeti = 0;
		UIAtlas changeAtlas = atlas_n;

		// 完了後のBG
		gasha_BG_Texture.mainTexture = bg_texture;

		// R and HR map to stage 1 with the R/HR atlas, SR to stage 2 and SSR to stage 3. With the
		// upgrade flag, an SSR is staged as SR (Rare 3, stage 2) so the second reveal can show the
		// jump.
		if (0 < Rare)
		{
			if (Rare == RARITY_R_)
			{
				startConfeti = 1;
				changeAtlas = atlas_hr;
			}
			else if (Rare == RARITY_HR_)
			{
				startConfeti = 1;
				changeAtlas = atlas_hr;
			}
			else if (Rare == RARITY_SR_)
			{
				startConfeti = 2;
				changeAtlas = atlas_sr;
				maskObject.SetActive(true);
				gasha_BG_Texture.mainTexture = bg_textureSR;
				isDrawParticre = true;
			}
			else if (Rare == RARITY_SSR_)
			{
				startConfeti = 3;
				changeAtlas = atlas_ssr;
				maskObject.SetActive(true);
				isMaxRare = true;
				gasha_BG_Texture.mainTexture = bg_textureSSR;
				isDrawParticre = true;
				if (isUpProduction)
				{
					Rare = RARITY_SSR_ - 1;
					startConfeti -= 1;
				}
			}

			// For SR or above, shows a big icon of `maxRareCharaID`. The lookup table follows
			// `isCostume`, so that id must come from the same table.
			if (3 <= Rare)
			{
				Common.ItemIcon icon = Instantiate(item_prefab);
				icon.transform.SetParent(characterImage.transform);
				icon.transform.localScale = UnityEngine.Vector3.one;
				icon.transform.localPosition = Vector3.zero;
				if (isCostume)
				{
					MasterCharacterCostumeData cos_master = GameSystem.instance.master_data_service.masterCharacterCostumes[this.maxRareCharaID];
					icon.chanageIcon(Common.ItemIcon.ItemCategory.Costume, this.maxRareCharaID, 0, 0, cos_master.characterId, cos_master.rarity);
				}
				else
				{
					MasterCharacterWeaponsData wepon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[this.maxRareCharaID];
					icon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, this.maxRareCharaID, 0, 0, wepon_master.characterId, wepon_master.rarity);
				}
			}

			// アップ演出系アイコンが存在したら
			if (isUpProduction)
			{
				// The upgrade overlay starts on the SR window sprite.
				updateObject.atlas = atlas_sr;
				updateObject.spriteName = "gacha_win_00";
			}

			// アイコン
			for (int i = 0; i < rareList.Count; i++)
			{
				if (rareList[i] == 0)
				{
					panels[i].atlas = atlas_n;
				}
				else if (rareList[i] == 1 || rareList[i] == 2)
				{
					panels[i].atlas = atlas_hr;
				}
				else if (rareList[i] == 3)
				{
					panels[i].atlas = atlas_sr;
				}
				else if (rareList[i] == 4)
				{
					if (isUpProduction)
					{
						panels[i].atlas = atlas_sr;
					}
					else
					{
						panels[i].atlas = atlas_ssr;
					}
				}

				panels[i].spriteName = "gacha_win_00";
				ActiveChenge(panels[i].gameObject);
			}

			// nは存在しない時に消えてはいけない
			if (startConfeti != 0)
			{
				for (int i = 0; i < panelsText.Count; i++)
				{

					panelsText[i].gameObject.SetActive(false);
				}
			}


			graf.atlas = panelMat;
			// For example, stage 3 gives the sprite names `GRAF_STR` + "3" and `SELECTED_STR` +
			// "3".
			graf.spriteName = GRAF_STR + startConfeti.ToString();

			select.atlas = selectMat;
			select.spriteName = SELECTED_STR + startConfeti.ToString();

			endPanel.GetComponent<UISprite>().atlas = changeAtlas;
			endPanel.GetComponent<UISprite>().spriteName = "gacha_win_00";

			ActiveChenge(graf.gameObject);
			ActiveChenge(select.gameObject);
			ActiveChenge(endPanel.gameObject);

			// noiseの生成
			if (startConfeti == 2)
			{
				noiseImage.atlas = noiseMat;
				noiseImage.spriteName = "gacha_noise_00";
				noiseImage.MakePixelPerfect();
			}
			else if (startConfeti == 3)
			{
				noiseImage.atlas = noiseMat;
				noiseImage.spriteName = "gacha_noise_01";
				noiseImage.MakePixelPerfect();
			}
			ActiveChenge(noiseImage.gameObject);
			
			// The pillar and storehouse sprites are set up only for weapon draws; the smoke prefab
			// is chosen by stage, with SR and above using the stronger one, and is kept hidden
			// until `PillerProduction` shows it.
			if (!isCostume)
			{
				piller.GetComponent<UISprite>().atlas = changeAtlas;
				piller.GetComponent<UISprite>().spriteName = "gasha_storehouse_pillar";
				//bigbox
				cover.GetComponent<UISprite>().atlas = changeAtlas;
				storehouse.GetComponent<UISprite>().atlas = changeAtlas;
				cover.GetComponent<UISprite>().spriteName = "gasha_storehouse_cover";
				storehouse.GetComponent<UISprite>().spriteName = "gasha_storehouse";

				ActiveChenge(piller);
				ActiveChenge(cover);
				ActiveChenge(storehouse);

				if (2 <= startConfeti)
				{
					smoke = Instantiate(smoke_sr_over);
				}
				else
				{
					smoke = Instantiate(normal_smoke);
				}
				smoke.SetActive(false);
				smoke.transform.SetParent(this.transform);
				smoke.transform.localScale = Vector3.one;
				smoke.transform.localPosition = Vector3.zero;
			}

		}
		else
		{
			// In the all-N case, only panels with rarity 0 get an atlas assignment, and every
			// storehouse sprite uses `atlas_n`.
			for (int i = 0; i < rareList.Count; i++)
			{
				if (rareList[i] == 0)
				{
					panels[i].atlas = atlas_n;
				}
			}

			endPanel.GetComponent<UISprite>().atlas = changeAtlas;
			endPanel.GetComponent<UISprite>().spriteName = "gacha_win_00";

			graf.atlas = panelMat;
			graf.spriteName = GRAF_STR + startConfeti.ToString();

			select.atlas = selectMat;
			select.spriteName = SELECTED_STR + startConfeti.ToString();

			ActiveChenge(graf.gameObject);
			ActiveChenge(select.gameObject);
			ActiveChenge(endPanel.gameObject);

			if (!isCostume)
			{
				piller.GetComponent<UISprite>().atlas = atlas_n;
				piller.GetComponent<UISprite>().spriteName = "gasha_storehouse_pillar";
				//bigbox
				cover.GetComponent<UISprite>().atlas = atlas_n;
				storehouse.GetComponent<UISprite>().atlas = atlas_n;
				cover.GetComponent<UISprite>().spriteName = "gasha_storehouse_cover";
				storehouse.GetComponent<UISprite>().spriteName = "gasha_storehouse";

				ActiveChenge(piller);
				ActiveChenge(cover);
				ActiveChenge(storehouse);

				smoke = Instantiate(normal_smoke);
				smoke.SetActive(false);
				smoke.transform.SetParent(this.transform);
				smoke.transform.localScale = Vector3.one;
				smoke.transform.localPosition = Vector3.zero;
			}
		}

		// Applies the stage colour to the three digits and the gauge in every case, so `colorList`
		// needs index 0 even for an all-N draw.
		ItemColorChenge(startConfeti);
	}

	/// <summary>
	/// Turning the object off and then on makes Unity run its disable and enable handlers again,
	/// even if it was already active, so components pick up the newly assigned sprite.
	/// </summary>
	private void ActiveChenge(GameObject obj)
	{
		obj.SetActive(false);
		obj.SetActive(true);
	}

	// シングル像を設定する
	private void ItemSetting()
	{
		// Single-draw data: reads the current entry and replaces the unlock label text when the
		// entry unlocks a new character, rather than appending to it.
		int characterId = 0;
		int rare = 0;
		if (drawResponse[popupDrawCount].type == 1)
		{
			MasterCharacterWeaponsData wepon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[drawResponse[popupDrawCount].id];

			characterId = wepon_master.characterId;
			rare = wepon_master.rarity;
			if (drawResponse[popupDrawCount].newCharaFlg == 1)
			{
				var id = wepon_master.characterId;
				MasterCharacterData masterChara = GameSystem.instance.master_data_service.masterCharacters[id];
				this.isNewObject = true;

				this.newOpenLabel.text = masterChara.characterFirstName + "が解放されました。\n\n育成→パートナーから変更が可能です";
			}

		}
		else
		{
			MasterCharacterCostumeData cos_master = GameSystem.instance.master_data_service.masterCharacterCostumes[drawResponse[popupDrawCount].id];

			characterId = cos_master.characterId;
			rare = cos_master.rarity;
			if (drawResponse[popupDrawCount].newCharaFlg == 1)
			{
				var id = cos_master.characterId;
				MasterCharacterData masterChara = GameSystem.instance.master_data_service.masterCharacters[id];
				this.isNewObject = true;
				this.newOpenLabel.text = masterChara.characterFirstName + "が解放されました。\n\n育成→パートナーから変更が可能です";
			}
		}
		// Records the voice for this entry; the "new" flag selects the first-time line.
		VoiceNameString(characterId, drawResponse[popupDrawCount].newFlg == 1, rare);
	}

	// アイコンの設定
	private void ItemSetting(Common.ItemIcon icon, GachaAPIData.GachaDrawDate gachaData)
	{
		// Multi-draw data: sets the icon and queues an unlock message per new character in
		// `openCharaList`, which `ProductionSetting` and `CloseNewCharacterPopUp` later consume
		// five at a time.
		int characterId = 0;
		int rare = 0;
		if (gachaData.type == 1)
		{
			MasterCharacterWeaponsData wepon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[gachaData.id];
			icon.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, gachaData.id, 0, 0, wepon_master.characterId, wepon_master.rarity);
			characterId = wepon_master.characterId;
			rare = wepon_master.rarity;
			if (gachaData.newCharaFlg == 1)
			{
				var id = wepon_master.characterId;
				MasterCharacterData masterChara = GameSystem.instance.master_data_service.masterCharacters[id];
				this.isNewObject = true;
				this.characterCloseButton.enabled = isNewObject;
				this.openCharaList.Add(masterChara.characterFirstName + "が解放されました。\n");
			}
		}
		else
		{
			MasterCharacterCostumeData cos_master = GameSystem.instance.master_data_service.masterCharacterCostumes[gachaData.id];
			icon.chanageIcon(Common.ItemIcon.ItemCategory.Costume, gachaData.id, 0, 0, cos_master.characterId, cos_master.rarity);
			characterId = cos_master.characterId;
			rare = cos_master.rarity;
			if (gachaData.newCharaFlg == 1)
			{
				var id = cos_master.characterId;
				MasterCharacterData masterChara = GameSystem.instance.master_data_service.masterCharacters[id];
				this.isNewObject = true;
				this.characterCloseButton.enabled = isNewObject;
				this.openCharaList.Add(masterChara.characterFirstName + "が解放されました。\n");
			}
		}
		VoiceNameString(characterId, gachaData.newFlg == 1, rare);
	}

	// 演出
	public void Production()
	{
		// Loads the SE cue sheets before any `PlaySE` call in the timeline.
		GameSystem.instance.cri_manager.LoadACB("battle_se");
		GameSystem.instance.cri_manager.LoadACB("gasha_se");

		// A weapon first entry (type 1) runs the pillar intro first: it shows the pillar
		// background and hides the panels, which `PillerProduction` restores after about 6 s.
		if(drawType == 1)
		{
			this.gasha_BG_Texture.gameObject.SetActive(false);
			this.gasha_Pillar_BG_Texture.gameObject.SetActive(true);
			production.SetActive(false);
			PillerProduction();
		}
		else
		{
			PanelAction();
		}
		load_flash.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs the panel and frame reveal on LeanTween timers. Panels are staggered for multi draws.
	/// At T = 4 − `waitPanelTime` the gauge shrinks and the end panel grows. At T+1 the noise
	/// flashes and the frame appears, at T+2 the frame bursts and flashes, and at T+3 objects are
	/// cleaned up and the detail view starts.
	/// </summary>
	private void PanelAction()
	{
		if (costumeEffect != null)
		{
			costumeEffect.SetActive(true);
		}
		// 1枚 or 9枚のアニメーションを設定
		Vector3 animetionEndScale = new Vector3(0.3f, 0.3f, 0.3f);

		// 1枚の場合
		if (rareList.Count == 1)
		{
			animetionEndScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		// For a single weapon draw, `waitPanelTime` is 4, so the first step runs immediately;
		// single costume draws and every multi draw wait the full 4 s.
		float waitPanelTime = 0;
		if (isCostume == false && isSingle == true)
		{
			waitPanelTime = 3.7f+0.3f;
		}

		if (isSingle == false)
		{
			for (int i = 0; i < rareList.Count; i++)
			{
				// Copies the loop variable so each delayed lambda keeps its own panel index,
				// because a C# `for` variable is shared by all closures.
				int index = i;
				LeanTween.delayedCall(WAITTIME * (i + 1), () =>
				{
					GameSystem.instance.cri_manager.PlaySE("gasha_se", "production_1");
					LeanTween.cancel(panels[index].gameObject);
					LeanTween.scale(panels[index].gameObject, animetionEndScale, WAITTIME);
					if (isCostume == false)
					{
						// For weapon draws, each panel jumps to (-255, -20) and then, after half
						// the stagger, slides back to its layout position over the other half.
						Vector3 targetPos = new Vector3(panels[index].gameObject.transform.localPosition.x, panels[index].gameObject.transform.localPosition.y, panels[index].gameObject.transform.localPosition.z);
						panels[index].gameObject.transform.localPosition = new Vector3(-255, -20, 0);
						LeanTween.delayedCall(WAITTIME / 2, () =>
						{
							LeanTween.moveLocal(panels[index].gameObject, targetPos, WAITTIME / 2);
						});
					}
				});
			}
		}

		if (isCostume == true)
		{
			GameSystem.instance.cri_manager.PlaySE("gasha_se", "production_2");
			// Costume draws animate the gauge from 0 to full width over 3.5 s, which drives the 0
			// to 100 counter in `GrafSizeChange`.
			LeanTween.value(grafImage.gameObject, GrafSizeChange, 0f, grafMaxSize, 3.5f);
		}

		LeanTween.delayedCall(4f - waitPanelTime, () =>
		{
			LeanTween.scale(graf.gameObject, Vector3.zero, 0.5f);
			LeanTween.scale(endPanel, Vector3.one, 0.5f);

			LeanTween.delayedCall(1, () =>
			{
				// The SR and SSR noise fades in over 0.2 s and back out over the next 0.2 s.
				if (isDrawParticre)
				{
					// ノイズを表示
					LeanTween.value(noiseBase.gameObject, NoiseAlphaChange, 0f, 1f, 0.2f);
					LeanTween.delayedCall(0.2f, () =>
					{
						LeanTween.value(noiseBase.gameObject, NoiseAlphaChange, 1f, 0f, 0.2f);
					});
				}

				// 枠 拡大させて白くする
				LeanTween.scale(select.gameObject, Vector3.one, 0.5f);
				LeanTween.delayedCall(1f, () =>
				{
					LeanTween.scale(select.gameObject, selectScale, 0.5f).setEase(LeanTweenType.easeInBack);

					LeanTween.value(flash.gameObject, FlashColorChange, flash.color, flashEndColor, 0.5f).setEase(LeanTweenType.easeInBack);
					// 背景変更
					LeanTween.delayedCall(0.5f, () =>
					{
						gasha_BG_Texture.mainTexture = bg_textureResult;
					});
					LeanTween.delayedCall(1f, () =>
					{
						Destroy(endPanel);
						Destroy(select);
						if (isCostume == false)
						{
							this.gasha_BG_Texture.gameObject.SetActive(true);
							this.gasha_Pillar_BG_Texture.gameObject.SetActive(false);
							Destroy(piller);
						}
						// Without an upgrade, the flash and skip controls go now; with an upgrade,
						// the flash is kept at zero alpha for the second reveal.
						if (!isUpProduction)
						{
							Destroy(flash.gameObject);
							Destroy(skipPanel);
							Destroy(skipText);
						}
						else
						{
							flash.alpha = 0f;
						}

						Destroy(production);
						if (costumeEffect != null)
						{
							costumeEffect.SetActive(false);
						}

						// The upgrade reveal plays: explosion and white flash at +2.5 s, then
						// cleanup and the detail view at +3.5 s. The background result texture is
						// set again in case the flash covered the change.
						if (isUpProduction)
						{
							updateObject.gameObject.SetActive(true);
							upEffect.SetActive(true);

							GameSystem.instance.cri_manager.PlaySE("gasha_se", "production_2");

							LeanTween.delayedCall(2.5f, () =>
							{
								GameSystem.instance.cri_manager.PlaySE("battle_se", "explosion_l");
								LeanTween.value(flash.gameObject, FlashColorChange, flash.color, flashEndColor, 0.5f);
							});
							LeanTween.delayedCall(3.5f, () =>
							{
								gasha_BG_Texture.mainTexture = bg_textureResult;
								Destroy(skipPanel);
								Destroy(skipText);
								Destroy(flash.gameObject);
								Destroy(updateObject);
								Destroy(upEffect);
								// Single draws show only Next; multi draws also show Skip to jump
								// to the result list.
								if (isSingle)
								{
									GachaDetailSet();
									this.DetailActive(false, true);
								}
								else
								{
									GachaDetailSet();
									this.DetailActive(true, true);

								}
							});
						}
						else
						{
							if (isSingle)
							{
								GachaDetailSet();
								this.DetailActive(false, true);
							}
							else
							{
								GachaDetailSet();
								this.DetailActive(true, true);
							}
						}
					});
				});
			});
		});
	}

	/// <summary>
	/// The pillar intro runs on fixed timings. The pillar slides in over 0 to 1.5 s. At 2 s the
	/// background zooms and the cover and storehouse move in, with a sound at 3.5 s. At 4 s the
	/// cover lifts and the smoke shows, and at 6 s the smoke is destroyed and `PanelAction` begins.
	/// </summary>
	private void PillerProduction()
	{
		if (costumeEffect != null)
		{
			costumeEffect.SetActive(true);
		}
		LeanTween.moveLocal(piller, pillerTarget.localPosition, 1.5f);
		LeanTween.delayedCall(1.5f, () =>
		{
			GameSystem.instance.cri_manager.PlaySE("battle_se", "set");
		});
		LeanTween.delayedCall(2f, () =>
		{
			LeanTween.scale(gasha_Pillar_BG_Texture.gameObject, zoomSize, 2.0f);
			LeanTween.moveLocal(cover, storehouseTarget.localPosition, 1.5f);
			LeanTween.moveLocal(storehouse, storehouseTarget.localPosition, 1.5f);

			// Loads the common SE sheet before its first use 1.5 s later.
			GameSystem.instance.cri_manager.LoadACB("common_se");
			LeanTween.delayedCall(1.5f, () =>
			{
				GameSystem.instance.cri_manager.PlaySE("common_se", "set");
			});
			LeanTween.delayedCall(2f, () =>
			{
				LeanTween.moveLocal(cover, storehouseFirstTarget.localPosition, 1f);
				smoke.SetActive(true);
				GameSystem.instance.cri_manager.PlaySE("gasha_se", "production_1");

				LeanTween.delayedCall(2f, () =>
				{
					Destroy(smoke);
					graf.gameObject.SetActive(false);
					production.gameObject.SetActive(true);
					PanelAction();
				});
			});
		});
	}

	/// <summary>
	/// LeanTween value callback; it writes the interpolated colour to the flash sprite.
	/// </summary>
	private void FlashColorChange(Color col)
	{
		flash.color = col;
	}

	/// <summary>
	/// LeanTween value callback; it fades the whole noise panel through its alpha.
	/// </summary>
	private void NoiseAlphaChange(float alpha)
	{
		noiseBase.alpha = alpha;
	}

	// taの大きさを変える
	private void GrafSizeChange(float widthSize)
	{
		// Converts the width to a percentage; a width of 294 gives 50, shown as ones 0, tens 5 and
		// hundreds 0. The tens and hundreds digits are switched on at 10 and 100 and never
		// switched off here.
		int ring = (int)((widthSize / grafMaxSize) * 100);

		if (10 <= ring)
		{
			this.ten.gameObject.SetActive(true);
		}
		if (100 <= ring)
		{
			this.hundred.gameObject.SetActive(true);
		}
		this.ChangeSpriteNum(one, ring % 10);
		this.ChangeSpriteNum(ten, (ring / 10) % 10);
		this.ChangeSpriteNum(hundred, (ring / 100) % 10);
		grafImage.width = (int)widthSize;
	}

	/// <summary>
	/// Expects a single digit 0 to 9, giving sprite names such as "gacha_num_07".
	/// </summary>
	private void ChangeSpriteNum(UISprite obj, int num)
	{
		obj.spriteName = "gacha_num_0" + num;
	}

	// キャラクター獲得処理
	public void PopUpDraw()
	{
		// Clears any back-key handler first, then returns if teardown was already committed.
		GameSystem.instance.android_backkey.Reset();
		
		if (ischangeScene)
		{
			return;
		}
		if (isSingle == false)
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		}

		// During the tutorial, this shows a notice and only leaves for the home menu when OK is
		// pressed; this object is not destroyed on that path.
		if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
		{
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
			{
				ischangeScene = true;
				GameSystem.instance.cri_manager.StopBGM();
				GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
			}));
			GameSystem.instance.common_popup_window.Open("女の子は、衣装および武装を手に入れることで解放されます。\nゲームをプレイし、すべての女の子を解放しましょう！", callbacks);
		}
		else
		{
			ischangeScene = true;
			// Outside the tutorial, the caller's action runs for the extra-reward flow. Otherwise
			// a back-key handler is registered that calls `gacha_manager.BackScene`. Either way
			// the voice sheets are unloaded, unused assets are freed and this object is destroyed.
			if (this.isOmake && popupAction != null)
			{
				popupAction();
			}
			else
			{
				//Sceneを戻す
				GameSystem.instance.android_backkey.SetEvent(() =>
				{				
					gacha_manager.BackScene();
				});
			}
			for (int i = 0; i < voiceSheetName.Count; i++)
			{
				GameSystem.instance.cri_manager.UnloadACB(voiceSheetName[i]);
			}
			Resources.UnloadUnusedAssets();
			GC.Collect();
			GC.Collect();
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// After the last single-draw detail: if a character was unlocked, the flag is cleared before
	/// the popup so a repeat call goes on to teardown. The popup's OK leads to
	/// `CloseNewCharacterPopUp`.
	/// </summary>
	public void CloseGetItemPopup()
	{
		if (isNewObject)
		{
			isNewObject = false;
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
			{
				CloseNewCharacterPopUp();
			}));
			GameSystem.instance.common_popup_window.Open(newOpenLabel.text, callbacks);
			LeanTween.delayedCall(0.3f, () =>
			{
				this.characterCloseButton.enabled = true;
			});
		}
		else
		{
			// 単発のステップ数を回収する
			if (drawResponse.Count < popupDrawCount + 1)
			{
				// This is reached only in single draws, where `popupDrawCount` is 1 and the count
				// is 1. For multi draws `popupDrawCount` stays 0, so nothing happens.
				PopUpDraw();
			}
		}
	}

	/// <summary>
	/// Returns the weapon name for type 1, the costume name for type 2 and an empty string for any
	/// other type.
	/// </summary>
	private string GetItemName(int count)
	{
		string name = string.Empty;
		if (drawResponse[count].type == 1)
		{
			MasterCharacterWeaponsData wepon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[drawResponse[count].id];
			name = wepon_master.weaponName;
		}
		else if (drawResponse[count].type == 2)
		{
			MasterCharacterCostumeData cos_master = GameSystem.instance.master_data_service.masterCharacterCostumes[drawResponse[count].id];
			name = cos_master.costumeName;
		}
		return name;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void CloseNewCharacterPopUp()
	{
		// シングルチェック
		if (isSingle)
		{
			// シングルガチャの時
			PopUpDraw();
		}
		else
		{
			// Shows the next batch of up to five unlock messages. Its OK re-enters this method, so
			// batches repeat until the list is empty. The final pass enables the close button and
			// maps the back key to `PopUpDraw`.
			if (isSingle == false && 0 < openCharaList.Count)
			{
				// マルチガチャの時
				newOpenLabel.text = string.Empty;
				int count = 0;
				for (int i = 0; i < MAX_CHARACTER_DRAW; i++)
				{

					if (openCharaList.Count <= i)
					{
						continue;
					}
					count = i + 1;
					newOpenLabel.text += openCharaList[i];
				}

				List<string> openData = new List<string>(openCharaList);
				for (int i = 0; i < count; i++)
				{
					openCharaList.Remove(openData[i]);
				}

				if (openCharaList.Count == 0)
				{
					newOpenLabel.text += "\n育成→パートナーから変更が可能です";
				}

				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
				{
					GameSystem.instance.android_backkey.SetEvent(() =>
					{
						PopUpDraw();
					});
					closeButton.enabled = true;
					CloseNewCharacterPopUp();
				}));
				GameSystem.instance.common_popup_window.Open(newOpenLabel.text, callbacks);
			}
			else
			{
				GameSystem.instance.android_backkey.SetEvent(() =>
				{
					PopUpDraw();
				});
				closeButton.enabled = true;
			}
		}
	}

	/// <summary>
	/// Skips the per-item detail walk in multi draws. It cancels every active LeanTween tween and
	/// delayed call, not just this object's, clears the models and current window, then shows the
	/// result list popup followed by any unlock popups.
	/// </summary>
	public void SkipButtonAction()
	{
		LeanTween.cancelAll();
		GameSystem.instance.cri_manager.StopVoice();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		if (this.weaponeModelData != null)
		{
			this.weaponeModelData.DeleteModel();
			this.weaponeModelData.ClearCashe();
		}
		if (this.charaModelData != null)
		{
			this.charaModelData.ModelClear();
		}
		this.DetailActive(false, false);
		this.loadingObject.SetActive(false);

		if (_Window != null)
		{
			Destroy(_Window);
		}
		// The single branch rebuilds the detail window at the current `darawCount`.
		if (isSingle)
		{
			GachaDetailSet();
			this.DetailActive(false, true);
		}
		else
		{
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
			{
				if (isNewObject)
				{
					List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbackInNew = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
					callbackInNew.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
					{
						CloseNewCharacterPopUp();
					}));
					GameSystem.instance.common_popup_window.Open(newOpenLabel.text, callbackInNew);
				}
				else
				{
					//Sceneを戻す
					GameSystem.instance.android_backkey.SetEvent(() =>
					{
						PopUpDraw();
					});
					closeButton.enabled = true;
				}
			}));
			GameSystem.instance.common_popup_window.Open(drawItemList, callbacks);
			continuousGachaResult.SetActive(true);
		}
	}

	/// <summary>
	/// Shows or hides the Skip and Next buttons under the detail window.
	/// </summary>
	private void DetailActive(bool skipActive, bool nextActive)
	{
		skipButton.SetActive(skipActive);
		nextButton.SetActive(nextActive);
	}

	// 演出終了スキップ
	public void ProductionSkip()
	{
		// Jumps straight to the end of the reveal: it stops sound and all tweens, destroys the
		// intro objects, shows the result background and opens the first detail view.
		Destroy(skipText);
		GameSystem.instance.cri_manager.StopSE();
		LeanTween.cancelAll();
		if (this.smoke != null)
		{
			Destroy(this.smoke);
		}
		Destroy(production);
		Destroy(updateObject);
		if (upEffect != null)
		{
			Destroy(upEffect);
		}

		Destroy(piller);
		Destroy(this.storehouse);
		Destroy(this.cover);
		Destroy(skipPanel);
		if (costumeEffect != null)
		{
			costumeEffect.SetActive(false);
		}
		gasha_Pillar_BG_Texture.gameObject.SetActive(false);
		gasha_BG_Texture.mainTexture = bg_textureResult;
		gasha_BG_Texture.gameObject.SetActive(true);
		Destroy(flash);
		loadingObject.SetActive(false);
		if (isSingle)
		{
			GachaDetailSet();
			this.DetailActive(false, true);
		}
		else
		{
			GachaDetailSet();
			this.DetailActive(true, true);
		}
	}

	/// <summary>
	/// Builds the voice sheet and cue names from the character's `alphabetName`. For a name X that
	/// is new at rarity 3, this gives the sheet "X_gasha_voice" and the cue "X_gasha_first_01"; a
	/// repeat at rarity 1 gives "X_gasha_again_02".
	/// </summary>
	private void VoiceNameString(int charaId, bool isNew, int rare)
	{
		MasterCharacterData master = GameSystem.instance.master_data_service.masterCharacters[charaId];
		string voiceName = string.Empty;
		string sheetName = string.Empty;
		sheetName = master.alphabetName + "_gasha_voice"; // VA
		voiceName = master.alphabetName + "_gasha_";
		if (isNew)
		{
			voiceName += "first_";
		}
		else
		{
			voiceName += "again_";
		}

		if (2 <= rare)
		{
			voiceName += "01";
		}
		else
		{
			voiceName += "02";
		}

		voicequeName.Add(voiceName);
		voiceSheetName.Add(sheetName);
	}

	// キャラクターのモデルを表示する

	// 詳細画面の追加
	private void GachaDetailSet()
	{
		// Creates a description window for the item at `darawCount` and starts loading its model,
		// with `ModelLoadEnd` and `VoicePlay` as callbacks.
		_Window = Instantiate(this._DiscriptionWindow) as GameObject;
		_Window.transform.SetParent(detailObject.transform);
		_Window.gameObject.transform.localPosition = new Vector3(235, 0, 0);
		_Window.gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

		int id = 0;
		int costumeIDs = 0;
		// The first cell decides the path for the whole draw: costume data on cell 0 means costume
		// handling for every item.
		if (this.cellDataList[0].costumeData != null)
		{
			id = this.cellDataList[darawCount].costumeData.characterId;
			costumeIDs = this.cellDataList[darawCount].costumeData.costumeId;
		}
		else
		{
			id = this.cellDataList[darawCount].weaponeData.characterId;
			MasterCharacterData chaMaster = GameSystem.instance.master_data_service.masterCharacters[this.cellDataList[darawCount].weaponeData.characterId];
			costumeIDs = chaMaster.initCostumeId;
		}
		if (this.cellDataList[0].costumeData != null)
		{
			loadingObject.SetActive(true);

			MasterCharacterData _charaMaster = GameSystem.instance.master_data_service.masterCharacters[id];
			MasterCharacterCostumeData _master = GameSystem.instance.master_data_service.masterCharacterCostumes[costumeIDs];
			MasterCharacterData charaMaster = GameSystem.instance.master_data_service.masterCharacters[id];

			// Builds display-only item data at level 1, max level 20, with -100 in both skill-up
			// ids, and hands it to the window.
			PresentGridTop.CostumeListData temp = new PresentGridTop.CostumeListData();
			PresentGridTop.CostumeListData listData = new PresentGridTop.CostumeListData();

			listData.costumeData = new CostumeData();
			listData.Id = costumeIDs + "_2";
			listData.costumeData.costumeId = costumeIDs;
			listData.costumeData.costumeLevel = 1;
			listData.costumeData.costumeMaxLv = 20;
			listData.costumeData.skillLvUpId1 = -100;
			listData.costumeData.skillLvUpId2 = -100;

			temp.costumeData = listData.costumeData;
			temp.Id = costumeIDs + "_2";
			temp.flag = false;

			this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().CostumeData = temp.costumeData;

			if (this.cellDataList[darawCount].isNewFlg)
			{
				this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().NewDraw();
			}

			// Master rarity is zero-based, so the window receives rarity + 1.
			this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().RareSetting(this.cellDataList[darawCount].costumeData.rarity + 1);
			this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().Show(Common.ItemIcon.ItemCategory.Costume, () =>
			{

			}, false, true);

			StartCoroutine(charaModelData.ModelCache(charaMaster.alphabetName, _master.modelBody, _master.modelHead, costumeIDs, darawCount, ModelLoadEnd, VoicePlay, null));

			// Character id 7 gets its own model positioning; all other characters share the
			// default.
			if (_charaMaster.characterId == 7)
			{
				StartCoroutine(this.charaModelData.GetComponent<GachaModelPosition>().CharaPositionSetting(true, _charaMaster.characterId));
			}
			else
			{
				StartCoroutine(this.charaModelData.GetComponent<GachaModelPosition>().CharaPositionSetting(false));
			}
		}
		else
		{
			loadingObject.SetActive(true);
			if (this.charaModelData != null)
			{
				this.charaModelData.DeleteModel();
			}
			MasterCharacterData _charaMaster = GameSystem.instance.master_data_service.masterCharacters[id];
			PresentGridTop.WeaponListData temp = new PresentGridTop.WeaponListData();
			PresentGridTop.WeaponListData listData = new PresentGridTop.WeaponListData();

			MasterCharacterCostumeData _master = GameSystem.instance.master_data_service.masterCharacterCostumes[costumeIDs];
			MasterCharacterData charaMaster = GameSystem.instance.master_data_service.masterCharacters[id];
			listData.weaponData = new WeaponData();
			listData.Id = this.cellDataList[darawCount].weaponeData.weaponId + "_1";
			listData.weaponData.weaponId = this.cellDataList[darawCount].weaponeData.weaponId;
			listData.weaponData.evolution = 0;
			listData.weaponData.evolutionMax = this.cellDataList[darawCount].weaponeData.rarity;
			listData.weaponData.weaponLevel = 1;
			listData.weaponData.weaponMaxLv = 20;
			listData.weaponData.skillLvUpId1 = -100;
			listData.weaponData.skillLvUpId2 = -100;

			temp.weaponData = listData.weaponData;
			temp.Id = this.cellDataList[darawCount].weaponeData.weaponId + "_1";
			temp.flag = false;

			this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().WeaponData = temp.weaponData;

			if (this.cellDataList[darawCount].isNewFlg)
			{
				this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().NewDraw();
			}
			this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().RareSetting(this.cellDataList[darawCount].weaponeData.rarity + 1);
			this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().Show(Common.ItemIcon.ItemCategory.Weapon, () =>
			{

			}, false, true);

			// For character id 6, a doll controller is loaded first and the model load starts from
			// its callback. Other weapons load the weapon model first and pass it into
			// `ModelCache`.
			if (this.cellDataList[darawCount].weaponeData.characterId == 6)
			{
				loadingObject.SetActive(true);
				StartCoroutine(this.charaModelData.GetComponent<GachaModelPosition>().CharaWeaponPositionSetting(true, cellDataList[darawCount].weaponeData.characterId));
				
				string dollPath = "camilla_doll_" + this.cellDataList[darawCount].weaponeData.modelData;
				//load atlas
				StartCoroutine(charaModelData.LoadDollCtr(dollPath, cellDataList[darawCount].weaponeData.animator, () =>
				{
					StartCoroutine(charaModelData.ModelCache(_charaMaster.alphabetName, _master.modelBody, _master.modelHead, costumeIDs, darawCount, ModelLoadEnd, VoicePlay, null, true));

				}));
			}
			else
			{
				loadingObject.SetActive(true);
				StartCoroutine(weaponeModelData.LoadModelCashe(this.cellDataList[darawCount].weaponeData.weaponId, obj => 
				{
					StartCoroutine(charaModelData.ModelCache(_charaMaster.alphabetName, _master.modelBody, _master.modelHead, costumeIDs, darawCount, ModelLoadEnd, VoicePlay, obj));
				}));
			}

			// Character id 7 again gets its own positioning for weapon display.
			if (charaMaster.characterId == 7)
			{
				StartCoroutine(this.charaModelData.GetComponent<GachaModelPosition>().CharaWeaponPositionSetting(true, charaMaster.characterId));
			}
			else
			{
				StartCoroutine(this.charaModelData.GetComponent<GachaModelPosition>().CharaWeaponPositionSetting(false, 0));
			}
		}

	}

	/// <summary>
	/// Indexes by `darawCount`, so it must run before `ModelLoadEnd` advances the counter, or it
	/// plays the next item's line.
	/// </summary>
	private void VoicePlay()
	{
		GameSystem.instance.cri_manager.LoadACB(voiceSheetName[darawCount]);
		GameSystem.instance.cri_manager.PlayVoice(voiceSheetName[darawCount], voicequeName[darawCount]);
	}

	/// <summary>
	/// Runs the optional action, advances to the next item and hides the loading overlay.
	/// </summary>
	private void ModelLoadEnd(Action drawAction = null)
	{
		if (drawAction != null)
		{
			drawAction();
		}
		darawCount++;
		loadingObject.SetActive(false);
	}

	/// <summary>
	/// Advances the detail view. Single draws close the detail and call `CloseGetItemPopup`. Multi
	/// draws build the next detail while items remain, then show the result list and unlock popups.
	/// </summary>
	public void NextButton()
	{
		LeanTween.cancelAll();
		GameSystem.instance.cri_manager.StopVoice();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		if (this._Window == null)
		{
			return;
		}
		if (this.weaponeModelData != null)
		{
			this.weaponeModelData.DeleteModel();
		}
		Destroy(this._Window);
		if (isSingle)
		{
			DetailActive(false, false);
			CloseGetItemPopup();
			if (this.charaModelData != null)
			{
				this.charaModelData.ModelClear();
			}
			if (this.weaponeModelData != null)
			{
				this.weaponeModelData.ClearCashe();
			}
		}
		else
		{
			// `darawCount` has already been advanced by `ModelLoadEnd`. With 10 items, after the
			// tenth model loads it is 10 and this press opens the result list. A press before the
			// load completes leaves `darawCount` unchanged, so the same item's detail is built
			// again.
			if (drawItemCount > darawCount)
			{
				this.GachaDetailSet();
			}
			else
			{
				if (this.charaModelData != null)
				{
					this.charaModelData.ModelClear();
				}
				if (this.weaponeModelData != null)
				{
					this.weaponeModelData.ClearCashe();
				}
				skipButton.SetActive(false);
				nextButton.SetActive(false);

				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbacks = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				callbacks.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
				{
					if (isNewObject)
					{
						List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callbackInNew = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
						callbackInNew.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
						{
							CloseNewCharacterPopUp();
						}));
						GameSystem.instance.common_popup_window.Open(newOpenLabel.text, callbackInNew);
					}
					else
					{
						//Sceneを戻す
						GameSystem.instance.android_backkey.Reset();
						GameSystem.instance.android_backkey.SetEvent(() =>
						{
							PopUpDraw();
						});
						closeButton.enabled = true;
					}
				}));
				GameSystem.instance.common_popup_window.Open(drawItemList, callbacks);
				continuousGachaResult.SetActive(true);
			}
		}
	}
}
