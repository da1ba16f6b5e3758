/*
 * Shows the first evolMax star objects and gives the first evolNum of them the lit sprite. evolMax
 * must not exceed the list length; with 3 and 5, five stars show and three are lit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Awake_StepTwo_Param_StarCtrl : MonoBehaviour {

	const string _OnStarPath			=	"weapon_star_big";

	[SerializeField] private List<GameObject>				_StarsList;

	public void SetParam( int evolNum , int evolMax )
	{
		for( int i=0; i<evolMax; i++ )
		{
			_StarsList[i].SetActive( true );
			if( i < evolNum ){
				_StarsList[i].GetComponent<UISprite>().spriteName = _OnStarPath;
			}
		}
	}
}
