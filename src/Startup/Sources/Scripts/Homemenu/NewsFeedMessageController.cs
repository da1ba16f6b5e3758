/*
 * Scrolls news lines across a label one at a time, looping over the list. Nothing moves until
 * startUpdate sets the flag; Update then starts one _updateNewsFeed cycle and clears the flag, and
 * the cycle sets it again only at its end, so cycles never overlap. Each cycle slides the text in
 * from beyond the right edge to a stop point, waits, slides it out past the left edge more slowly,
 * and waits again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace HomeMenu
{

	public class NewsFeedMessageController : MonoBehaviour {
		[SerializeField] private List<string> news_list_ = new List<string>();
		[SerializeField] private UILabel message_;
		[SerializeField] private bool news_update_ = default(bool);
		[SerializeField] private float wait_time_ = 5.0f;
		[SerializeField] private float next_time_ = 5.0f;
		[SerializeField] private float in_message_speed_ = 600f;
		[SerializeField] private float out_message_speed_ = 300f;
		private Vector3 begin_pos_ = Vector3.zero;
		private Vector3 stop_pos_ = Vector3.zero;
		private Vector3 end_pos_ = Vector3.zero;
		private int font_size_ = 20;
		private float label_y_val_ = default(float);
		private float screen_half_ = default(float);
		private int count_ = default (int);
		private WaitForSeconds wait_ = default(WaitForSeconds);
		private WaitForSeconds next_ = default(WaitForSeconds);

		public void setNewsfeedList(List<string> in_news_list){
			news_list_ = in_news_list;
			count_ = 0;
		}
		public void addNewsFeed(string in_news_item){
			news_list_.Add (in_news_item);
		}

		public void startUpdate(){
			news_update_ = true;
		}

		IEnumerator _updateNewsFeed(){
			message_.transform.localPosition = begin_pos_;
			message_.text = news_list_ [count_];
			// The index wraps, so with three lines the order is 0, 1, 2, 0.
			count_ = (count_ + 1) % news_list_.Count;
			// The exit point depends on this line's width, so it is recomputed per line: with
			// screen_half_ 320, width 200 and font size 20 it is x = -540, fully past the left
			// edge.
			end_pos_ = new Vector3 (-screen_half_ + (-message_.width) + (-font_size_), label_y_val_);
			yield return StartCoroutine (_updateMessagePosition (begin_pos_, stop_pos_, in_message_speed_));
			yield return wait_;
			yield return StartCoroutine (_updateMessagePosition (stop_pos_, end_pos_, out_message_speed_));
			yield return next_;
			news_update_ = true;
			yield return null;
		}

		/// <summary>
		/// Moves at in_speed units per second, measured from the time of the call. Vector3.Lerp
		/// clamps the fraction at 1, and finishing is tested only on x reaching in_end.x, so the
		/// method assumes leftward motion, which both callers use.
		/// </summary>
		IEnumerator _updateMessagePosition(Vector3 in_begin,Vector3 in_end,float in_speed){
			var l_start_time = Time.timeSinceLevelLoad;
			var l_distance = Vector3.Distance (in_begin, in_end);
			yield return null;
			bool l_move_end = false;
			var message_transform = message_.transform;
			while (!l_move_end) {
				var l_dist_covered = (Time.timeSinceLevelLoad - l_start_time) * in_speed;
				var l_distance_fraction = l_dist_covered / l_distance;
				var l_after_position = Vector3.Lerp (in_begin, in_end, l_distance_fraction);
				if ( l_after_position.x <= in_end.x ) {
					l_after_position = in_end;
					l_move_end = true;
				}
				message_transform.localPosition = l_after_position;
				yield return null;
			}
		}

		void _init(){
			font_size_ = message_.fontSize;
			label_y_val_ = message_.transform.localPosition.y;
			// Half the root's manual width, e.g. 640 gives 320; with font size 20 the label then
			// starts at x 340 and stops at x -300.
			screen_half_ = message_.root.manualWidth / 2;
			begin_pos_ = new Vector3 (screen_half_ + font_size_, label_y_val_);
			stop_pos_ = new Vector3 (-screen_half_ + font_size_, label_y_val_);
			wait_ = new WaitForSeconds (wait_time_);
			next_ = new WaitForSeconds (next_time_);
			count_ = 0;
		}
		
		// Use this for initialization
		void Start () {
			_init ();
		}
		
		// Update is called once per frame
		void Update () {
			// An empty list stops new cycles, and lines added by addNewsFeed do not start one by
			// themselves.
			if( news_list_.Count <= 0 ){
				return;
			}
			if( news_update_ ){
				news_update_ = false;
				StartCoroutine (_updateNewsFeed());
			}
		}

		void OnDestroy(){
			if( news_list_.Count > 0 ){
				news_list_.Clear();
			}
		}
	}
}
