/*
 * Base paths for the game server and content storage, with separate review paths, plus web page
 * URLs built from them.
 */
namespace WebClient
{
	public	class	WebConfig
	{
		public	const	string	APPLEREVIEW_HTML_PATH		= @"https://review-storage.example/html_rev/";
		public	const	string	APPLEREVIEW_RESOURCE_PATH	= @"https://review-storage.example/resource_rev/";

		////////////
		
		#region Member
		public	static	string	SERVER_PATH		= @"https://game-server.example/";
		public	static	string	HTML_PATH		= @"https://content-storage.example/html/";
		public	static	string	RESOURCE_PATH	= @"https://content-storage.example/resource/";
		#endregion
	}
	
	public class	WebViewURL
	{
		#region Member
		/// <summary>
		/// Concatenated once when WebViewURL is initialized, so a later change to HTML_PATH does
		/// not reach TOS_URL or HELP_URL.
		/// </summary>
		public static	string	TOS_URL		= WebConfig.HTML_PATH + @"festa_web/scene/Agreement/android_policy.html";
		public static	string	POLICY_URL	= @"https://publisher.example/info/privacy.php";
		public	static	string	HELP_URL	= WebConfig.HTML_PATH + @"festa_web/scene/Help/help_big.html";
		#endregion
	}
}
