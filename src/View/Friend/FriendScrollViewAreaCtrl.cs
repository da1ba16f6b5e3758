/*
 * Controls one scroll area of the friend screen. It hands the cell prefab and the data to an
 * AssistanceScrollView and switches the empty-list message, panel alpha and scroll bar according
 * to whether there is data. Initialize builds the view and Reflesh regenerates it with new data.
 * ShowView and MoveScreenOutside switch between areas by moving view_area rather than deactivating
 * it.
 */
using UnityEngine;
using WebClient.API;

public class FriendScrollViewAreaCtrl : MonoBehaviour {

	[SerializeField] private GameObject cell_prefab;
	[SerializeField] private GameObject view_area;
	[SerializeField] private GameObject no_item_text;
	[SerializeField] private AssistanceScrollView scroll_view;
	[SerializeField] private Vector3 init_pos = new Vector3( 30.0f, -90.0f );
	/// <summary>
	/// This offset is added to the current position, so repeated MoveScreenOutside calls stack,
	/// while ShowView snaps back to init_pos.
	/// </summary>
	private readonly Vector3 move_pos = new Vector3( 10000.0f, 0.0f, 0.0f );

	public AssistanceScrollView ScrollView { get { return scroll_view; } }

	//外部からスクロールのデータを渡し、セルへデータを渡す
	public void Initialize( FriendMainCtrl main_ctrl, object[] data_list, bool is_outside_move = false ) {
		// Null or empty data still initialises the scroll view, with the panel at alpha 0 and the
		// message shown instead.
		if( data_list == null || data_list.Length <= 0 ) {
			no_item_text.SetActive( true );
			var cell_component = cell_prefab.GetComponent<FriendCell>();
			// main_ctrl is set on the prefab's FriendCell before the scroll view receives it.
			cell_component.main_ctrl = main_ctrl;
			scroll_view.Initialize( cell_component, data_list );
			scroll_view.GetScrollView.panel.alpha = 0.0f;
			if( scroll_view.GetScrollBar != null ) {
				scroll_view.GetScrollBar.gameObject.SetActive( false );
			}
		} else {
			no_item_text.SetActive( false );
			scroll_view.GetScrollView.panel.alpha = 1.0f;
			if( scroll_view.GetScrollBar != null ) {
				scroll_view.GetScrollBar.gameObject.SetActive( true );
			}
			var cell_component = cell_prefab.GetComponent<FriendCell>();
			cell_component.main_ctrl = main_ctrl;
			scroll_view.Initialize( cell_component, data_list );
		}
		// FriendMainCtrl passes true for areas that are not on view.
		if( is_outside_move ) {
			MoveScreenOutside();
		}
	}

	public void ShowView() {
		view_area.transform.localPosition = init_pos;
	}

	public void MoveScreenOutside() {
		view_area.transform.localPosition += move_pos;
	}

	/// <summary>
	/// Uses the same visibility switch as Initialize but only regenerates data and leaves the
	/// prefab untouched.
	/// </summary>
	public void Reflesh( object[] data_list ) {
		if( data_list == null || data_list.Length <= 0 ) {
			no_item_text.SetActive( true );
			scroll_view.GetScrollView.panel.alpha = 0.0f;
			scroll_view.ReGenerationData( data_list );
			if( scroll_view.GetScrollBar != null ) {
				scroll_view.GetScrollBar.gameObject.SetActive( false );
			}
		} else {
			no_item_text.SetActive( false );
			scroll_view.GetScrollView.panel.alpha = 1.0f;
			if( scroll_view.GetScrollBar != null ) {
				scroll_view.GetScrollBar.gameObject.SetActive( true );
			}
			scroll_view.ReGenerationData( data_list );
		}
	}
}
