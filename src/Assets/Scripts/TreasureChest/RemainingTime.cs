/*
 * Parses a start and end time and, against DateTime.Now at each call, tells whether the start is
 * reached or the end has passed, and how long remains, reported as zero once the end has passed.
 */
using System;

namespace TreasureChest {
	public class RemainingTime {

		DateTime start_time_;
		DateTime end_time_;

		public RemainingTime( string start_time , string end_time ) {
			Setup( start_time , end_time );
		}
	
		public void Setup( string start_time , string end_time ) {
			start_time_ = DateTime.Parse( start_time );
			end_time_ = DateTime.Parse( end_time );
		}

		public string GetString(){
			TimeSpan old_time = GetTimeSpan();
			if (old_time.Days > 0) {
				return old_time.Days.ToString() + "日";
			}
			else {
				// Rebuilding from whole parts drops fractions of a second, so 2 h 5 m 7.8 s left
				// prints as 02:05:07.
				TimeSpan remaining_time = new TimeSpan(old_time.Days, old_time.Hours, old_time.Minutes, old_time.Seconds);
				return remaining_time.ToString();
			}
		}

		public TimeSpan GetTimeSpan() {
			if ( IsTimeOut() ) {
				return new TimeSpan( 0 , 0 , 0 );
			}
			return GetElapsedTime();
		}

		public bool IsTimeOut() {
			return end_time_ < DateTime.Now;
		}

		public bool IsTimeIn() {
			return start_time_ <= DateTime.Now;
		}
	
		TimeSpan GetElapsedTime() {
			return end_time_ - DateTime.Now;
		}
		
		
	}
		
}
