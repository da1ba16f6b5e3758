/*
 * Tracks onClick callbacks added to UIEventTriggers so they can all be removed at once. Set adds a
 * callback and records the pair, and Dispose removes every recorded pair and empties the list.
 * Optional actions run on each trigger as it is bound and as it is released.
 */
using System.Collections.Generic;

namespace GvG2.UI
{
    public class EventTriggerList : System.IDisposable
    {
        private class ListData
        {
            public readonly UIEventTrigger trigger_;
            public readonly EventDelegate.Callback callback_;

            public ListData(UIEventTrigger trigger, EventDelegate.Callback callback)
            {
                trigger_ = trigger;
                callback_ = callback;
            }
        }

        /// <summary>
        /// Either action may be null, in which case that step is skipped.
        /// </summary>
        private System.Action<UIEventTrigger> set_action_;
        private System.Action<UIEventTrigger> dispose_action_;

        private List<ListData> list_ = new List<ListData>();

        public EventTriggerList(System.Action<UIEventTrigger> set_action, System.Action<UIEventTrigger> dispose_action)
        {
            set_action_ = set_action;
            dispose_action_ = dispose_action;
        }

        public void Set(UIEventTrigger trigger, EventDelegate.Callback callback)
        {
            EventDelegate.Add(trigger.onClick, callback);
            // Each Set records a pair, even when the same trigger and callback were added before.
            // Dispose then removes once for each record.
            list_.Add(new ListData(trigger, callback));

            if (null != set_action_)
            {
                set_action_(trigger);
            }
        }

        public void Dispose()
        {
            foreach (var item in list_)
            {
                EventDelegate.Remove(item.trigger_.onClick, item.callback_);

                if (null != dispose_action_)
                {
                    dispose_action_(item.trigger_);
                }
            }
            // The list is emptied after removal, so a second Dispose finds nothing to remove.
            list_.Clear();
        }
    }
}
