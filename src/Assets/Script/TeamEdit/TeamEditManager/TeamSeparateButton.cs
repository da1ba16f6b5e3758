/*
 * Two-state tab button: selected shows select_image_name_ and turns its collider off so it cannot
 * be pressed again, while unselected shows the other sprite and accepts presses.
 */
using UnityEngine;

namespace TeamEdit{
public class TeamSeparateButton : MonoBehaviour
{
    [SerializeField]
    UISprite        sprite_;

    [SerializeField]
    BoxCollider     collider_;

    [SerializeField]
    string          select_image_name_      = string.Empty;

    [SerializeField]
    string          unselect_image_name_    = string.Empty;

    public void setEnableButton(bool in_enabled)
    {
        if(in_enabled)
        {
            collider_.enabled = false;
            sprite_.spriteName =  select_image_name_;
        }
        else
        {
            collider_.enabled = true;
            sprite_.spriteName = unselect_image_name_;
        }
    }

    /// <summary>
    /// あり得ないのだけど、チュートリアル用に作っておく。
    /// </summary>
    /// <param name="in_enable"></param>
    public void forcedColliderEnable (bool in_enable)
    {
        // Sets only the collider and leaves the sprite as it is, so presses can be allowed or
        // blocked without changing the shown state.
        collider_.enabled = in_enable;
    }
}
}
