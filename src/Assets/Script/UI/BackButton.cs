/*
 * Stores a single back-action callback; push plays the cancel sound and runs it once, and
 * OnDestroy empties the button's click list.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
  [SerializeField]
  private UIButton button_;

  private System.Action push_event_ = null;

  public void setClickEvent(System.Action in_method)
  {
    this.push_event_ = in_method;
  }

  public void push()
  {
    if (this.push_event_ != null)
    {
      GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
      System.Action push_event = this.push_event_;
      // Cleared before the call, so repeated pushes do nothing until a new callback is set.
      this.push_event_ = null;
      push_event();
    }
  }

  void Awake()
  {
  }

  void OnDestroy()
  {
    //自身がイベントを持っている情報を消す.
    if (button_.onClick.Count > 0)
    {
      button_.onClick.Clear();
    }
  }
}
