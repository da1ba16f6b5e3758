/*
 * Overrides the tab's Open and Close to swap the open and closed tab sprites, resize them
 * pixel-perfect with the collider following, and record is_open_.
 */
using Gacha2.UI;
using UnityEngine;

namespace Gacha2.UI
{
  public class GachaTabItem : FriendTabItem
  {
    public override void Open()
    {
      _Sprite.spriteName = "gasha_tab_01";
      _Sprite.MakePixelPerfect();
      _Sprite.autoResizeBoxCollider = true;
      this.is_open_ = true;
    }

    public override void Close()
    {
      _Sprite.spriteName = "gasha_tab_00";
      _Sprite.MakePixelPerfect();
      _Sprite.autoResizeBoxCollider = true;
      this.is_open_ = false;
    }
  }

}
