/*
 * Fills one mission row from a server mission record: name and level, progress and time limit, the
 * first reward from master data, and a receive button. The button's look and whether it can be
 * pressed depend on the mission's status. Pressing it passes the mission's groupId to
 * MissionWindow._pushAccept.
 */
using UnityEngine;
using System.Collections.Generic;
using Master;

namespace Mission{
public class MissionItem : MonoBehaviour{
	[SerializeField]
	private MissionItemInformation		information_;

	[SerializeField]
	private MissionProgress				progress_;

	[SerializeField]
	private Common.ItemIcon				reword_icon_;

	[SerializeField]
	private UILabel						reword_count_text_;

	[SerializeField]
	private UISprite					accept_image_;

	[SerializeField]
	private BoxCollider					accept_collider_;

	[SerializeField]
	private UILabel						accept_status_text_;

	[SerializeField]
	private GameObject					Clear_frame_;

	[SerializeField]
	private GameObject					mask_; //クリアした後のマスク

	[SerializeField]
	private UIButton					accept_button_;

	private WebClient.API.missionListRespons.missionData data_;
	
	public void setItem( MissionWindow in_parent,
						 WebClient.API.missionListRespons.missionData in_data ){
		data_ = in_data;

		//ミッション名とレベル設定
		information_.setInformation( data_.name, data_.level );
		//進捗状況などの設定
		progress_.setProgress( data_.progress, data_.target, data_.endTime );

		//報酬のアイコンと個数指定
		List< MasterRewardData > reward_list = GameSystem.instance.master_data_service.masterRewards[ data_.rewardId ];
		// Only the first reward in the list is shown. When no list is found, an error is logged
		// and the icon and count keep whatever they showed before, which matters because rows are
		// reused from a pool.
		if( reward_list == null ){
			Debug.LogError( "リワードが見つからない : id=" + data_.rewardId );
		}else{
			reword_icon_.chanageIcon( (Common.ItemIcon.ItemCategory)reward_list[ 0 ].type,
										 reward_list[ 0 ].itemId );
			reword_count_text_.text = "×" + reward_list[ 0 ].cnt;
		}

		// Status 1 means cleared but not claimed and enables the button. Status 2 means claimed
		// and shows the mask. Any other value is shown as not achieved with the button disabled.
		if( data_.status == 1 ){
			//クリアしていて未受け取りのときは受け取れるように
			accept_image_.spriteName = "common_button_hexagon_00";
			accept_button_.normalSprite = accept_image_.spriteName;
			accept_collider_.enabled = true;
			Clear_frame_.SetActive( true );
			accept_status_text_.color = Color.white;
			accept_status_text_.effectColor = Color.black;
			mask_.SetActive( false );
			accept_status_text_.text = "受け取る";
		}else{
			//それ以外のときは受け取り不可能
			accept_image_.spriteName = "button_off";
			accept_button_.normalSprite = accept_image_.spriteName;
			accept_collider_.enabled = false;
			Clear_frame_.SetActive( false );
			accept_status_text_.color = Color.black;
			accept_status_text_.effectColor = Color.white;
			if( data_.status == 2 ){
				//受け取り済みのとき
				mask_.SetActive( true );
				accept_status_text_.text = "受け取り済";
			}else{
				mask_.SetActive( false );
				accept_status_text_.text = "未達成";
			}
		}

		// Set replaces any earlier click handler, so a pooled row reused for another mission sends
		// only the groupId of the mission it holds now.
		EventDelegate.Set( accept_button_.onClick, ()=>{
			in_parent._pushAccept( data_.groupId );
		});
	}
}

}
