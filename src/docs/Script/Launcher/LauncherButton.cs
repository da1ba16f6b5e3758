/*
 * At Start, adds a method that only logs to a UI button's click list. The button holds that same
 * list object, so pressing Q removes the delegate and later clicks stop logging.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Festa.HomeMenu
{
	public class LauncherButton : MonoBehaviour {
		
		[SerializeField]
		private UIButton button_;

		private List<EventDelegate> event_list_ = new List<EventDelegate>();
		private EventDelegate event_ = new EventDelegate();

		private void _push() {
			Debug.Log( "---- push !! ----" );
		}

		// Use this for initialization
		private void Start() {
			event_.Set( this , "_push" );
			event_list_.Add( event_ );
			button_.onClick = event_list_;
		}
		
		// Update is called once per frame
		void Update () {

			if ( Input.GetKeyDown(KeyCode.Q) )
			{	
				event_list_.Remove( event_ );
			}

		}
	}
}
