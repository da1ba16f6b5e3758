/*
 * One entry of the pulldown. On click it first copies its label onto the parent button and then
 * closes the menu, in the order the handlers are added in Start; the parent drives its move tween.
 */
using UnityEngine;

namespace Mission{
public class MissionPulldownChildButton : MonoBehaviour{
	[SerializeField]
	private MissionPulldownButton	parent_;

	[SerializeField]
	private UIButton				this_button_;

	[SerializeField]
	private UILabel					button_text_;

	[SerializeField]
	private LeanTweenMoveLocal		move_animation_;
	public LeanTweenMoveLocal move_animation{ get{ return move_animation_; } }

	void Start(){
		EventDelegate.Add( this_button_.onClick, ()=>{ parent_.setButtonText( button_text_.text ); } );
		EventDelegate.Add( this_button_.onClick, ()=>{ parent_._pushClose(); } );
	}
}

}
