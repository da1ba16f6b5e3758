/*
 * Runs the range filter popup for the equipment list. openFilterWindow must come first, since it
 * stores the full list and the update handler that every range button uses. Each button passes the
 * whole list or a subset matching range_type_, with a label, to that handler. closeWindow disables
 * the close button and plays the tweens in reverse; the end callback runs and is_open turns false
 * only when the scale tween finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TeamEdit.EquipMenu
{
  public class EquipItemFilterManager : MonoBehaviour
  {
    public delegate void UpdateEventHandler(EquipData[] in_filter_item_list, string in_sort_text);

    /// <summary>
    /// These constants are compared with EquipData.range_type_.
    /// </summary>
    private const int RANGE_TYPE_SHORT = 0;

    private const int RANGE_TYPE_MIDDLE = 1;

    private const int RANGE_TYPE_LONG = 2;

    [SerializeField]
    private LeanTweenScale scale_;

    [SerializeField]
    private TweenAlpha alpha_;

    [SerializeField]
    private List<UIButton> button_list_ = new List<UIButton>();

    [SerializeField]
    private UIButton close_button_;

    private UpdateEventHandler update_event_;

    private EquipData[] equip_data_list_;

    private Action end_callback_;

    private bool is_open_ = false;

	  public bool is_open
    {
      get {
        return is_open_;
      }
    }

    public virtual void openFilterWindow(EquipData[] in_filter_item_list,
                                         UpdateEventHandler in_update_event,
                                         Action in_end_callback)
    {
      end_callback_ = in_end_callback;
      _setButtonEnabled(true);
      equip_data_list_ = in_filter_item_list;
      update_event_ = in_update_event;
      close_button_.isEnabled = true;
      is_open_ = true;
      scale_.play(null);
      alpha_.PlayForward();
    }

    /// <summary>
    /// is_open still reads true during the closing animation, until the reverse scale tween
    /// completes.
    /// </summary>
    public void closeWindow()
    {
      GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
      close_button_.isEnabled = false;
      scale_.reversePlay(() => {
        if (end_callback_ != null) {
          end_callback_();
        }

        is_open_ = false;
      });

      alpha_.PlayReverse();
    }

    /// <summary>
    /// Does not touch the stored state; it reports the given list unfiltered, labelled "ALL", to
    /// the given handler.
    /// </summary>
    public void initFilter(EquipData[] in_filter_item_list, UpdateEventHandler in_event)
    {
      in_event(in_filter_item_list, "ALL");
    }

    #region ボタン
    public void pushALLRangeFilter()
    {
      update_event_(equip_data_list_, "ALL");
    }

    public void pushShortRangeFilter()
    {
      List<EquipData> sorted_list = _getRangeFilterItem(RANGE_TYPE_SHORT);
      update_event_(sorted_list.ToArray(), "近距離");
    }

    public void pushMidRangeFilter()
    {
      List<EquipData> sorted_list = _getRangeFilterItem(RANGE_TYPE_MIDDLE);
      update_event_(sorted_list.ToArray(), "中距離");
    }

    public void pushLongRangeFilter()
    {
      List<EquipData> sorted_list = _getRangeFilterItem(RANGE_TYPE_LONG);
      update_event_(sorted_list.ToArray(), "遠距離");
    }

    /// <summary>
    /// Keeps the original order and returns an empty list when no item has the range.
    /// </summary>
    private List<EquipData> _getRangeFilterItem(int in_range_type)
    {
      List<EquipData> sorted_list = new List<EquipData>();
      foreach(var item in equip_data_list_) {
        if(item.range_type_ == in_range_type) {
          sorted_list.Add(item);
        }
      }

      return sorted_list;
    }
    #endregion  //  ボタン

    #region UI操作
    private void _setButtonEnabled(bool in_enabled)
    {
      foreach (var btn in button_list_) {
        btn.isEnabled = true;
      }
    }
    #endregion  //  UI操作
  }
}
