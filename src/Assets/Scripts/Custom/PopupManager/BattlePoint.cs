/*
 * Each frame, this copies the user's current and maximum BP from the shared game state into two
 * labels, a recovery countdown and a slider fill. The countdown is visible only while current BP
 * is below the maximum, and a zero maximum shows as a full bar.
 */
using UnityEngine;

/// <summary>
/// BP管理クラス.
/// </summary>
public class BattlePointCtrl : MonoBehaviour {

    [SerializeField]
    private UILabel bp_current_label;

    [SerializeField]
    private UILabel bp_max_label;

    [SerializeField]
    private UILabel bp_recovery_timer_label;

    [SerializeField]
    private UISlider slider;

	// Update is called once per frame
	void Update () 
    {
        // Skips the frame until the game system and its user parameters exist, so the labels keep
        // their previous values during startup.
        if (GameSystem.instance == null || GameSystem.instance.user_parameter_ == null) { return; }

        // データ取得.
        int current     = GameSystem.instance.user_parameter_.user_data_.bp;
        int max         = GameSystem.instance.user_parameter_.user_data_.bpMax;

        // テキスト.
        bp_current_label.text = current.ToString();
        bp_max_label.text = max.ToString();

        // BP回復までの時間.
        if (GameSystem.instance.user_parameter_.user_data_.bpMax <= GameSystem.instance.user_parameter_.user_data_.bp)
        {
            bp_recovery_timer_label.gameObject.SetActive(false);
        }
        else
        {
            bp_recovery_timer_label.gameObject.SetActive(true);

            int sec = GameSystem.instance.user_parameter_.user_data_.bpRecoverTime;

            // The recovery time is read as seconds: 125 seconds becomes a span that ToString
            // renders as 00:02:05.
            System.TimeSpan span = new System.TimeSpan(0,0,sec);

            bp_recovery_timer_label.text = span.ToString();
        }

        // バー.
        if (max == 0) { slider.value = 1;   return; }
        // For example, 3 of 10 BP gives 0.3. The zero check above keeps a zero maximum from
        // producing a NaN or infinite fill.
        slider.value = (float)current / (float)max;
	}
}
