/*
 * When the label is tapped, passes the target of its first [url=...] link to OnClickHandler;
 * NGUI's OnClick message starts it.
 */
using UnityEngine;

namespace Title
{
	/// <summary>
	/// ラベルのリンク ([url=...]...[/url]) がタップされた時に、そのURLを OnClickHandler に渡す
	/// </summary>
	public class UILabelClick : MonoBehaviour
	{
		public event System.Action<string> OnClickHandler;

		private void OnClick()
		{
			var label = GetComponent<UILabel>();
			if (label == null || OnClickHandler == null)
			{
				return;
			}
			// タップ位置は分からないので、ラベルの最初のリンク
			string url = FirstUrl(label.text);
			if (!string.IsNullOrEmpty(url))
			{
				OnClickHandler(url);
			}
		}

		private static string FirstUrl(string text)
		{
			const string begin = "[url=";
			int start = text != null ? text.IndexOf(begin) : -1;
			if (start < 0)
			{
				return null;
			}
			start += begin.Length;
			// For "go [url=abc]here[/url]", start lands just after "[url=" and end at the next
			// ']', giving "abc". Without a closing ']' the result is null, and an empty target is
			// never passed on.
			int end = text.IndexOf(']', start);
			return end < 0 ? null : text.Substring(start, end - start);
		}
	}
}
