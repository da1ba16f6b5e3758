/*
 * Shows the win banner, fading its mask from opaque to clear over 0.3 seconds and then holding
 * until the object is deactivated. SetWinnerName fills the label.
 */
using System.Collections;
using UnityEngine;

using Battle.Updater;

namespace Battle.UI.AnimationObject {
  public class ResultWin : Base {
    [SerializeField]
    private UISprite sprite_ = null;
    [SerializeField]
    private UISprite mask_ = null;
    [SerializeField]
    private UILabel text_ = null;

    [SerializeField]
    private string format_one_ = null;
    [SerializeField]
    private string format_two_ = null;

    /// <summary>
    /// Exactly two members use format_two_ with both names. Any other count, including three or
    /// more, uses format_one_ with only the first member's name.
    /// </summary>
    public void SetWinnerName(Battle.Character[] members) {
      if(members.Length != 2) {
        text_.text = string.Format(format_one_, members[0].name);
      } else {
        text_.text = string.Format(format_two_, members[0].name, members[1].name);
      }
    }

    protected override IEnumerator MainCoroutine() {
      mask_.alpha = 1.0f;

      yield return null;

      yield return StartSubCoroutine(CoroutineTimer.New(0.3f, (a) => {
        mask_.alpha =  1.0f - a;
      }));
      yield return WaitSubCoroutines();

      while(gameObject.activeSelf) {
        yield return null;
      }
      StopAnimation();
    }
  }
}
