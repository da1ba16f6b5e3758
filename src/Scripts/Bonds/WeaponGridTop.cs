/*
 * Builds and manages a scrollable grid of weapon icons. CreatePoolData must run first, because
 * DataCreate spawns icons from the pool it creates. Sort filters and orders a weapon list, and
 * ItemDataCreate turns a list into icons or shows the empty-state label. A tap stores the chosen
 * weapon, which GetDropState and GetDropWeaponData let another component poll and take. A long
 * press opens a description window.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using WebClient.Struct;

public class WeaponGridTop : MonoBehaviour {

	[SerializeField]
	private GameObject _IconData;

	[SerializeField]
	private GameObject _Grid;

	[SerializeField]
	private GameObject _ScrollBar;

	[SerializeField]
	private GameObject _NoItem;

	[SerializeField]
	private GameObject _ScrollView;

	[SerializeField]
	private GameObject _DiscriptionWindow;

	[SerializeField]
	private Transform _Root;

	/// <summary>
	/// This value chooses the filter in Sort. Level and SkillLevel go through WeaponLevelSort and
	/// Awake goes through AwakingLevelSort. Any other value, such as Max, is returned with only the
	/// weapon-type filter applied.
	/// </summary>
	public enum PowerupData : int
	{
		Level,	//レベル強化に使用する
		SkillLevel, //スキルレベル強化に使用する
		Awake,  //限界突破に使用する
		Max
	}

	private PathologicalGames.SpawnPool spawn_pool_;
	private GameObject _Window;
	/// <summary>
	/// An icon click sets this flag, and Reset or GetDropWeaponData clears it. Together with
	/// _WeaponData it hands over the last tapped weapon one time.
	/// </summary>
	private bool _DropState = false;
	private WeaponListData _WeaponData;

	public void CreatePoolData()
	{
		// Reset empties the grid before the pool is made. The pool is named after the icon prefab,
		// and DestoryPoolData removes it by that same name.
		if(_IconData != null)
		{
			Reset();
			spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(_IconData.name);
			spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(_IconData.transform));
		}
	}

	public void ItemDataCreate(List<WeaponListData> _data)
	{
		// A null list and an empty list both clear the grid, hide the scroll bar and show a
		// message that no weapon can be selected.
		if(_data == null || _data.Count() <= 0)
		{
			Reset();
			_NoItem.SetActive(true);
			_NoItem.GetComponent<UILabel>().text = "選択できる武器がありません";
			_ScrollBar.SetActive(false);
		}
		else
		{
			DataCreate(_data);
		}
	}

	//! スロットの総数を取得
	public int GetChildNum()
	{
		return _Grid.GetComponent<UIGrid>().GetChildList().Count;
	}

	//! ドロップ判定状態取得
	public bool GetDropState()
	{
		return _DropState;
	}

	//! ドロップ判定を取得する
	public WeaponListData GetDropWeaponData()
	{
		// Reading the weapon clears the flag, so each tap is handed over once. The weapon stays
		// stored until the next tap.
		_DropState = false;
		return _WeaponData;
	}

	public void DestoryPoolData()
	{
		Reset();
		PathologicalGames.PoolManager.Pools.Destroy(_IconData.name);
	}

	//! 表示する武器一覧の制御
	public List<WeaponListData> Sort(List<WeaponListData> _data,int charaId ,PowerupData _type, PowerUp.WeaponPowerUpState.SortDisp1 sort1, PowerUp.WeaponPowerUpState.SortDisp2 sort2)
	{
		//データがない場合
		if(_data == null || _data.Count() <= 0)
		{
			// Unlike ItemDataCreate, this path leaves the label text unchanged and returns null,
			// not an empty list.
			Reset();
			_NoItem.SetActive(true);
			_ScrollBar.SetActive(false);
			return null;
		}
		_NoItem.SetActive(false);
		List<WeaponListData> Data = new List<WeaponListData>();
		Data = _data;

		//武器種での並び替え
		if( sort2 != PowerUp.WeaponPowerUpState.SortDisp2.ALL)
		{
			// This keeps weapons whose master weaponType equals the enum value minus one, so a
			// sort2 of 3 keeps type 2. ALL skips this filter.
			if( Data != null && Data.Count > 0)
			{
				MasterCharacterWeapons Master = GameSystem.instance.master_data_service.masterCharacterWeapons;
			Data = Data.Where( p => Master[p.weaponData.weaponId].weaponType == (int)sort2 -1).ToList();
			}
		}
		//並べ替え
		switch(_type){
		case PowerupData.Level:
		case PowerupData.SkillLevel:
			Data = WeaponLevelSort(Data,_type ,sort1).ToList();
			break;
		case PowerupData.Awake:
			Data = AwakingLevelSort(Data, sort1).ToList();
			break;
		default:
			break;
		}


		if(Data.Count() > 6){
			_ScrollBar.SetActive(true);
		}else{
			_ScrollBar.SetActive(false);
		}
		return Data.ToList();
	}

	//並び替え処理
	/// <param name="_data">ソートされる前の武器データ</param>
	/// <param name="_type">レベル強化かスキルレベル強化</param>
	/// <param name="sort1">ソート種別</param>
	private List<WeaponListData> WeaponLevelSort(List<WeaponListData> _data,PowerupData _type ,PowerUp.WeaponPowerUpState.SortDisp1 sort1)
	{
		MasterSkillLevelUps Master = GameSystem.instance.master_data_service.masterSkillLevelUps;
		MasterCharacterWeapons MasterWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons;

		IEnumerable<WeaponListData> _list;

		_list = _data.Where(p => p.weaponData.weaponLevel < p.weaponData.weaponMaxLv);

		// SkillLevel keeps weapons whose first skill-up id is above zero and whose master skill
		// level is below 10. Level keeps weapons below their maximum level.
		if(_type == PowerupData.SkillLevel)
		{
			_list = _data.Where(p => p.weaponData.skillLvUpId1 > 0 && Master[p.weaponData.skillLvUpId1].level < 10);

		}
		else
		{
			_list = _data.Where(p => p.weaponData.weaponLevel < p.weaponData.weaponMaxLv); //レベルアップ可能なものだけ表示
		}

		// Every key breaks ties by ascending weaponId, so equal levels, rarities or attack values
		// come out in id order. A sort1 value with no case keeps the filtered order.
		switch(sort1)
		{
			case PowerUp.WeaponPowerUpState.SortDisp1.LevelUpper:
				_list = _list.OrderByDescending(p => p.weaponData.weaponLevel).ThenBy(p => p.weaponData.weaponId)
					;
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.LevelDowner:
				_list = _list.OrderBy(p => p.weaponData.weaponLevel).ThenBy(p => p.weaponData.weaponId)
					;
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.RareUpper:
				_list = _list.OrderByDescending(p => MasterWeapon[p.weaponData.weaponId].rarity).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.RareDowner:
				_list = _list.OrderBy(p => MasterWeapon[p.weaponData.weaponId].rarity).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.StrUpper:
				_list = _list.OrderByDescending(p => CharaParamUtility.AttackParam(p.weaponData.weaponId,p.weaponData.weaponLevel)).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.StrDowner:
				_list = _list.OrderBy(p => CharaParamUtility.AttackParam(p.weaponData.weaponId,p.weaponData.weaponLevel)).ThenBy(p => p.weaponData.weaponId);
				break;
		}
		return _list.ToList();
	}

	//限界突破アイコン一覧を並び替える処理
	private List<WeaponListData> AwakingLevelSort(List<WeaponListData> _data, PowerUp.WeaponPowerUpState.SortDisp1 sort1)
	{
		//最大レベルかつ、退化余地がある武器のみ取得
		IEnumerable<WeaponListData> _list = _data.Where(p => p.weaponData.weaponLevel == p.weaponData.weaponMaxLv && p.weaponData.evolution < p.weaponData.evolutionMax);

		MasterCharacterWeapons MasterWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons;

		// Only weapons at their maximum level with evolution still below evolutionMax reach this
		// switch. For example, level 50 of 50 at evolution 2 of 4 stays, while level 49 of 50 or
		// evolution 4 of 4 is dropped.
		switch(sort1)
		{
			case PowerUp.WeaponPowerUpState.SortDisp1.LevelUpper:
				_list = _list.OrderByDescending(p => p.weaponData.weaponLevel).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.LevelDowner:
				_list = _list.OrderBy(p => p.weaponData.weaponLevel).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.RareUpper:
				_list = _list.OrderByDescending(p => MasterWeapon[p.weaponData.weaponId].rarity).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.RareDowner:
				_list = _list.OrderBy(p => MasterWeapon[p.weaponData.weaponId].rarity).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.StrUpper:
				_list = _list.OrderByDescending(p => CharaParamUtility.AttackParam(p.weaponData.weaponId,p.weaponData.weaponLevel)).ThenBy(p => p.weaponData.weaponId);
				break;
			case PowerUp.WeaponPowerUpState.SortDisp1.StrDowner:
				_list = _list.OrderBy(p => CharaParamUtility.AttackParam(p.weaponData.weaponId,p.weaponData.weaponLevel)).ThenBy(p => p.weaponData.weaponId);
				break;
		}
		return _list.ToList();
	}

	//! アイコンデータ生成
	private void DataCreate(List<WeaponListData> _data)
	{
		Reset();
		_NoItem.SetActive(false);
		// Icons pass drags to the scroll view only when there are more than six, which matches the
		// scroll bar rule in Sort.
		bool scroll_drag = false;
		if(_data.Count > 6)
		scroll_drag = true;
		foreach (var weapon in _data)
		{
			// Each icon comes from the pool made in CreatePoolData. It is parented to the grid,
			// given the weapon's id, level and evolution, and placed at the local origin with unit
			// scale.
			var icon_clone = spawn_pool_.Spawn(_IconData.transform);
			icon_clone.transform.SetParent(_Grid.transform);
			icon_clone.GetComponent<UIDragScrollView>().scrollView = _ScrollView.GetComponent<UIScrollView>();
			icon_clone.GetComponent<UIDragScrollView>().enabled = scroll_drag;
			icon_clone.FindChild("BondsBase").gameObject.SetActive(false);
			icon_clone.GetComponent<PresentItem>().enabled = false;
			icon_clone.GetComponent<PresentItem>().SetData(ItemIcon.ItemCategory.Weapon,weapon.weaponData.weaponId,weapon.weaponData.weaponLevel,weapon.weaponData.evolution);
			icon_clone.transform.localScale = Vector3.one;
			icon_clone.transform.localPosition = Vector3.zero;
			// Only icons that carry a LongTap component get the long-press and click handlers.
			if(icon_clone.GetComponent<LongTap>())
			{
				WeaponData data = new WeaponData();
				data = weapon.weaponData;
				WeaponData parem = data;

				icon_clone.GetComponent<LongTap>().SetActionHoldPress(() =>
			    {
					OnHoldPress();
					_Window.GetComponent<DiscriptionWindow>().WeaponData = parem;
					_Window.GetComponent<DiscriptionWindow>().Show(ItemIcon.ItemCategory.Weapon,()=>{Destroy(_Window);});
			    });

				var action_data = weapon;
				EventDelegate.Set(icon_clone.GetComponent<UIButton>().onClick, delegate()
				{
					GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
					//ドロップ判定状態の保存
					_DropState = true;
					//触れたアイコンのデータを保存
					_WeaponData = action_data;
				});
			}
		}
		//スクロールに関する初期化
		InitializeScroll();
		_Grid.GetComponent<UIGrid>().enabled = true;
		_NoItem.SetActive(false);
	}

	//! 長押し操作
	private void OnHoldPress()
	{
		// The scroll panel depth is set to 2, and then the window is created under _Root. The
		// caller fills the window and shows it.
		_ScrollView.GetComponent<UIPanel>().depth = 2;
		_Window = (GameObject)Instantiate(_DiscriptionWindow);
		_Window.transform.SetParent(_Root);
		_Window.transform.localPosition = Vector3.zero;
		_Window.transform.localScale = Vector3.one;
	}

	//スクロールに関する初期化
	private void InitializeScroll()
	{
		List<Transform> _TestLIst = _Grid.GetComponent<UIGrid>().GetChildList();
		// With fewer than six icons the scroll bar is hidden. With exactly six, it keeps the state
		// that Sort set.
		if(_TestLIst.Count < 6)
		{
			_ScrollBar.SetActive(false);
		}
	}

	//初期化
	private void Reset()
	{
		_DropState = false;
		_ScrollView.GetComponent<UIScrollView>().ResetPosition();
		var grid = _Grid.GetComponent<UIGrid>();
		var _List = grid.GetChildList();
		// Children are first removed from the grid's list and then destroyed. The scroll position
		// is reset both before and after the grid is emptied.
		if(_List.Count > 0)
		{
			_List.ForEach(p => {
				grid.RemoveChild(p);
			});
			NGUITools.DestroyChildren(_Grid.transform);
		}
		_ScrollView.GetComponent<UIScrollView>().ResetPosition();
	}
}
