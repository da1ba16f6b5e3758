/*
 * Shows a four-option choice window whose texts come from the current message data, and records
 * the option picked. message_data_loader must be set before SetChoice. A pick marks the message
 * object as pushed, and choice then holds the index 0–3.
 */
using UnityEngine;
using Quest;

namespace Adventure
{
	public class MessageChoice : MonoBehaviour
	{
		private MessageObj			message_obj_;

		private MessageDataLoader	message_data_loader_;

		private int					choice_;

		[SerializeField]
		private QuestChoiceWindow	choice_window_;

		public MessageObj message_obj
		{
			set{ message_obj_ = value; }
		}

		public MessageDataLoader message_data_loader
		{
			set{ message_data_loader_ = value; }
		}

		public int choice
		{
			get{ return choice_; }
		}

		/// <summary>
		/// Each argument is an index into the current data's param list, e.g. SetChoice(4,5,6,7)
		/// shows the messages of params 4 to 7.
		/// </summary>
		public void SetChoice( int choice1, int choice2, int choice3, int choice4 )
		{
			MessageData data = message_data_loader_.GetCurrentMessageData();
			
			choice_window_.SetChoice
			(
				data.param[ choice1 ].message_, 
				data.param[ choice2 ].message_,
				data.param[ choice3 ].message_,
				data.param[ choice4 ].message_
			);

			choice_window_.SetButtonEvent( () => ChoiceButtonEvent( 0 ),
			                               () => ChoiceButtonEvent( 1 ),
			                               () => ChoiceButtonEvent( 2 ),
			                               () => ChoiceButtonEvent( 3 )
			);

			choice_window_.Show();
		}

		private void ChoiceButtonEvent( int index )
		{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );

			message_obj_.is_push = true;

			choice_window_.Hide();

			choice_ = index;
		}
	}
}
