/*
 * Shows one piece of equipment in a draggable list. setEquipData fills the icon and marks it
 * special when the effect list holds a match. When the entry is dragged, the copy takes its data
 * in OnClone and fires the list entry's preview-start handler. Releasing the copy fires
 * preview-end and, if the surface has an EquipDropEventListener, hands the data to it so the item
 * is equipped. setPreviewEvent must be called on the list entry before dragging, or no preview is
 * shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TeamEdit.EquipMenu
{
  /// <summary>
  /// 装備品一覧の1品(ドラッグしてキャラクターに落とすと装備する。持っている間は装備したときの能力を見せる)
  /// </summary>
  public class EquipItem : UIDragDropItem
  {
    public delegate void PreviewStartEventHandler(EquipData in_data);
    public delegate void PreviewEndEventHandler();

    [SerializeField]
    private Common.ItemIcon icon_ = null;
    [SerializeField]
    private GameObject equip_icon_ = null;
    [SerializeField]
    private GameObject favorite_icon_ = null;
    [SerializeField]
    private UIButton button_ = null;
    [SerializeField]
    private LongTap long_tap_ = null;

    private EquipData equip_data_;
    private PreviewStartEventHandler preview_start_;
    private PreviewEndEventHandler preview_end_;

    public EquipData equip_data
    {
      get { return equip_data_; }
    }

    public void setEquipData(EquipData in_data, WebClient.Struct.Character in_chara_data, List<WebClient.Struct.SpecialEffect> in_sp_effects,
                             List<WebClient.Struct.CostumeListData> in_costume_all_list, TeamEditDefine.EquipMode in_mode)
    {
      equip_data_ = in_data;
      // Any mode other than Weapon, not only Costume, gets a costume icon.
      Common.ItemIcon.ItemCategory category = in_mode == TeamEditDefine.EquipMode.Weapon ? Common.ItemIcon.ItemCategory.Weapon : Common.ItemIcon.ItemCategory.Costume;
      icon_.chanageIcon(category, in_data.equip_id_, in_data.lv_, 0, in_chara_data.characterId, in_data.rarity_);
      int sp_type = in_mode == TeamEditDefine.EquipMode.Weapon ? TeamEditDefine.WEAPON_SP_EFFECT : TeamEditDefine.COSTUME_SP_EFFECT;
      // The item is special only when a non-null effect list has an entry with this equip id and
      // the mode's effect type; a null list means not special.
      icon_.setSpecialItem(in_sp_effects != null && in_sp_effects.Exists(p => p.id == in_data.equip_id_ && p.type == sp_type));
    }

    public void setLongTapEvent(EquipItemList.DescriptionEventHandler in_event)
    {
      // The lambda reads equip_data_ when the hold fires, so a later setEquipData changes what is
      // described; the completion callback it passes is empty.
      long_tap_.SetActionHoldPress(() => in_event(equip_data_, () => { }));
    }

    public void setPreviewEvent(PreviewStartEventHandler in_start, PreviewEndEventHandler in_end)
    {
      preview_start_ = in_start;
      preview_end_ = in_end;
    }

    public void setEquipIconEnable(bool in_enable)
    {
      equip_icon_.SetActive(in_enable);
    }

    public void setFavoriteIconEnable(bool in_enable)
    {
      favorite_icon_.SetActive(in_enable);
    }

    public void setInteractable(bool in_enable)
    {
      button_.isEnabled = in_enable;
      // Turning off the component along with the button also turns off this drag item.
      enabled = in_enable;
    }

    public void setEnableColor(bool in_enable)
    {
      icon_.setColor(in_enable ? Color.white : Color.gray);
    }

    /// <summary>
    /// 持ち上げた(ドラッグ開始): 装備したときの能力を見せる
    /// </summary>
    protected override void OnClone(GameObject original)
    {
      EquipItem item = original.GetComponent<EquipItem>();
      equip_data_ = item.equip_data_;
      // preview_start_ is not copied to the dragged copy; it fires once here through the list
      // entry, while preview-end is kept for release.
      preview_end_ = item.preview_end_;
      if (item.preview_start_ != null) item.preview_start_(equip_data_);
    }

    /// <summary>
    /// 離したところが装備の置き場なら装備する
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
      if (preview_end_ != null) preview_end_();
      // A drop on nothing, or on an object without the listener, only ends the preview.
      EquipDropEventListener listener = surface == null ? null : surface.GetComponent<EquipDropEventListener>();
      if (listener != null)
      {
        listener.changeEquipItem(equip_data_);
      }
      base.OnDragDropRelease(surface);
    }
  }
}
