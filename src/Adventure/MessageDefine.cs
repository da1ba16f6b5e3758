/// <summary>
/// adventureのメッセージ定義
/// </summary>
namespace Adventure
{
	/// <summary>
	/// メッセージ定義
	/// </summary>
	public static class MessageDifinition
	{
		public const	int		FADE_DEPTH_UI			        =	5;							//!< UI最前面.
		public const	int		FADE_DEPTH_LOG			        =	100;						//!< UIログ最前面.
		public const	int		DISPLAY_NAME_MAX		        =	8;							//!< 名前の上限
		public const	string	MESSAGE_PLAYER_NAME		        =	"主人公";					//!< 主人公名前
		public const	string	MESSAGE_PLAYER_TEXT		        =	"○○○○○";					//!< 主人公がしゃべります
	}
}
