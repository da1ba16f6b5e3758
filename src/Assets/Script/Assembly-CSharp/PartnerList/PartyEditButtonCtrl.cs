/*
 * Forwards a button setup to the PartyEditButton at index No in the inspector list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace PartnerList{
	public class PartyEditButtonCtrl : MonoBehaviour
	{
		[SerializeField]
		private List<PartyEditButton>	_ButtonList;
		public void SetParam( System.Action env , bool isDisp , int No )
		{
			// No must lie from 0 to the list count minus one.
			_ButtonList[No].SetButton( env , isDisp );
		}

	}
}
