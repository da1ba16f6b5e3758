/*
 * A scroll list of MessageLogItem whose setup fixes the starting scroll position and disables
 * dragging and the scrollbar when the content fits.
 */
using UnityEngine;

namespace Adventure
{
    public class MessageLogList : ScrollList<MessageLogItem> 
    {
        /// <summary>
        /// スクロールの初期化
        /// </summary>
        public void InitializeScroll()
        {
            SetScrollEnable(true);

            bool b = IsScroll();

            scroll_view_.enabled = true;

            scroll_view_.ResetPosition();

            if (b)
            {
                // Puts the view at the far end of its vertical range when it can scroll, and at
                // the start otherwise.
                scroll_view_.SetDragAmount(0, 1, false);
            }
            else
            {
                scroll_view_.SetDragAmount(0, 0, false);
            }

            scroll_view_.enabled = b;

            scrollbar_.SetActive(b);
        }
    }
}
