/*
 * Wires one party edit button: when shown, its click runs the given action; otherwise the button
 * is disabled.
 */
using UnityEngine;

namespace PartnerList{
	public class PartyEditButton : MonoBehaviour
	{

        [SerializeField]
        private UIButton    _ButtonData;
		public void SetButton( System.Action env , bool isDisp )
        {

            if( isDisp )
            {
				// EventDelegate.Set replaces any earlier onClick delegates; only the other branch
				// changes isEnabled.
				EventDelegate.Set( _ButtonData.onClick , () => env());
            }
            else
            {
			    _ButtonData.isEnabled = false;
            }
        }
	}
}
