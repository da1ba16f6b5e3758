/*
 * Rebuilds the log list. Each SetLog call clears the grid and instantiates one LogItem per log
 * entry, and each LogItem formats itself from the guild master data.
 */
using UnityEngine;

namespace GvG2.UI {
  public class LogArea : MonoBehaviour {
    [SerializeField] GameObject item_prefab_;
    [SerializeField] UIGrid grid_;

    public void SetLog(WebClient.API.eventGvgGetGuildListResponse.LogData[] log_data, MasterEventGuildData[] guild_data) {
      ClearLog();

      var grid_trans = grid_.transform;
      foreach (var log in log_data) {
        var go = Instantiate<GameObject>(item_prefab_);
        go.name = item_prefab_.name;
        go.SetActive(true);
        go.transform.SetParent(grid_trans, false);

        var item = go.GetComponent<LogItem>();
        item.Set(log, guild_data);
      }

      grid_.Reposition();
    }

    void ClearLog() {
      foreach (Transform t in grid_.transform) {
        Destroy(t.gameObject);
      }
      // Destroy only takes effect at the end of the frame, so detaching takes the old rows out of
      // the grid before Reposition lays out the new ones.
      grid_.transform.DetachChildren();
    }
  }
}
