/*
 * Ranking row for one guild: shows its color, its icon, its rank, its score and a marker for the
 * player's own guild. It fills two sliders with the guild's score as a share of the top guild's
 * score.
 */
using UnityEngine;

public class GuildRankingCell : MonoBehaviour {
	[SerializeField] UISprite effect_sprite;
	[SerializeField] UISprite guild_icon;
	[SerializeField] UISprite my_guild_icon;
	[SerializeField] UILabel rank_label;
	[SerializeField] UILabel point_label;
	[SerializeField] UISlider slider;
	[SerializeField] UISlider back_slider;


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="guild"></param>
	/// <param name="top_point"></param>
	/// <param name="my_guild_flg"></param>
	public void Initialize(WebClient.Struct.GuildList guild, string top_point, bool my_guild_flg) {
		effect_sprite.color = GetColro(guild.background);

		UIAtlas guild_icon_atlas = GameSystem.instance.common_icon.quest_icon_chara[guild.sprite];
		if(guild_icon_atlas != null) {
			this.guild_icon.atlas = guild_icon_atlas;
			this.guild_icon.spriteName = guild.sprite;
		}
		
		my_guild_icon.gameObject.SetActive(my_guild_flg);

		// A ranking of 0 shows a dash; a ranking of 3 gives "3位".
		rank_label.text = guild.ranking != 0 ? guild.ranking + "位" : "-位";
		point_label.text = $"{guild.score}P";
		long topp = 0;
		long currentp = 0;
		// Both strings must parse as long; if either fails, an error is logged and the sliders
		// keep their previous values.
		if (long.TryParse(top_point, out topp)) {
			if (long.TryParse(guild.score, out currentp)) {
				float setteing_value = 0f;
				if (topp <= 0) {
					setteing_value = 0f;
				}
				else {
					// Dividing as double avoids integer division: a top of "2000" and a score of
					// "500" give 0.25, and a top of zero or less gives 0.
					setteing_value = (float)((double)currentp / (double)topp);
				}
				slider.value = setteing_value;
				back_slider.value = setteing_value;
			}
			else {
				Debug.LogError("not parase current point: " + guild.score);
			}
		}
		else {
			Debug.LogError("not parase top point: " + top_point);
		}
	}

#region 色
	/// <summary>
	/// カラーコード取得
	/// </summary>
	/// <param name="color_code">カラーコード</param>
	/// <returns>Color</returns>
	private Color GetColro(string color_code) {
		Color outColor = Color.white;

		if (ColorUtility.TryParseHtmlString(color_code, out outColor) == false) {
			Debug.LogError("Not Parse Color: " + color_code);
		}
		return outColor;
	}

#endregion
}
