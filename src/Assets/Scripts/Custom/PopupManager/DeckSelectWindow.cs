/*
 * Pop-up for picking a deck. Open fills one DeckClass row per deck with weapon icons, attack and
 * defence, names the first three rows after each party's teamName, highlights the current deck and
 * plays a slide-in animation. The buttons are enabled only when the open animation finishes, which
 * is also when the back key is bound to cancel. Choosing a deck or cancelling reports the number
 * and row name through select_event, then closes the window; closing disables the buttons and
 * deactivates the object once the hide animation ends.
 */
using UnityEngine;

/// <summary>
/// デッキ選択UI.
/// </summary>
//摸擬戦_更新処理追加
public class DeckSelectWindow : ConfirmationPopup
{
    // デッキ情報.
    [System.Serializable]
    class DeckClass
    {
        public UILabel deck_name = null;
        public DuelCharaIconAreaCtrl icon_area;
        public UILabel attack_label = null;
        public UILabel defence_label = null;
        public UISprite select_fream = null;
    }

    [SerializeField]
    private GameObject alpha = null;

    [SerializeField]
    private UIButton[] buttons;

    [SerializeField]
    private DeckClass[] deck;

    // 選択された番号.
    private int deck_select_number;

    private System.Action<int, string> select_event;

    public void Open(DeckInformation[] in_party_data, int deck_number, System.Action<int, string> select_event)
    {
        // 選択された番号.
        deck_select_number = deck_number;

        // デッキを設定.
        DeckSetting(in_party_data);

        // Reads entries 0 to 2 directly, so in_party_data must hold at least three entries.
        // DeckSetting also reads one entry per configured row.
        Open(select_event, in_party_data[0].party.teamName, in_party_data[1].party.teamName, in_party_data[2].party.teamName);
    }

    public void OnCancellClick()
    {
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
        // Cancel reports the number that was selected when the window opened, so the caller keeps
        // the same deck.
        select_event(deck_select_number, deck[deck_select_number].deck_name.text);
        Close();
    }

    public override void Close()
    {
        // Buttons are disabled before the hide animation, so no second choice can arrive while the
        // window closes.
        AllButtonIsEnabled(false);
        base.Close();
    }

    public void OnMainDeckClick()
    {
        deck_select_number = 0;
        SelectEvent();
    }
    public void OnFirstSubDeckClick()
    {
        deck_select_number = 1;
        SelectEvent();
    }
    public void OnSecondSubDeckClick()
    {
        deck_select_number = 2;
        SelectEvent();
    }

    // 選択処理.
    private void SelectEvent()
    {
        GameSystem.instance.android_backkey.Reset();

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        SelectFreamSetting();

        // The caller's handler runs before the close animation starts.
        select_event(deck_select_number, deck[deck_select_number].deck_name.text);
        Close();
    }

    // 枠の表示設定.
    private void SelectFreamSetting()
    {
        for(int i = 0; i < deck.Length; ++i)
        {
            // Shows only the frame whose index equals deck_select_number.
            deck[i].select_fream.gameObject.SetActive(i == deck_select_number);
        }
    }

    // ボタン全OFF.
    private void AllButtonIsEnabled(bool isEnabled)
    {
        foreach(UIButton button in buttons)
        {
            button.isEnabled = isEnabled;
        }
    }

    /// <summary>
    /// デッキ情報設定.
    /// </summary>
    private void DeckSetting(DeckInformation[] data)
    {
        for(int i = 0; i < deck.Length; ++i)
        {
            DeckViewSet(deck[i], data[i]);
        }

        SelectFreamSetting();
    }

    /// <summary>
    /// 表示する値設定.
    /// </summary>
    private void DeckViewSet(DeckClass deck, DeckInformation data)
    {
        // アイコン.
        int[] array = { data.party.weaponId1, data.party.weaponId2, data.party.weaponId3, data.party.weaponId4, data.party.weaponId5 };
        // Icons come from the five weapon ids, and the second argument is passed as 1.
        deck.icon_area.ViewSetting(array, 1);

        // 値.
        deck.attack_label.text = data.attack.ToString();
        deck.defence_label.text = data.defence.ToString();
    }

    /// <summary>
    /// 開く.
    /// </summary>
    /// <param name="select_event">選択された時に呼ばれるイベント.</param>
    private void Open(System.Action<int, string> select_event, string deck_name_1 = "メイン", string deck_name_2 = "サブ1", string deck_name_3 = "サブ2")
    {
        deck[0].deck_name.text = deck_name_1;
        deck[1].deck_name.text = deck_name_2;
        deck[2].deck_name.text = deck_name_3;

        this.select_event = select_event;
        gameObject.SetActive(true);

        alpha.transform.position = (Vector2)Vector2.zero;

        Open();
    }

    public override void Open ()
    {
		if (IsOpen) { return; }

		// Unlike the base Open, this sets the world position rather than the local one. It starts
		// half a unit above the origin and tweens to zero.
		init_position = new Vector3 (0f, 0.5f, 0f);
		root.position = init_position;
		root.localScale = Vector3.one;
		window_sprite.alpha = 0;

		is_open = true;

		LeanTween.value(root.gameObject, AlphaUpdate, 0f, 1f, alpha_time).setDelay(delay_time);
		LeanTween.move(root.gameObject, Vector3.zero, move_time).setOnComplete(OpenComplete);
	}

    protected override void OpenComplete()
    {
        base.OpenComplete();
        AllButtonIsEnabled(true);

        // The back key becomes cancel only once the window is fully open.
        GameSystem.instance.android_backkey.SetEvent(OnCancellClick);
    }

    protected override void CloseComplete()
    {
        base.CloseComplete();
        // Deactivated after the hide animation, so the window stays hidden until the next Open.
        gameObject.SetActive(false);
    }
}
