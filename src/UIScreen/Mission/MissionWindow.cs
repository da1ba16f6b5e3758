/*
 * Keeps the last mission list from MissionMain and shows one category at a time, narrowed by a
 * pulldown filter, in a pooled scroll grid. setData updates each tab's badge with the count of
 * claimable missions, then calls setCategory. setCategory marks the active tab, enables the
 * claim-all button only when that tab has a badge above zero, and applies the stored filter again.
 * Each filter handler stores its type and rebuilds the rows through _setList. Initialize and
 * setData must run before any tab or filter is used, because parent_ and all_list_ start unset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mission{
public class MissionWindow : MonoBehaviour{
	/// <summary>
	/// The values match the numeric category of the mission records compared in _getMissionList,
	/// and are also sent as the receipt type for claim-all: Daily 1, Special 2, Episode 3.
	/// </summary>
	public enum Category{
		None,
		Daily,
		Special,
		Episode
	}

	public enum PulldownType{
		All,
		NotProgressing,
		Progressing,
		Achieved,
		Receipt
	}

	[SerializeField]
	private Transform							item_prefab_;

	[SerializeField]
	private UIScrollView						scroll_view_;

	[SerializeField]
	private UIGrid								container_;

	[SerializeField]
	private UISprite							allAccept_image_;

	[SerializeField]
	private BoxCollider							allAccept_collider_;

	[SerializeField]
	private List< MissionWindowTab >			window_tab_ = new List< MissionWindowTab >();

	private Category							current_category_ = Category.Daily;
	private List< WebClient.API.missionListRespons.missionData >	all_list_;

	private MissionMain							parent_;

	private PathologicalGames.SpawnPool			spawn_pool_;
	/// <summary>
	/// Starts as All, the enum's default, so the first setCategory shows every mission of the
	/// category.
	/// </summary>
	private PulldownType						pulldown_type_;

	public void Initialize( MissionMain in_parent ){
		parent_ = in_parent;
	}

	public void setData( List< WebClient.API.missionListRespons.missionData > in_data ){
		all_list_ = in_data;

		//クリアしていて受け取っていない個数をカウントしてバッチを設定
		{
			foreach( MissionWindowTab each in window_tab_ ){
				List< WebClient.API.missionListRespons.missionData > work_data = _getMissionList( each.category );
				int work_count = work_data.FindAll( ( WebClient.API.missionListRespons.missionData l_data ) => {
					return( l_data.status == 1 );
				}).Count;
				each.setTab( this, work_count );
			}
		}

		setCategory( current_category_ );
	}

	public void setCategory( Category in_category ){
		current_category_ = in_category;

		//アクティブになっているタブを変更
		foreach( MissionWindowTab each in window_tab_ ){
			if( each.category == current_category_ ){
				each.setTabActive( true );
				// Only the active tab's badge controls the claim-all button; a count of 0 greys it
				// out and turns off its collider.
				if( each.badge_count <= 0 ){
					allAccept_image_.color = Color.grey;
					allAccept_collider_.enabled = false;
				}else{
					allAccept_image_.color = Color.white;
					allAccept_collider_.enabled = true;
				}
			}else{
				each.setTabActive( false );
			}
		}

		//プルダウンメニューで選択されていたタブの更新
		switch( pulldown_type_ ){
		case PulldownType.All: _pushPulldownAll(); break;
		case PulldownType.NotProgressing: _pushPulldownNotProgressing(); break;
		case PulldownType.Progressing: _pushPulldownProgressing(); break;
		case PulldownType.Achieved: _pushPulldownAchieved(); break;
		case PulldownType.Receipt: _pushPulldownReceipt(); break;
		}
	}

	public void _pushAccept( int in_mission_id ){
		// The argument is the groupId sent by MissionItem; receipt type 0 marks a single claim.
		parent_.acceptItem( 0, in_mission_id );
	}

	public void _pushAllAccept(){
		// The category number with group 0 marks a claim of everything in the current category.
		parent_.acceptItem( (int)current_category_, 0 );
	}

	public void _pushPulldownAll(){
		pulldown_type_ = PulldownType.All;
		List< WebClient.API.missionListRespons.missionData > work_data = _getMissionList( current_category_ );

		_setList( work_data );
	}

	public void _pushPulldownNotProgressing(){
		pulldown_type_ = PulldownType.NotProgressing;
		List< WebClient.API.missionListRespons.missionData > work_data = _getMissionList( current_category_ );

		List< WebClient.API.missionListRespons.missionData > work_sort_data = 
			work_data.FindAll( ( WebClient.API.missionListRespons.missionData data )=>{ return ( data.progress == 0 ); } );

		_setList( work_sort_data );
	}

	public void _pushPulldownProgressing(){
		pulldown_type_ = PulldownType.Progressing;
		List< WebClient.API.missionListRespons.missionData > work_data = _getMissionList( current_category_ );

		List< WebClient.API.missionListRespons.missionData > work_sort_data = 
			work_data.FindAll( ( WebClient.API.missionListRespons.missionData data )=>{ return ( 0 < data.progress && data.status != 2 ); } );

		_setList( work_sort_data );
	}

	public void _pushPulldownAchieved(){
		pulldown_type_ = PulldownType.Achieved;
		List< WebClient.API.missionListRespons.missionData > work_data = _getMissionList( current_category_ );

		//クリアしているが受け取っていないもののみ
		List< WebClient.API.missionListRespons.missionData > work_sort_data = 
			work_data.FindAll( ( WebClient.API.missionListRespons.missionData data )=>{ return ( data.progress == data.target && data.status != 2 ); } );

		_setList( work_sort_data );
	}

	public void _pushPulldownReceipt(){
		pulldown_type_ = PulldownType.Receipt;
		List< WebClient.API.missionListRespons.missionData > work_data = _getMissionList( current_category_ );

		//クリアしていて受け取っているもののみ
		List< WebClient.API.missionListRespons.missionData > work_sort_data = 
			work_data.FindAll( ( WebClient.API.missionListRespons.missionData data )=>{ return ( data.status == 2 ); } );

		_setList( work_sort_data );
	}

	void Awake(){
		//プール作成
		spawn_pool_ = PathologicalGames.PoolManager.Pools.Create( item_prefab_.GetType().Name );
		spawn_pool_.CreatePrefabPool( new PathologicalGames.PrefabPool( item_prefab_.transform ) );
	}

	private List< WebClient.API.missionListRespons.missionData > _getMissionList( Category in_category ){
		List< WebClient.API.missionListRespons.missionData > return_list = new List<WebClient.API.missionListRespons.missionData>();
		foreach( WebClient.API.missionListRespons.missionData each in all_list_ ){ 
			if( each.category == (int)in_category ){
				return_list.Add( each );
			}
		}
		return return_list;
	}

	private void _setList( List< WebClient.API.missionListRespons.missionData > in_mission_list ){
		//ミッションの箇所を消す
		spawn_pool_.DespawnAll();

		//新しく作る
		foreach( WebClient.API.missionListRespons.missionData each in in_mission_list ){
			Transform spawn_obj = spawn_pool_.Spawn( item_prefab_.name );
			container_.AddChild( spawn_obj );
			spawn_obj.localScale = Vector3.one;//再生成しないと大きさがおかしくなるので、補正入れとく
			MissionItem mission_item = spawn_obj.GetComponent<MissionItem>();
			mission_item.setItem( this, each );
		}

		// The grid is laid out once after all rows are added, and the scroll reset then uses the
		// new bounds.
		container_.Reposition();

		//スクロール位置をリセット
		scroll_view_.ResetPosition();
	}
}

}
