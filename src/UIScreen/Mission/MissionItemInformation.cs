/*
 * Shows a mission title and its level as stars: the first in_level stars are enabled and the rest
 * disabled, so level 3 with five stars lights three, and 0 lights none.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mission{
public class MissionItemInformation : MonoBehaviour{
	[SerializeField]
	private UILabel 				title_text_;

	[SerializeField]
	private List< GameObject >		level_star_list_ = new List< GameObject >();

	public void setInformation( string in_title,
					 			int in_level ){
		title_text_.text = in_title;
		for( int i = 0; i < level_star_list_.Count; i++ ){
			if( i < in_level ){
				level_star_list_[ i ].SetActive( true );
			}else{
				level_star_list_[ i ].SetActive( false );
			}
		}
	}
}

}
