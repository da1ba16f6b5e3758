/*
 * Builds the scrollable list of equipment entries from pooled instances of one prefab and keeps
 * each entry's state in sync. Awake creates a spawn pool named after the prefab. createItem spawns
 * one EquipItem per EquipData, adds it to the grid, and wires preview handlers and, outside the
 * tutorial, a long tap that opens the description. item_list_ holds the created entries, which the
 * equipped, favourite and enable methods walk; deleteItem despawns the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace TeamEdit.EquipMenu
{
  /// <summary>
  /// 装備品表示一覧
  /// </summary>
  public class EquipItemList : MonoBehaviour
  {
    public delegate void DescriptionEventHandler(EquipData in_data, Action in_callback);

    public delegate void PreviewEndEventHandler();
    
    public delegate void PreviewStartEventHandler(EquipData in_data);

    [SerializeField]
    private GameObject equip_item_prefab_;

    [SerializeField]
    private UIScrollView scroll_view_;

    [SerializeField]
    private UIGrid continer_;

    [SerializeField]
    private TweenAlpha alpha_;

    /// <summary>
    /// Every entry spawned by createItem, in creation order; the marking and enabling methods
    /// iterate it.
    /// </summary>
    private List<EquipItem> item_list_ = new List<EquipItem>();

    private TeamEditDefine.EquipMode equip_mode_;

    private PathologicalGames.SpawnPool spawn_pool_;

    private DescriptionEventHandler description_event_handler_;
    
    /// <summary>
    /// 商品一覧作成
    /// </summary>
    /// <param name="in_equip_data_list"></param>
    public void createItem (EquipData [] in_equip_data_list,
                            WebClient.Struct.Character in_chara_data,
                            List<WebClient.Struct.SpecialEffect> in_sp_effects,
                            List<WebClient.Struct.CostumeListData> in_costume_all_list,
                            TeamEditDefine.EquipMode in_mode,
                            EquipItem.PreviewStartEventHandler in_start_handler,
                            EquipItem.PreviewEndEventHandler in_end_handler,
                            DescriptionEventHandler in_description_handler)
    {
      // This handler is stored because _open, the long-tap target, calls it later.
      description_event_handler_ = in_description_handler;

      equip_mode_ = in_mode;

      // The two branches differ only in the mode passed to setEquipData and in the order the
      // events are set.
      bool is_weapon = equip_mode_ == TeamEditDefine.EquipMode.Weapon;
      if (is_weapon == true) {
        for(int i = 0; i < in_equip_data_list.Length; i ++) {
          Transform item_prefab = spawn_pool_.Spawn(equip_item_prefab_.transform);
          continer_.AddChild(item_prefab);
          // The scale is forced to one after the grid takes the instance as a child.
          item_prefab.localScale = Vector3.one;

          EquipItem equip_item = item_prefab.GetComponent<EquipItem>();
          equip_item.setEquipData(in_equip_data_list[i], in_chara_data, in_sp_effects, in_costume_all_list, TeamEditDefine.EquipMode.Weapon);
          // During the tutorial, no long-tap description is attached.
          if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == false) {
            equip_item.setLongTapEvent(_open);
          }
          equip_item.setPreviewEvent(in_start_handler, in_end_handler);
          item_list_.Add(equip_item);
        }
      } else {
        for(int i = 0; i < in_equip_data_list.Length; i ++) {
          Transform item_prefab = spawn_pool_.Spawn(equip_item_prefab_.transform);
          continer_.AddChild(item_prefab);
          item_prefab.localScale = Vector3.one;

          EquipItem equip_item = item_prefab.GetComponent<EquipItem>();
          equip_item.setEquipData(in_equip_data_list[i], in_chara_data, in_sp_effects, in_costume_all_list, TeamEditDefine.EquipMode.Costume);
          equip_item.setPreviewEvent(in_start_handler, in_end_handler);
          if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == false) {
            equip_item.setLongTapEvent(_open);
          }
          item_list_.Add(equip_item);
        }
      }

      // Scrolls back to the start once every entry has been added.
      scroll_view_.ResetPosition();
    }

    /// <summary>
    /// Clears the equipped mark and re-enables every entry, then marks, locks and greys the one
    /// whose equip_id_ matches. Passing null leaves every entry unmarked and enabled.
    /// </summary>
    public void setEquipedIcon(EquipData in_data)
    {
      //  装備中の武器を表示
      foreach (var item in item_list_) {
        item.setEquipIconEnable(false);
        item.setInteractable(true);
        item.setEnableColor(true);

        //  装備中
        if (in_data != null &&
            item.equip_data.equip_id_ == in_data.equip_id_) {
          item.setEquipIconEnable(true);
          item.setInteractable(false);
          item.setEnableColor(false);
        }
      }
    }

    /// <summary>
    /// お気入りアイテム表示
    /// </summary>
    /// <param name="in_costume_id"></param>
    public void setFavoriteItem(int in_costume_id)
    {
      // Weapon lists have no favourites, so this call does nothing in weapon mode.
      if (equip_mode_ == TeamEditDefine.EquipMode.Weapon) {
        return;
      }

      foreach (var item in item_list_) {
        item.setFavoriteIconEnable(false);
        // Only the entry matching the costume id keeps the icon; every other entry is cleared.
        if (item.equip_data.equip_id_ == in_costume_id) {
          item.setFavoriteIconEnable(true);
        }
      }
    }

    public void disableFavoriteItem()
    {
      foreach (var item in item_list_) {
        item.setFavoriteIconEnable(false);
      }
    }

    /// <summary>
    /// 操作の有効無効切り替え
    /// </summary>
    /// <param name="in_enabled"></param>
    public void setListEnable(bool in_enabled)
    {
      foreach (var item in item_list_) {
        item.setInteractable(in_enabled);
      }
    }

    public void deleteItem()
    {
      // Despawns every instance in the pool, but only when item_list_ holds entries.
      if(item_list_.Count > 0) {
        spawn_pool_.DespawnAll();
      }
    }

    /// <summary>
    /// Scrolling is disabled while the description is open and re-enabled in the wrapped callback
    /// before the entry's own callback runs. With no handler set, nothing happens and in_callback
    /// is not called.
    /// </summary>
    private void _open(EquipData in_data, Action in_callback)
    {
      if (description_event_handler_ != null) {
        scroll_view_.enabled = false;
        description_event_handler_(in_data, () => {
          scroll_view_.enabled = true;
          in_callback();
        });
      }
    }

    private void _close()
    {
      alpha_.PlayReverse();
    }

    private void Awake()
    {
      // The pool is created once per component, named after the prefab, with the prefab registered
      // as its only prefab pool.
      if (spawn_pool_ == null) {
        spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(equip_item_prefab_.name);
        spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(equip_item_prefab_.transform));
      }
    }
  }
}
