/*
 * Drives a list window on the training-select screen that shows one of three collections:
 * characters as face entries, or the player's weapons or costumes as pooled icons in a scrollable
 * grid. Each load clears the grid, then filters and sorts the incoming list. Characters are built
 * through a member-list loader, while weapons and costumes go to the scrollable grid as an array
 * of row models, and the grid's per-row action binds each icon, its tap handler and its long-press
 * description window. A tap only records the chosen weapon or costume and raises isNext, so the
 * caller reads those properties to move on. Initialize must run before any weapon or costume load,
 * because the filters, sorts and clickability checks index the master tables it caches, and the
 * root it stores is passed to the description-window loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TrainingSelect_ItemList
{
  /// <summary>
  /// Holds the state shared across loads: the cached master tables, the last selected weapon or
  /// costume, the open description window, and the scroll flag that is restored when that window
  /// closes.
  /// </summary>
  public class ItemWindowCtrl : MonoBehaviour
  {
    /// <summary>
    /// Cached by Initialize and indexed by weapon id for the character filter, the rarity sort and
    /// the evolution cap in the clickability test.
    /// </summary>
    private MasterCharacterWeapons _weaponMaster;
    /// <summary>
    /// Cached by Initialize and indexed by costume id for the character filter, the rarity sort and
    /// the evolution checks in the clickability test.
    /// </summary>
    private MasterCharacterCostumes _costumeMaster;
    /// <summary>
    /// Replaced by a new instance on every character load, so CharaID and isEnd always reflect the
    /// most recent character list.
    /// </summary>
    private TrainingSelect_MemberList.MemberListLoad _PartnerListFaceDataLoad;
    /// <summary>
    /// The description window opened by the latest long press; either close path destroys it, and
    /// the next long press overwrites the reference.
    /// </summary>
    private GameObject _Window;
    /// <summary>
    /// Builds description windows on long press; it is re-initialized with the grid, scroll view,
    /// window prefab and root on every weapon or costume load, before any row can be held.
    /// </summary>
    private ItemListLoad _LoadData = new ItemListLoad();
    [SerializeField]
    private UIGrid _Grid;
    [SerializeField]
    private UIScrollableGrid _ScrollableGrid;
    [SerializeField]
    private UIScrollView _ScrollView;
    [SerializeField]
    private UIScrollBar _ScrollBar;
    [SerializeField]
    private GameObject _DiscriptionWindow;
    [SerializeField]
    private DescriptionCtrl _DescriptionLabel;
    [SerializeField]
    private UILabel _ItemNoneLabel;
    [SerializeField]
    private Transform _IconData;
    /// <summary>
    /// Written only by a tap on a clickable weapon row, and kept until the next such tap.
    /// </summary>
    private WebClient.Struct.WeaponListData _weaponListData;
    /// <summary>
    /// Written only by a tap on a clickable costume row, and kept until the next such tap.
    /// </summary>
    private WebClient.Struct.CostumeListData _costumeListData;
    private Transform _Root;
    private List<Transform> trans = new List<Transform>();
    /// <summary>
    /// Set to true by a weapon or costume tap; nothing in this class sets it back to false, so the
    /// reader resets it through isNext.
    /// </summary>
    private bool is_next;
    /// <summary>
    /// Records whether the last GridAndScrollViewReposition left scrolling on, so closing a
    /// description window restores that choice instead of forcing scrolling back on.
    /// </summary>
    private bool isScrollView;
    /// <summary>
    /// The back-key handler that is reinstalled each time a long-press description window closes,
    /// because opening the window replaces the global back-key event.
    /// </summary>
    private System.Action _androidBackKey;

    /// <summary>
    /// Reads through the loader that the character overload creates, so it reports that load's
    /// character id.
    /// </summary>
    public int CharaID
    {
      get
      {
        return this._PartnerListFaceDataLoad.CharaId;
      }
    }

    /// <summary>
    /// Forwards both reads and writes to the loader's own flag, with no copy kept here.
    /// </summary>
    public bool isEnd
    {
      get
      {
        return this._PartnerListFaceDataLoad.isEnd;
      }
      set
      {
        this._PartnerListFaceDataLoad.isEnd = value;
      }
    }

    public bool isNext
    {
      get
      {
        return this.is_next;
      }
      set
      {
        this.is_next = value;
      }
    }

    public WebClient.Struct.WeaponListData weaponListData
    {
      get
      {
        return this._weaponListData;
      }
    }

    public WebClient.Struct.CostumeListData costumeListData
    {
      get
      {
        return this._costumeListData;
      }
    }

    public System.Action AndroidBackKey
    {
      set
      {
        this._androidBackKey = value;
      }
    }

    /// <summary>
    /// Must precede any weapon or costume load: the filter, sort and clickability lambdas index
    /// these master tables, and in_root is later handed to the description-window loader.
    /// </summary>
    public void Initialize(Transform in_root)
    {
      this._weaponMaster = GameSystem.instance.master_data_service.masterCharacterWeapons;
      this._costumeMaster = GameSystem.instance.master_data_service.masterCharacterCostumes;
      this._Root = in_root;
    }

    /// <summary>
    /// Character overload: in_flag passes unchanged to SetEnableFace, and in_isIcon allows the NEW
    /// badge; it returns nothing because faces are added to the grid directly rather than through
    /// the pooled scrollable grid.
    /// </summary>
    public void ItemListLoad(List<WebClient.Struct.Character> _data, TrainingSelect_MemberList.MemberListState.SortType in_type, GameObject in_faceData, bool in_flag = false, bool in_isIcon = false)
    {
      this.gameObject.SetActive(true);
      MasterCharacters characters = GameSystem.instance.master_data_service.masterCharacters;
      // A fresh loader per call drops the faces and state from the previous character list.
      this._PartnerListFaceDataLoad = new TrainingSelect_MemberList.MemberListLoad();
      // Clears the old rows first, so repeated calls do not stack faces from earlier lists.
      this.DeleteGridChild(this._Grid);
      this._DescriptionLabel.SetParam("詳しく見たいメンバーを選んでください");
      // Sorts a new list, so the caller's list keeps its order.
      using (List<WebClient.Struct.Character>.Enumerator enumerator = this.SortData(_data, in_type).GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          WebClient.Struct.Character current = enumerator.Current;
          // Non-positive ids are skipped before the master lookup, so placeholder entries never
          // index the character master.
          if (current.characterId > 0)
          {
            // Every valid character gets a face, but only entries with enabled equal to 1 are then
            // made active with their level; for example, an entry with enabled 0 shows as a face
            // that SetEnableFace never touches.
            this._PartnerListFaceDataLoad.SetFaceData(current.characterId, characters[current.characterId].characterFirstName, in_faceData, this._Grid.gameObject);
            if (current.enabled == 1)
            {
              CharacterIconCtrl.CharaIconType icon = CharacterIconCtrl.CharaIconType.NONE;
              // Both conditions must hold: newFlag 1 with in_isIcon false still gives NONE.
              if (in_isIcon && current.newFlag == 1)
                icon = CharacterIconCtrl.CharaIconType.NEW;
              this._PartnerListFaceDataLoad.SetEnableFace(current.characterId, current.level, icon, in_flag);
            }
          }
        }
      }
      // Repositions after all faces are added, so the row count used for the scroll decision is
      // final.
      this.GridAndScrollViewReposition(this._Grid);
      // Sets the drag momentum on each load, so whatever value was set before is overridden here.
      this._ScrollView.momentumAmount = 35f;
      // During the tutorial the attached tutorial controller re-enables its colliders after the
      // list is rebuilt.
      if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
        this.GetComponent<InfoWindowTutorialCtrl>().SetColliderEnable();
    }

    /// <summary>
    /// Weapon overload: pass back the returned grid_data on later calls so the row action and
    /// prefab are built only once and only the data array is replaced.
    /// </summary>
    public UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.WeaponItemData> ItemListLoad(WebClient.API.weaponAllListRespons _data, ItemWindowCtrl.WeaponListSortType in_sort, int in_filterCharacterId, UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.WeaponItemData> grid_data)
    {
      this._DescriptionLabel.SetParam("強化したい武装を選んでください。");
      this.DeleteGridChild(this._Grid);
      // A non-null grid_data keeps its existing action and prefab, so changes to the lambda below
      // apply only when the caller passes null.
      if (grid_data == null)
      {
        grid_data = new UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.WeaponItemData>();
        // Runs for each pooled row whenever the scrollable grid binds a row model to an icon, so
        // every piece of per-row state must be set on each call.
        grid_data.action = (Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.WeaponItemData>) ((item, data) =>
        {
          WebClient.Struct.WeaponData weapon_data = data.data_.weaponData;
          item.SetCheckBoxEnable(false);
          item.SetLevelParam(weapon_data.weaponLevel);
          item.enabled = false;
          item.SetData(Common.ItemIcon.ItemCategory.Weapon, weapon_data.weaponId, weapon_data.weaponLevel, weapon_data.evolution, false, null, null, 0, null, null);
          item.SetSpecialIcon(data.is_special_);
          UIButton component = item.GetComponent<UIButton>();
          // Rows stay visible but grey out and lose their tap when can_click_ is false.
          if (data.can_click_)
          {
            item.SetColor(Color.white);
            item.SetShadow(true);
            // EventDelegate.Set replaces earlier handlers, which matters because pooled icons are
            // reused and would otherwise keep a previous row's tap action.
            EventDelegate.Set(component.onClick, (EventDelegate.Callback) (() =>
            {
              // Clears the back-key event on selection, before isNext hands control to the caller.
              GameSystem.instance.android_backkey.Reset();
              this._weaponListData = data.data_;
              this.is_next = true;
            }));
          }
          else
          {
            item.SetColor(Color.gray);
            item.SetShadow(false);
            // Clearing the handler here stops a recycled icon from still selecting the weapon it
            // showed before.
            EventDelegate.Set(component.onClick, (EventDelegate.Callback) null);
          }
          LongTap component1 = item.GetComponent<LongTap>();
          // Icons without a LongTap component skip the description window entirely.
          if (!((UnityEngine.Object) component1 != (UnityEngine.Object) null))
            return;
          component1.SetActionHoldPress((Action) (() =>
          {
            // Freezes the button scale and the scroll view, so the list cannot move or animate
            // while the window is open.
            item.GetComponent<UIButtonScale>().enabled = false;
            this._ScrollView.enabled = false;
            this._Window = this._LoadData.OnHoldPress();
            GameSystem.instance.android_backkey.Reset();
            // While the window is open, the back key plays the select sound and closes it through
            // OnClickEnd, running the same restore steps as the window's own close callback.
            GameSystem.instance.android_backkey.SetEvent((Action) (() =>
            {
              GameSystem.instance.cri_manager.PlaySE("common_se", "select", (string) null, false, 0);
              this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().OnClickEnd((Action) (() =>
              {
                item.GetComponent<UIButtonScale>().enabled = true;
                // Restores the saved scroll state rather than true, so a list short enough to have
                // scrolling off keeps it off.
                this._ScrollView.enabled = isScrollView;
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(this._androidBackKey);
                UnityEngine.Object.Destroy((UnityEngine.Object) this._Window);
              }));
            }));
            // The weapon data is assigned before Show, so the window has its contents when it
            // opens.
            TrainingSelect_Common.DiscriptionWindow component2 = this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>();
            component2.WeaponData = weapon_data;
            // Show's close callback repeats the restore: scale and scroll back on, the caller's
            // back key reinstalled, and the window destroyed.
            component2.Show(Common.ItemIcon.ItemCategory.Weapon, (Action) (() =>
            {
              item.GetComponent<UIButtonScale>().enabled = true;
              this._ScrollView.enabled = isScrollView;
              GameSystem.instance.android_backkey.Reset();
              GameSystem.instance.android_backkey.SetEvent(this._androidBackKey);
              UnityEngine.Object.Destroy((UnityEngine.Object) this._Window);
            }), true, false, false, false);
          }));
        });
        grid_data.prefab = this._IconData.gameObject;
      }
      List<WebClient.Struct.WeaponListData> weaponList = _data.weaponList;
      // A positive id keeps only weapons whose master entry has that characterId; for example, 12
      // keeps only character 12's weapons, while 0 or a negative value keeps every weapon.
      if (in_filterCharacterId > 0)
        weaponList = Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.Where<WebClient.Struct.WeaponListData>((IEnumerable<WebClient.Struct.WeaponListData>) weaponList, (Func<WebClient.Struct.WeaponListData, bool>) (p => this._weaponMaster[p.weaponData.weaponId].characterId == in_filterCharacterId)));
      // An empty result shows the none label, but loading continues, so the grid still receives an
      // empty array.
      if (weaponList.Count <= 0)
      {
        this._ItemNoneLabel.text = "選択できる武装がありません";
        this._ItemNoneLabel.gameObject.SetActive(true);
      }
      else
        this._ItemNoneLabel.gameObject.SetActive(false);
      List<WebClient.Struct.WeaponListData> in_data = this.SortData(weaponList, in_sort);
      // Initialization comes before the rows are bound, so a long press on any new row already has
      // the current grid, scroll view and root.
      this._LoadData.Initialize(this._Grid, this._ScrollView, this._DiscriptionWindow, this._Root);
      grid_data.data = Enumerable.ToArray<ItemWindowCtrl.WeaponItemData>(Enumerable.Select<WebClient.Struct.WeaponListData, ItemWindowCtrl.WeaponItemData>((IEnumerable<WebClient.Struct.WeaponListData>) in_data, (Func<WebClient.Struct.WeaponListData, ItemWindowCtrl.WeaponItemData>) (data =>
      {
        WebClient.Struct.WeaponData weapon_data = data.weaponData;
        MasterSkillLevelUps skillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
        // A row is clickable unless it is fully maxed: level at or above its max, the skill absent
        // (id 0 or below) or at level 10 or more, and evolution at or above the master rarity. For
        // example, level 50 of 50, skill id 0, evolution 3 and rarity 3 is greyed out, while
        // evolution 2 keeps it clickable.
        return new ItemWindowCtrl.WeaponItemData()
        {
          data_ = data,
          is_special_ = Enumerable.Any<WebClient.API.weaponAllListRespons.SpecialEffects>((IEnumerable<WebClient.API.weaponAllListRespons.SpecialEffects>) _data.specialEffects, (Func<WebClient.API.weaponAllListRespons.SpecialEffects, bool>) (special_effect => special_effect.id == weapon_data.weaponId)),
          can_click_ = !(weapon_data.weaponLevel >= weapon_data.weaponMaxLv && (weapon_data.skillLvUpId1 <= 0 || skillLevelUps[data.weaponData.skillLvUpId1].level >= 10) && weapon_data.evolution >= this._weaponMaster[weapon_data.weaponId].rarity)
        };
      })));
      // The scroll resets before the new data is applied, then the grid is refreshed, given its
      // data, resized and repositioned, so the scroll decision sees the new row count.
      this._ScrollView.ResetPosition();
      grid_data.Reflesh();
      this._ScrollableGrid.SetGridData(grid_data);
      this._ScrollableGrid.ResizeDimensions();
      this.GridAndScrollViewReposition(this._Grid);
      return grid_data;
    }

    /// <summary>
    /// Costume overload; it mirrors the weapon flow, with the costume master for filtering and a
    /// clickability test that also accepts costumes without evolution.
    /// </summary>
    public UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.CostumeItemData> ItemListLoad(WebClient.API.costumeAllListRespons _data, ItemWindowCtrl.CostumeListSortType in_sort, int in_filterCharacterId, UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.CostumeItemData> grid_data)
    {
      this._DescriptionLabel.SetParam("強化したい衣装を選んでください。");
      this.DeleteGridChild(this._Grid);
      // A non-null grid_data keeps its existing action and prefab, so only the data array below is
      // replaced.
      if (grid_data == null)
      {
        grid_data = new UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.CostumeItemData>();
        grid_data.action = (Action<TrainingSelect_Present.PresentItem, ItemWindowCtrl.CostumeItemData>) ((item, data) =>
        {
          WebClient.Struct.CostumeData costume_data = data.data_.costumeData;
          item.SetCheckBoxEnable(false);
          item.SetLevelParam(costume_data.costumeLevel);
          item.enabled = false;
          item.SetData(Common.ItemIcon.ItemCategory.Costume, costume_data.costumeId, costume_data.costumeLevel, costume_data.evolution, false, null, null, 0, null, null);
          item.SetSpecialIcon(data.is_special_);
          UIButton component = item.GetComponent<UIButton>();
          if (data.can_click_)
          {
            item.SetColor(Color.white);
            item.SetShadow(true);
            EventDelegate.Set(component.onClick, (EventDelegate.Callback) (() =>
            {
              GameSystem.instance.android_backkey.Reset();
              this._costumeListData = data.data_;
              this.is_next = true;
            }));
          }
          else
          {
            item.SetColor(Color.gray);
            item.SetShadow(false);
            // Clearing the handler stops a recycled icon from selecting the costume it showed
            // before.
            EventDelegate.Set(component.onClick, (EventDelegate.Callback) null);
          }
          LongTap component1 = item.GetComponent<LongTap>();
          if (!((UnityEngine.Object) component1 != (UnityEngine.Object) null))
            return;
          component1.SetActionHoldPress((Action) (() =>
          {
            item.GetComponent<UIButtonScale>().enabled = false;
            this._ScrollView.enabled = false;
            this._Window = this._LoadData.OnHoldPress();
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent((Action) (() =>
            {
              GameSystem.instance.cri_manager.PlaySE("common_se", "select", (string) null, false, 0);
              this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>().OnClickEnd((Action) (() =>
              {
                item.GetComponent<UIButtonScale>().enabled = true;
                this._ScrollView.enabled = isScrollView;
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(this._androidBackKey);
                UnityEngine.Object.Destroy((UnityEngine.Object) this._Window);
              }));
            }));
            TrainingSelect_Common.DiscriptionWindow component2 = this._Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>();
            // The costume data is assigned before Show, so the window opens with its contents.
            component2.CostumeData = costume_data;
            component2.Show(Common.ItemIcon.ItemCategory.Costume, (Action) (() =>
            {
              item.GetComponent<UIButtonScale>().enabled = true;
              this._ScrollView.enabled = isScrollView;
              GameSystem.instance.android_backkey.Reset();
              GameSystem.instance.android_backkey.SetEvent(this._androidBackKey);
              UnityEngine.Object.Destroy((UnityEngine.Object) this._Window);
            }), true, false, false, false);
          }));
        });
        grid_data.prefab = this._IconData.gameObject;
      }
      List<WebClient.Struct.CostumeListData> costumeList = _data.costumeList;
      if (in_filterCharacterId > 0)
        costumeList = Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.Where<WebClient.Struct.CostumeListData>((IEnumerable<WebClient.Struct.CostumeListData>) costumeList, (Func<WebClient.Struct.CostumeListData, bool>) (p => this._costumeMaster[p.costumeData.costumeId].characterId == in_filterCharacterId)));
      if (costumeList.Count <= 0)
      {
        // The none label appears, but an empty array is still bound below.
        this._ItemNoneLabel.text = "選択できる衣装がありません";
        this._ItemNoneLabel.gameObject.SetActive(true);
      }
      else
        this._ItemNoneLabel.gameObject.SetActive(false);
      List<WebClient.Struct.CostumeListData> in_data = this.SortData(costumeList, in_sort);
      this._LoadData.Initialize(this._Grid, this._ScrollView, this._DiscriptionWindow, this._Root);
      grid_data.data = Enumerable.ToArray<ItemWindowCtrl.CostumeItemData>(Enumerable.Select<WebClient.Struct.CostumeListData, ItemWindowCtrl.CostumeItemData>((IEnumerable<WebClient.Struct.CostumeListData>) in_data, (Func<WebClient.Struct.CostumeListData, ItemWindowCtrl.CostumeItemData>) (data =>
      {
        WebClient.Struct.CostumeData costume_data = data.costumeData;
        MasterSkillLevelUps skillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
        // The evolution part counts as done when the master evolution is 0 or the costume's
        // evolution reaches its rarity. For example, level 40 of 40, no skill and master evolution
        // 0 greys the row out whatever its own evolution.
        return new ItemWindowCtrl.CostumeItemData()
        {
          data_ = data,
          is_special_ = Enumerable.Any<WebClient.API.costumeAllListRespons.SpecialEffects>((IEnumerable<WebClient.API.costumeAllListRespons.SpecialEffects>) _data.specialEffects, (Func<WebClient.API.costumeAllListRespons.SpecialEffects, bool>) (special_effect => special_effect.id == costume_data.costumeId)),
          can_click_ = !(costume_data.costumeLevel >= costume_data.costumeMaxLv && (costume_data.skillLvUpId1 <= 0 || skillLevelUps[costume_data.skillLvUpId1].level >= 10) && (this._costumeMaster[costume_data.costumeId].evolution == 0 || costume_data.evolution >= this._costumeMaster[costume_data.costumeId].rarity))
        };
      })));
      this._ScrollView.ResetPosition();
      grid_data.Reflesh();
      this._ScrollableGrid.SetGridData(grid_data);
      this._ScrollableGrid.ResizeDimensions();
      this.GridAndScrollViewReposition(this._Grid);
      return grid_data;
    }

    /// <summary>
    /// Empties the grid and clears trans; grid_data objects the callers hold are not touched here.
    /// </summary>
    public void ReleasePoolData()
    {
      this.DeleteGridChild(this._Grid);
      this.trans.Clear();
    }

    /// <summary>
    /// Detaches each child from the grid's list, then destroys the grid's children and resets
    /// layout and scroll.
    /// </summary>
    private void DeleteGridChild(UIGrid grid)
    {
      // With no children it returns at once, so the reposition and scroll reset below are skipped
      // as well.
      if (grid.GetChildList().Count <= 0)
        return;
      // RemoveChild runs on the list returned by GetChildList, before the destroy call removes the
      // objects themselves.
      grid.GetChildList().ForEach((Action<Transform>) (c => grid.RemoveChild(c)));
      NGUITools.DestroyChildren(this._Grid.transform);
      grid.Reposition();
      this._ScrollView.ResetPosition();
    }

    /// <summary>
    /// Decides whether scrolling is on from the repositioned grid, and stores the result in
    /// isScrollView for later restores.
    /// </summary>
    private void GridAndScrollViewReposition(UIGrid grid)
    {
      grid.enabled = true;
      grid.Reposition();
      this._ScrollView.ResetPosition();
      // Scrolling turns off only when there are 10 or fewer children and the content does not need
      // vertical movement; for example, 8 rows that fit hide the bar, while 11 rows always turn
      // scrolling on.
      if (grid.GetChildList().Count <= 10 && !this._ScrollView.shouldMoveVertically)
      {
        this._ScrollBar.gameObject.SetActive(false);
        this._ScrollView.enabled = false;
        this.isScrollView = false;
      }
      else
      {
        this._ScrollBar.gameObject.SetActive(true);
        this._ScrollView.enabled = true;
        this.isScrollView = true;
      }
    }

    /// <summary>
    /// Each Upper case sorts ascending and each Downer case descending, and any other value falls
    /// back to id descending; ties keep the input order because LINQ ordering is stable.
    /// </summary>
    private List<WebClient.Struct.WeaponListData> SortData(List<WebClient.Struct.WeaponListData> _data, ItemWindowCtrl.WeaponListSortType in_sort)
    {
      switch (in_sort)
      {
        case ItemWindowCtrl.WeaponListSortType.IDUpper:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderBy<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => p.weaponData.weaponId)));
        case ItemWindowCtrl.WeaponListSortType.IDDowner:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderByDescending<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => p.weaponData.weaponId)));
        case ItemWindowCtrl.WeaponListSortType.LevelUpper:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderBy<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => p.weaponData.weaponLevel)));
        case ItemWindowCtrl.WeaponListSortType.LevelDowner:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderByDescending<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => p.weaponData.weaponLevel)));
        case ItemWindowCtrl.WeaponListSortType.AttackUpper:
          // The attack key is computed from each weapon's id and level, once per element, since
          // OrderBy extracts keys before comparing.
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderBy<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => Common.CharaParamUtility.AttackParam(p.weaponData.weaponId, p.weaponData.weaponLevel))));
        case ItemWindowCtrl.WeaponListSortType.AttackDowner:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderByDescending<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => Common.CharaParamUtility.AttackParam(p.weaponData.weaponId, p.weaponData.weaponLevel))));
        case ItemWindowCtrl.WeaponListSortType.RareUpper:
          // Rarity comes from the weapon master, so Initialize must have run before this sort.
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderBy<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => this._weaponMaster[p.weaponData.weaponId].rarity)));
        case ItemWindowCtrl.WeaponListSortType.RareDowner:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderByDescending<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => this._weaponMaster[p.weaponData.weaponId].rarity)));
        default:
          return Enumerable.ToList<WebClient.Struct.WeaponListData>(Enumerable.OrderByDescending<WebClient.Struct.WeaponListData, int>((IEnumerable<WebClient.Struct.WeaponListData>) _data, (Func<WebClient.Struct.WeaponListData, int>) (p => p.weaponData.weaponId)));
      }
    }

    /// <summary>
    /// Same pattern as the weapon sort: Upper is ascending and Downer descending, defence and speed
    /// keys come from the costume's id and level, and unknown values fall back to id descending.
    /// </summary>
    private List<WebClient.Struct.CostumeListData> SortData(List<WebClient.Struct.CostumeListData> _data, ItemWindowCtrl.CostumeListSortType in_sort)
    {
      switch (in_sort)
      {
        case ItemWindowCtrl.CostumeListSortType.IDUpper:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderBy<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => p.costumeData.costumeId)));
        case ItemWindowCtrl.CostumeListSortType.IDDowner:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderByDescending<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => p.costumeData.costumeId)));
        case ItemWindowCtrl.CostumeListSortType.LevelUpper:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderBy<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => p.costumeData.costumeLevel)));
        case ItemWindowCtrl.CostumeListSortType.LevelDowner:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderByDescending<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => p.costumeData.costumeLevel)));
        case ItemWindowCtrl.CostumeListSortType.DefenceUpper:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderBy<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => Common.CharaParamUtility.EnduranceParam(p.costumeData.costumeId, p.costumeData.costumeLevel))));
        case ItemWindowCtrl.CostumeListSortType.DefenceDowner:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderByDescending<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => Common.CharaParamUtility.EnduranceParam(p.costumeData.costumeId, p.costumeData.costumeLevel))));
        case ItemWindowCtrl.CostumeListSortType.SpeedUpper:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderBy<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => Common.CharaParamUtility.AgilityParam(p.costumeData.costumeId, p.costumeData.costumeLevel))));
        case ItemWindowCtrl.CostumeListSortType.SpeedDowner:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderByDescending<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => Common.CharaParamUtility.AgilityParam(p.costumeData.costumeId, p.costumeData.costumeLevel))));
        case ItemWindowCtrl.CostumeListSortType.RareUpper:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderBy<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => this._costumeMaster[p.costumeData.costumeId].rarity)));
        case ItemWindowCtrl.CostumeListSortType.RareDowner:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderByDescending<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => this._costumeMaster[p.costumeData.costumeId].rarity)));
        default:
          return Enumerable.ToList<WebClient.Struct.CostumeListData>(Enumerable.OrderByDescending<WebClient.Struct.CostumeListData, int>((IEnumerable<WebClient.Struct.CostumeListData>) _data, (Func<WebClient.Struct.CostumeListData, int>) (p => p.costumeData.costumeId)));
      }
    }

    /// <summary>
    /// Sorts characters by id or level, and any value not listed falls back to ascending id.
    /// </summary>
    private List<WebClient.Struct.Character> SortData(List<WebClient.Struct.Character> _data, TrainingSelect_MemberList.MemberListState.SortType in_type)
    {
      switch (in_type)
      {
        case TrainingSelect_MemberList.MemberListState.SortType.IDUpper:
          return Enumerable.ToList<WebClient.Struct.Character>(Enumerable.OrderBy<WebClient.Struct.Character, int>((IEnumerable<WebClient.Struct.Character>) _data, (Func<WebClient.Struct.Character, int>) (p => p.characterId)));
        case TrainingSelect_MemberList.MemberListState.SortType.IDDowner:
          return Enumerable.ToList<WebClient.Struct.Character>(Enumerable.OrderByDescending<WebClient.Struct.Character, int>((IEnumerable<WebClient.Struct.Character>) _data, (Func<WebClient.Struct.Character, int>) (p => p.characterId)));
        case TrainingSelect_MemberList.MemberListState.SortType.LevelUpper:
          return Enumerable.ToList<WebClient.Struct.Character>(Enumerable.OrderByDescending<WebClient.Struct.Character, int>((IEnumerable<WebClient.Struct.Character>) _data, (Func<WebClient.Struct.Character, int>) (p => p.level)));
        case TrainingSelect_MemberList.MemberListState.SortType.LevelDowner:
          return Enumerable.ToList<WebClient.Struct.Character>(Enumerable.OrderBy<WebClient.Struct.Character, int>((IEnumerable<WebClient.Struct.Character>) _data, (Func<WebClient.Struct.Character, int>) (p => p.level)));
        default:
          return Enumerable.ToList<WebClient.Struct.Character>(Enumerable.OrderBy<WebClient.Struct.Character, int>((IEnumerable<WebClient.Struct.Character>) _data, (Func<WebClient.Struct.Character, int>) (p => p.characterId)));
      }
    }

    /// <summary>
    /// Max follows the thirteen order values, so its value is 13.
    /// </summary>
    public enum SortType
    {
      GetTime,
      RareDowner,
      RareUpper,
      LevelDowner,
      LevelUpper,
      IDDowner,
      IDUpper,
      StrengthDowner,
      StrengthUpper,
      DefenceDowner,
      DefenceUpper,
      AgilityDowner,
      AgilityUpper,
      Max,
    }

    /// <summary>
    /// Each value is handled by the weapon SortData, with Upper ascending and Downer descending.
    /// </summary>
    public enum WeaponListSortType
    {
      IDUpper,
      IDDowner,
      LevelUpper,
      LevelDowner,
      AttackUpper,
      AttackDowner,
      RareUpper,
      RareDowner,
    }

    /// <summary>
    /// Each value is handled by the costume SortData, with the same Upper and Downer directions.
    /// </summary>
    public enum CostumeListSortType
    {
      IDUpper,
      IDDowner,
      LevelUpper,
      LevelDowner,
      DefenceUpper,
      DefenceDowner,
      SpeedUpper,
      SpeedDowner,
      RareUpper,
      RareDowner,
    }

    /// <summary>
    /// Row model bound to a pooled icon: the server entry, whether a special effect matches its
    /// weapon id, and whether a tap may select it.
    /// </summary>
    public class WeaponItemData
    {
      public WebClient.Struct.WeaponListData data_;
      public bool is_special_;
      public bool can_click_;
    }

    /// <summary>
    /// Costume counterpart of WeaponItemData, with the same three fields filled by the costume
    /// overload.
    /// </summary>
    public class CostumeItemData
    {
      public WebClient.Struct.CostumeListData data_;
      public bool is_special_;
      public bool can_click_;
    }
  }
}
