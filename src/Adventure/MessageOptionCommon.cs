/*
 * Option settings for the adventure text: item indices, default values, string keys and the
 * per-character wait times behind the message speed choices.
 */
namespace Adventure
{
	public static class MessageOptionConstant
	{
		// オプション項目数
		public const	int				OPTION_ITEM_VOICE           = 0;														//!< ボイス再生オプション.
		public const	int				OPTION_ITEM_MESSAGE_SPEED   = 1;														//!< 文字送りオプション.
		public const	int				OPTION_ITEM_VOICE_STOP      = 2;                                                        //!< ボイスの再生中断オプション.
		/// <summary>
		/// OPTION_ITEM_MAX is 3, the number of item indices 0 to 2, so a new item takes index 3 and
		/// raises the max.
		/// </summary>
		public const	int				OPTION_ITEM_MAX             = 3;                                                        //!< オプションの項目数.

		/// デフォルトオプション
		public const	int				OPTION_DEFAULT_VOICE           = 1;														//!< 0=OFF 1=ON.
		/// <summary>
		/// Speed settings 0, 1 and 2 line up with the suffixes of the three
		/// OPTION_MESSAGE_WAIT_TIME constants, so the default of 1 pairs with 0.02.
		/// </summary>
		public const	int 			OPTION_DEFAULT_MESSAGE_SPEED   = 1;														//!< 0=通常 1=はやい 2=すぐ.
		public const	int				OPTION_DEFAULT_VOICE_STOP 	   = 0;														//!< 0=OFF 1=ON.

		/// オプション辞書キー
		public const	string			OPTION_KEY_VOICE			   = "adv_option_voice";									//!< ボイス再生に関するキーワード.
		public const	string			OPTION_KEY_MESSAGE_SPEED	   = "adv_option_message_speed";							//!< 文字送りスピードに関するキーワード.
		public const	string			OPTION_KEY_VOICE_STOP		   = "adv_option_voice_stop";								//!< ボイスの送りでストップするかのキーワード.

		/// <summary>
		/// The volume and push keys carry no adv_ prefix, unlike the three adventure keys above.
		/// </summary>
		public const	string			OPTION_KEY_BGM_VOLUME		   = "option_bgm_volume";									//!< BGM音量のキーワード.
		public const	string			OPTION_KEY_SE_VOLUME		   = "option_se_volume";									//!< SE音量のキーワード.
		public const	string			OPTION_KEY_VOIVE_VOLUME		   = "option_voice_volume";									//!< ボイス音量のキーワード.
		public const	string			OPTION_KEY_PUSH				   = "option_push_key";										//!< プッシュ通知のキーワード.

		// メッセージの早送り
		public const	float			OPTION_MESSAGE_WAIT_TIME0      = 0.1f;													//!< 文字送りの通常.
		public const	float			OPTION_MESSAGE_WAIT_TIME1      = 0.02f;												    //!< 文字送りの早い.
		public const	float			OPTION_MESSAGE_WAIT_TIME2      = 0.0f;													//!< 文字送りのすぐ.
	}
}
