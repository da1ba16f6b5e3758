/*
 * Switches a tab button between its selected and unselected looks.
 */
using UnityEngine;

namespace TeamEdit {
public class EquipMenuTabButton : MonoBehaviour 
{
    [SerializeField]
    private UISprite        sprite_;

    public UIEventTrigger       trigger { get { return trigger_; } }
    [SerializeField]
    private UIEventTrigger      trigger_;

    public BoxCollider          box_collider { get { return collider_; } }
    [SerializeField]
    private BoxCollider         collider_;

    [SerializeField]
    private string              select_image_name_ = string.Empty;
    [SerializeField]
    private string              unselect_image_name_ = string.Empty;

    /// <summary>
    /// The current tab gets the select sprite and draws at depth 2, above the other tabs at depth
    /// 1. Its collider is turned off so it cannot be clicked again, while the other tabs get the
    /// unselect sprite and stay clickable.
    /// </summary>
    public void setCurrentButton(bool in_current)
    {
        if(in_current)
        {
            sprite_.spriteName = select_image_name_;
            sprite_.depth = 2;
            collider_.enabled = false;
        }
        else
        {
            sprite_.spriteName = unselect_image_name_;
            sprite_.depth = 1;
            collider_.enabled = true;
        }
    }
}
}   // namespace TeamEdit
