/*
 * Toggles a pulldown menu. Opening plays each child's move tween forward and shows the mask;
 * closing reverses the tweens and hides the mask. is_open_ decides which of the two _pushPulldown
 * calls, and child buttons call setButtonText and _pushClose when picked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mission{
public class MissionPulldownButton : MonoBehaviour{
	[SerializeField]
	private List< MissionPulldownChildButton >	child_list_;

	[SerializeField]
	private GameObject							mask_;

	[SerializeField]
	private UILabel								button_text_;
	
	private bool								is_open_;

	public void setButtonText( string in_text ){
		button_text_.text = in_text;
	}

	public void _pushPulldown(){
		if( is_open_ == true ){
			_pushClose();
		}else{
			_pushOpen();
		}
	}

	public void _pushOpen(){
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );

		foreach( MissionPulldownChildButton each in child_list_ ){
			each.move_animation.play();
		}

		mask_.SetActive( true );
		is_open_ = true;
	}

	public void _pushClose(){
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );

		foreach( MissionPulldownChildButton each in child_list_ ){
			each.move_animation.reversePlay();
		}

		mask_.SetActive( false );
		is_open_ = false;
	}
}

}
