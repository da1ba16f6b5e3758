/*
 * Subscribes the four inherited drag and touch handlers to touch_manager_ on enable and removes
 * the same four on disable. A disabled character therefore gets no touch events, and the handlers
 * are not added twice across enable cycles.
 */
using UnityEngine;

namespace HomeMenu
{
  public class HomePatCharacter:PatCharacter
  {
    protected override void OnEnable()
    {
      if ( this.touch_manager_ != null )
      {
        this.touch_manager_.OnDragStartEvent += this.OnDragStart;
        this.touch_manager_.OnDragEvent += this.OnDrag;
        this.touch_manager_.OnDragEndEvent += this.OnDragEnd;
        this.touch_manager_.action_charge_obj_ += this.OnTouch;
      }
    }

    protected override void OnDisable()
    {
     if ( this.touch_manager_ != null )
      {
        this.touch_manager_.OnDragStartEvent -= this.OnDragStart;
        this.touch_manager_.OnDragEvent -= this.OnDrag;
        this.touch_manager_.OnDragEndEvent -= this.OnDragEnd;
        this.touch_manager_.action_charge_obj_ -= this.OnTouch;
      }
    }
  }
}
