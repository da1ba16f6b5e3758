/*
 * Shows the cheer summary with the icon group that matches the team size. setCheerInfo counts the
 * non-zero character ids in the main team. Exactly two uses the duo group, and any other count
 * uses the quintet group. The group that is not picked is left as it is.
 */
using UnityEngine;

namespace TeamEdit
{
	//	応援用キャラクター情報表示コントローラー
	public class CheerCharacterInformationControl : MonoBehaviour
	{
		//	----------------------------------------------
		//	public

		//	アイコンのセット
		public void setCheerInfo( PartyData in_data, int[] in_cheer_chara_id_list )
		{
			//	通常パーティが2人の場合はデュオ用のパーティ
			var chara_num = 0;
			foreach(var team in in_data.main_team_ )
			{
				if( 0 != team.character_id_)
				{
					chara_num++;
				}
			}

			// For example, two filled slots activate duo_group_, while three or five activate
			// quintet_group_.
			if( chara_num == 2 )
			{
				duo_group_.setIcon(in_data, in_cheer_chara_id_list);
				duo_group_.gameObject.SetActive(true);
			}
			else
			{
				quintet_group_.setIcon(in_data, in_cheer_chara_id_list);
				quintet_group_.gameObject.SetActive(true);
			}
		}

		//	----------------------------------------------
		//	private 変数
		//	duo編成用アイコン
		[SerializeField]
		private CheerCharacterInformationItem duo_group_ = null;

		//	quintet編成用アイコン
		[SerializeField]
		private CheerCharacterInformationItem quintet_group_ = null;

	}
}
