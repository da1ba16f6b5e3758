/*
 * List cell for one guild: Initialize shows the guild's name, background color and icon and stores
 * its record, and a click hands that record to the callback the owner supplied. The owner enables
 * or disables the button to mark the current selection.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

public class GuildCell : MonoBehaviour {
	[SerializeField] UIButton cell_button;
	[SerializeField] UILabel guild_name;
	[SerializeField] UISprite effect_sprite;
	[SerializeField] UISprite guild_icon;
	System.Action<GuildList> on_click;

	/// <summary>
	/// ギルドデータ
	/// </summary>
	public GuildList data { get; private set; } = default;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="guild"></param>
	/// <param name="on_click"></param>
	public void Initialize (GuildList guild, System.Action<GuildList> on_click) {
		this.data = guild;
		this.guild_name.text = guild.guildName;
		this.effect_sprite.color = GetColro(guild.background);
		
		UIAtlas guild_icon_atlas = GameSystem.instance.common_icon.quest_icon_chara[guild.sprite];
		// If no atlas is found for the sprite name, the icon keeps whatever atlas and sprite it
		// already had.
		if (guild_icon_atlas != null) {
			this.guild_icon.atlas = guild_icon_atlas;
			this.guild_icon.spriteName = guild.sprite;
		}

		this.cell_button.isEnabled = true;
		this.on_click = on_click;
	}

#region ボタン

	/// <summary>
	/// 対象のアイコンが押された時
	/// </summary>
	public void OnClick () {
		this.on_click?.Invoke(this.data);
	}

	/// <summary>
	/// ボタンの有効無効設定
	/// </summary>
	/// <param name="is_enabled"></param>
	public void StateSetButton (bool is_enabled) {
		this.cell_button.isEnabled = is_enabled;
	}

#endregion

#region 色

	/// <summary>
	/// カラーコード取得
	/// </summary>
	/// <param name="color_code">カラーコード</param>
	/// <returns>Color</returns>
	private Color GetColro(string color_code) {
		Color outColor = Color.white;

		// Codes in HTML form such as "#FF0000" parse to red; a bad code is logged, and the result
		// is whatever the parser wrote.
		if (ColorUtility.TryParseHtmlString(color_code, out outColor) == false) {
			Debug.LogError("Not Parse Color: " + color_code);
		}
		return outColor;
	}

#endregion
}
