/*
 * Pops up a friend message: Show scales the root up from zero and wires the button only after that
 * tween ends. A click unwires the button, shrinks the root and then runs the stored callback once.
 */
using System;
using UnityEngine;

namespace Quest
{
	public class QuestFriendMessage : MonoBehaviour
	{
		[SerializeField]
		private GameObject	_Root;
		[SerializeField]
		private UILabel		_Text;
		[SerializeField]
		private UIButton	_Button;

		private Action 			click_event_;

		public void Show(string text, Action end_ev)
		{
			click_event_ = end_ev;

			_Root.transform.localScale = Vector3.zero;
			_Text.text = string.Format("{0}",text);
			LeanTween.scale(_Root.gameObject, Vector3.one, 0.15f).setOnComplete(
				delegate() 
				{
					// Set replaces any earlier handler, so the button has exactly one.
					EventDelegate.Set(_Button.onClick, OnClickEvent);
				}
			);

		}

		private void OnClickEvent()
		{
			EventDelegate.Remove(_Button.onClick, OnClickEvent);
			LeanTween.scale(_Root.gameObject, Vector3.zero, 0.15f).setOnComplete(
				delegate() 
				{
					if(click_event_ != null)
					{
						click_event_();
						click_event_ = null;
					}
				});
		}
	}

}
