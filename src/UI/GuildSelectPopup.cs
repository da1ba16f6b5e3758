/*
 * Guild choice popup: OnOpen stores the guilds, preselects the first, builds one cell for each and
 * slides the window in. Clicking a cell makes it the selection and disables only its button. OK
 * sends the choice to the server, and after a success or a declined retry CloseComplete passes the
 * selected guild to the callback and destroys the popup, so each instance serves one choice.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

public class GuildSelectPopup : ConfirmationPopup {
	[SerializeField] UIButton close_button;
	[SerializeField] UIScrollView scroll;
	[SerializeField] UIGrid grid;
	[SerializeField] GuildCell cell_item_prefab;
	System.Action<GuildList> close_callback;
	// 選択したギルド情報
	GuildList select_data;
	int event_id;
	bool is_close;
	List<GuildList> data;
	List<GuildCell> cell_item = new List<GuildCell>();

	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="event_id"></param>
	/// <param name="gvg_data"></param>
	/// <param name="callback"></param>
	public void OnOpen (int event_id, List<GuildList> gvg_data, System.Action<GuildList> callback) {
		GameSystem.instance.android_backkey.Reset();
		this.is_close = false;
		this.close_button.isEnabled = true;
		this.close_callback = callback;
        this.event_id = event_id;
		this.data = gvg_data;
		// The list must hold at least one guild, since the first entry becomes the default
		// selection.
		this.select_data = data[0];
		this.CreateItems();

		Open();
	}

	/// <summary>
	/// 開く
	/// </summary>
	public override void Open() {
		if(IsOpen == true)
			return;

		// The window starts half a unit up with zero alpha, fades in after delay_time and moves to
		// the origin; OpenComplete runs when the move ends.
		init_position = new Vector3(0.0f, 0.5f, 0.0f);
		root.position = init_position;
		root.localScale = Vector3.one;
		window_sprite.alpha = 0.0f;

		is_open = true;
		LeanTween.value(root.gameObject, AlphaUpdate, 0.0f, 1.0f, alpha_time).setDelay(delay_time);
		LeanTween.move(root.gameObject, Vector3.zero, move_time).setOnComplete(OpenComplete);
	}

#region ボタン

	/// <summary>
	/// Okボタンを押した際のイベント
	/// </summary>
	public void OnOKClick() {
		// is_close blocks repeated OK presses while the request is pending or the popup is
		// closing.
		if(is_close == true)
			return;
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.cri_manager.PlaySE("common_se","select");
		close_button.isEnabled = false;
		this.is_close = true;
		
		CloseResponse();
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void CloseComplete() {
		base.CloseComplete();
		// The lists are emptied and released before the callback runs, and the object is destroyed
		// after it.
		cell_item.Clear();
		cell_item = null;
		data.Clear();
		data = null;
		close_callback?.Invoke(this.select_data);
		Destroy(gameObject);
	}

#endregion

#region 一覧生成

	/// <summary>
	/// 一覧生成
	/// </summary>
	private void CreateItems () {
		cell_item.Clear();
		foreach (var item in data) {
			GuildCell guild_cell = Instantiate(cell_item_prefab);
			// The scale is reset because parenting under the grid keeps the world transform.
			guild_cell.transform.SetParent(grid.transform);
			guild_cell.transform.localScale = Vector3.one;
			guild_cell.Initialize(item, this.OnCellClick);
			cell_item.Add(guild_cell);
		}
		foreach (GuildCell cell in cell_item) {
			cell.StateSetButton(!(cell.data.guildId == this.select_data.guildId));
		}
	}

#endregion

#region セル

	/// <summary>
	/// セルが押された時の処理
	/// </summary>
	/// <param name="target"></param>
	private void OnCellClick (GuildList target) {
		this.select_data = target;
		foreach (GuildCell cell in cell_item) {
			cell.StateSetButton(!(cell.data.guildId == target.guildId));
		}
	}

#endregion

#region 通信 (選択終了)

	/// <summary>
	///　選択終了通信
	/// </summary>
	private void CloseResponse () {
		GameSystem.instance.loading_indicator.SetActive(true);
		WebClient.API.guildSelectAPI api = new guildSelectAPI();
		api.failure_handler = new APIRequest<guildSelectRespons>.FailureHandle(ErrorResponse);
        api.success_handler = success => {
			GameSystem.instance.loading_indicator.SetActive(false);
        	Close();
		};
		api.Request(event_id.ToString(), select_data.guildId.ToString());
	}

	/// <summary>
	/// エラー通信
	/// </summary>
	/// <param name="error"></param>
	private void ErrorResponse (ErrorClass error) {
		GameSystem.instance.loading_indicator.SetActive(false);
		GameSystem.instance.error_window.Open(error, true, true, (bool flg) => {
			if(flg == false) {
				// Declining the retry skips the close animation but still hands the current
				// selection to the callback and destroys the popup; accepting repeats the request.
				this.CloseComplete();
			}
			else {
				CloseResponse();
			}
		});
	}

#endregion
}
