namespace Adventure
{
	/// <summary>
	/// メッセージ窓の全画面ボタン(押すとメッセージを送る: ボタンのイベントは MessageObj.PushScreen)
	/// </summary>
	public class MessageScreenButton : ButtonBase
	{
	}
}
