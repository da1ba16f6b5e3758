/*
 * One tutorial page. It shows the body text and holds its page index, which the window reads back
 * when the page is centered.
 */
using UnityEngine;

namespace GvG2.UI {
  public class TutorialWindowItem : MonoBehaviour {
    [SerializeField] UILabel label_;

    int index_;

    public int index {
      get { return index_; }
      set { index_ = value; }
    }

    public void SetText(string text) {
      label_.text = text;
    }
  }
}
