using UnityEngine;

namespace TeamEdit.EquipMenu
{
  /// <summary>
  /// Forwards a dropped equipment item to whatever handler setUpdateEvent registered;
  /// changeEquipItem needs that handler set first.
  /// </summary>
  public class EquipDropEventListener : MonoBehaviour
  {
    public delegate void UpdateEventDelegate(EquipData in_data);
    private UpdateEventDelegate update_event_;

    public void setUpdateEvent(UpdateEventDelegate in_update_event)
    {
      update_event_ = in_update_event;
    }

    public void changeEquipItem(EquipData in_data)
    {
      update_event_(in_data);
    }
  }
}
