/*
 * Holds a single label and replaces its text with the given message.
 */
using UnityEngine;

namespace Quest
{
	public class QuestMessageWindow : MonoBehaviour 
	{
		
		[SerializeField]
		private UILabel _Message;

		public void SetMessage(string txt)
		{
			_Message.text = txt;
		}
	}
}
