/*
 * Switches the button's normal sprite between the open and closed tab images.
 */
using UnityEngine;

namespace Adventure
{
    public class MessageOpenButton : ButtonBase
    {
        public void ChangeButton(bool is_open)
        {
            button_.normalSprite = is_open ? "adv_tab_button_open" : "adv_tab_button_close";
        }
    }
}
