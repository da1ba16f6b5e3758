/*
 * Builds and shows the popup for received rewards. setData builds a message from the clear count
 * and the item names, rebuilds the scroll layout, then opens the window with a scale tween.
 * _pushClose reverses the tween and tells MissionMain, which lets its loop go on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mission{
public class MissionAcceptWindow : MonoBehaviour{
	[SerializeField]
	private UIScrollView		scroll_view_;

	[SerializeField]
	private UIGrid				container_;

	[SerializeField]
	private UILabel				main_text_;

	[SerializeField]
	private LeanTweenScale		scale_animation_;

	[SerializeField]
	private GameObject			mask_;

	private MissionMain			parent_;

	public void Initialize( MissionMain in_parent ){
		parent_ = in_parent;
	}

	public void setData( int in_clear_count,
						 List< string > in_accept_item_list ){
		string work_text = string.Empty;

		// Pads the top with (15 - count) / 2 line breaks so a short list sits near the middle; for
		// example, 3 items give 6 breaks, and 14 or more items give none.
		for( int i = 0; i < ( 15 - in_accept_item_list.Count ) / 2; i++ ){
			work_text += "\n";
		}
		work_text += "ミッションを" + in_clear_count + "個クリアしました！\n";
		foreach( string each_data in in_accept_item_list ){
			work_text += each_data + "\n";
		}
		work_text += "をプレゼントボックスより入手してください。";

		main_text_.text = work_text;

		//↓レイアウトの再構築を行う。
		Transform this_transform = transform;
		Vector3 backup_scale = this_transform.localScale;
		// The layout is rebuilt at unit scale because the window may still be shrunk by its
		// closing tween; the saved scale is put back afterwards.
		this_transform.localScale = Vector3.one;
		
		container_.gameObject.SetActive( false );
		
		scroll_view_.ResetPosition();
		
		container_.gameObject.SetActive( true );

		//サイズ調整
		scroll_view_.InvalidateBounds();
		scroll_view_.ResetPosition();
		//↑レイアウトの再構築を行う。

		//再構築を行うオブジェクトを元に戻す
		this_transform.localScale = backup_scale;

		mask_.SetActive( true );
		scale_animation_.play();
	}

	public void _pushClose(){
		mask_.SetActive( false );
		scale_animation_.reversePlay();
		parent_.closeAcceptWindow();
	}

	void Awake(){
		// Puts the message label under the grid once, so the scroll view measures it as its
		// content.
		container_.AddChild( main_text_.transform );
	}
}

}
