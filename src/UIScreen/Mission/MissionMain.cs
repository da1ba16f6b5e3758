/*
 * Runs the mission screen as one coroutine. It loads the background and fetches the mission list,
 * retrying after each error dialog, then fades in. It then loops: show the list, wait for a
 * receive request, send it, show the result popup, and wait for the popup to close. acceptItem and
 * closeAcceptWindow only set fields that the coroutine polls every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Mission{

public class MissionMain : MonoBehaviour{
	[SerializeField]
	private AssetBundleImage		back_ground_;

	[SerializeField]
	private MissionWindow			mission_window_;

	[SerializeField]
	private MissionAcceptWindow		accept_window_;

	/// <summary>
	/// -1 means no receive request is waiting; the coroutine resets it to -1 before each wait.
	/// </summary>
	private int						connection_receipt_type_ = -1;
	private int						connection_group_id_;

	private bool					is_accept_window_;

	public void acceptItem( int in_receipt_type,
							int in_group_id ){
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );

		connection_receipt_type_ = in_receipt_type;
		connection_group_id_ = in_group_id;
	}

	public void closeAcceptWindow(){
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );

		// Ends the wait at the bottom of the loop, after which the list is drawn again.
		is_accept_window_ = true;
	}

	public void _pushHomeButton(){
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
		
		GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
	}

	void Start(){
		StartCoroutine( _StartMain() );
	}
	
	private IEnumerator _StartMain(){
		//============================================================
		//読み込み待機待ち
		//============================================================
		back_ground_.loadTexture( "bg_trainingroom" );

		while( back_ground_.isReady == false ){
			yield return null;
		}
		GameSystem.instance.android_backkey.SetEvent( _pushHomeButton );

		mission_window_.Initialize( this );
		accept_window_.Initialize( this );

		//============================================================
		//通信待機
		//============================================================
		List< WebClient.API.missionListRespons.missionData > l_mission_list = null;
		// On failure, the error dialog's callback sets state 2 and a new request is made; only
		// success (state 1) leaves the loop.
		while( true ){
			WebClient.API.missionListAPI l_api = new WebClient.API.missionListAPI();
			int l_connect = 0;
			l_api.success_handler = ( WebClient.API.missionListRespons in_response ) => {
				l_connect = 1;
				l_mission_list = in_response.response.missions;
			};
			l_api.failure_handler = ( WebClient.API.ErrorClass in_response ) => {
				GameSystem.instance.error_window.Open( in_response, false, false, ( bool in_result ) => {
					l_connect = 2;
				});
			};
			l_api.Request();
			while( l_connect == 0 ){ yield return null; }
			if( l_connect == 1 ){ break; }
		}
		GameSystem.instance.fade_controller.FadeIn();

		List< string > l_item_list;
		int l_clear_count;

		while( true ){
			mission_window_.setData( l_mission_list );

			//ボタン選択がなされるまで待つ
			connection_receipt_type_ = -1;
			connection_group_id_ = 0;
			while( connection_receipt_type_ == -1 ){
				yield return null;
			}

			//============================================================
			//受信待機
			//============================================================
			l_item_list = null;
			l_clear_count = 0;
			while( true ){
				WebClient.API.missionAcquisitionAPI l_api = new WebClient.API.missionAcquisitionAPI();
				int l_connect = 0;
				l_api.success_handler = ( WebClient.API.missionAcquisitionRespons in_response ) => {
					l_connect = 1;

					// The response also replaces the mission list, so the next pass draws it with
					// the updated statuses.
					l_mission_list = in_response.response.missions;
					l_item_list = in_response.response.itemList;
					l_clear_count = in_response.response.clearCount;
				};
				l_api.failure_handler = ( WebClient.API.ErrorClass in_response ) => {
					GameSystem.instance.error_window.Open( in_response, false, false, ( bool in_result ) => {
						l_connect = 2;
					});
				};
				// Receipt type 0 with a groupId claims one mission; a category number with group 0
				// claims all missions of that category, as MissionWindow sends them.
				l_api.Request( connection_receipt_type_,
							   connection_group_id_ );

				while( l_connect == 0 ){ yield return null; }
				if( l_connect == 1 ){ break; }
			}

			accept_window_.setData( l_clear_count,
									l_item_list );

			//受取終了
			is_accept_window_ = false;
			while( is_accept_window_ == false ){ yield return null; }
		}
	}
}
}
