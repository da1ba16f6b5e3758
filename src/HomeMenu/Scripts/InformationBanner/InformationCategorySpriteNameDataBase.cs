/*
 * Maps an information type to its category sprite name for types 1 through 5. Any other value
 * returns an empty string, and InformationBannerItem hides the category icon in that case.
 */
using UnityEngine;

namespace Information
{
	public static class InformationCategorySpriteNameDataBase
	{
		public static string getSpriteName(int in_info_type)
		{
			string sprite_name = string.Empty;
			switch(in_info_type)
			{
			case 1:/* お知らせ */ 
				sprite_name = "information_info"; break;
			case 2:/* キャンペーン */ 
				sprite_name = "information_campaign"; break;
			case 3:/* 重要 */ 
				sprite_name = "information_important"; break;
			case 4:/* イベント告知 */ 
				sprite_name = "information_event"; break;
			case 5:/* メンテナンス */
				sprite_name = "information_maintenance"; break;
			default:
				// Every unlisted type, including 0 and negatives, falls back to an empty string.
				sprite_name = string.Empty; break;
			}
			return sprite_name;
		}
	}
}
