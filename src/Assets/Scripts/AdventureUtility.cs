/*
 * Shows the shared common popup with a title, a message and a single OK button that runs the given
 * close callback when pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Adventure
{
    public static class AdventureUtility
    {
        public static void OpenErrorPopup( Transform in_transform, string title_text, string main_text, Action close_event )
        {
            var popup = GameSystem.instance.common_popup_window;

            var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> ();
            // close_event may be null, in which case the OK handler runs nothing.
            list.Add (new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback> (CommonPopUpWindow.ButtonType.OK, () => {
                if (close_event != null) {
                    close_event.Invoke ();
                }
            }));

            popup.Open (title_text, string.Format (main_text), list, true);
        }
    }
}
