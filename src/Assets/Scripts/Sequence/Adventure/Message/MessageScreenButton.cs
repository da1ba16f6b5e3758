using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// メッセージ窓の全画面ボタン
	/// タップで親のメッセージ(MessageObj.PushScreen)を送る
	/// </summary>
	[RequireComponent( typeof( UIButton ) )]
	[RequireComponent( typeof( BoxCollider ) )]
	public class MessageScreenButton : ButtonBase
	{
		private void Start()
		{
			EventDelegate.Set( GetComponent<UIButton>().onClick, GetComponentInParent<MessageObj>().PushScreen );
		}
	}
}
