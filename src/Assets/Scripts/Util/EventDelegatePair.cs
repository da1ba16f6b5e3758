/*
 * Records each NGUI EventDelegate it adds to an event list so it can be taken off again later.
 * Removal can target one list, one delegate or every record, and Dispose removes them all. Only
 * registrations made through this object are tracked.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Gacha
{
    public class EventDelegatePair : IDisposable
    {
        private List<Data> list_ = new List<Data>();
        private class Data
        {
            public List<EventDelegate> list_;
            public EventDelegate event_delegate_;
        }
        public void Add(List<EventDelegate> list, EventDelegate.Callback callback)
        {
            this.Add(list, new EventDelegate(callback));
        }

        public void Add(List<EventDelegate> list, EventDelegate event_delegate)
        {
            // A list and delegate pair that is already recorded is skipped, so repeated calls
            // register it only once through this object.
            if(this.list_.Exists(a => a.list_ == list && a.event_delegate_ == event_delegate))
            {
                return;
            }

            var data = new Data();
            data.list_ = list;
            data.event_delegate_ = event_delegate;
            this.list_.Add(data);
            EventDelegate.Add(data.list_, data.event_delegate_);
        }

        /// <summary>
        /// Every recorded entry for that list is removed from it and forgotten; entries for other
        /// lists stay.
        /// </summary>
        public void Remove(List<EventDelegate> list){
            this.list_.RemoveAll(a => {
                var b = (a.list_ == list);
                if(b)
                {
                    EventDelegate.Remove(a.list_, a.event_delegate_);
                }
                return b;
            });
        }

        public void Remove(EventDelegate.Callback callback)
        {
            // A new EventDelegate wrapping the callback is compared with object.Equals, so
            // matching depends on how EventDelegate defines equality.
            this.Remove(new EventDelegate(callback));
        }

        public void Remove(EventDelegate event_delegate)
        {
            this.list_.RemoveAll(a => {
                // The delegate is removed from every list it was added to through this object.
                var b = object.Equals(a.event_delegate_, event_delegate);
                if(b)
                {
                    EventDelegate.Remove(a.list_, a.event_delegate_);
                }
                return b;
            });
        }

        public void RemoveAll()
        {
            // Each recorded pair is removed from its list before the records are cleared.
            this.list_.ForEach(a =>
            {
                EventDelegate.Remove(a.list_, a.event_delegate_);
            });
            this.list_.Clear();
        }

        public void Dispose()
        {
            this.RemoveAll();
        }
    }
}
