/*
 * Shows an icon per non-zero weapon ID and lays the shown icons out on an NGUI grid whose cell
 * width depends on how many are shown.
 */
using UnityEngine;

public class DuelCharaIconAreaCtrl : MonoBehaviour 
{
	[SerializeField] UIGrid grid;								//アイコンの場所管理
	[SerializeField] DuelCharaIcon[] chara_icons;
	[SerializeField] int quintette_grid_widht = 60;
	[SerializeField] int double_grid_widht = 120;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="weapon_id_list"></param>
	/// <param name="is_deck_flg"></param>
	public void ViewSetting(int[] weapon_id_list,int is_deck_flg = 1)
	{
		//非表示
		for (int i = 0; i < this.chara_icons.Length; i++ )
		{
			chara_icons[i].gameObject.SetActive(false);
		}

		// A flag of 0 leaves every icon hidden and skips the grid layout.
		if (is_deck_flg == 0) return;

		var count = 0;
		for ( int i = 0; i < weapon_id_list.Length; i++)
		{
			if ( weapon_id_list[ i ] == 0 ) continue;
			//アイコンを表示する
			this.chara_icons[ i  ].gameObject.SetActive( true );
			this.chara_icons[ i ].SettingIcon(weapon_id_list[i]);
			count++;
		}

		//正常な表示のための処理
		grid.enabled = true;
		// Five visible icons get the narrow width; [3,0,7,0,0] gives a count of 2, so the wide
		// width is used.
		grid.cellWidth = count==5 ? this.quintette_grid_widht : this.double_grid_widht;
		grid.repositionNow = true;
		grid.Reposition();
	}
}
