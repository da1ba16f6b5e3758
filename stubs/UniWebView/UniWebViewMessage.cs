// Stand-in for UniWebView's UniWebViewMessage: a message a page sends to the game (path and arguments).
using System.Collections.Generic;

public class UniWebViewMessage
{
	public string path = string.Empty;
	public Dictionary<string, string> args = new Dictionary<string, string>();
}
