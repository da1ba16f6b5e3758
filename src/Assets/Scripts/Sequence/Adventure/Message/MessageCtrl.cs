/*
 * Builds and tears down the adventure message UI. init instantiates each UI prefab under the top,
 * center or bottom anchor, stores its component and wires the pieces to one another. end destroys
 * whatever init created. Other code reaches the pieces through read-only properties, which stay
 * null until init runs.
 */
using UnityEngine;

namespace Adventure
{
	public class MessageCtrl : MonoBehaviour
	{
		private MessageObj			message_obj_;
		private MessageUpperUI		message_upper_ui_;
		private MessageLog			message_log_;
		private MessageChoice		message_choice_;
        private MessageOption       message_option_;
		private FadeController		fade_controller_;
		private AdventureData		adventure_data_;
        private MessageAnnouncement announcement_;

		
		[SerializeField]
		private LoginCtl            login_data_;

		[SerializeField]
		private GameObject			prefab_message_;
		
		[SerializeField]
		private GameObject			prefab_message_upper_ui_;

        [SerializeField]
        private GameObject          prefab_message_option_;

        [SerializeField]
        private GameObject          prefab_fade_controller_;

		[SerializeField]
		private GameObject			prefab_message_log_;
		
		[SerializeField]
		private GameObject			prefab_message_choice_;

        [SerializeField]
        private GameObject          prefab_announcement_;

		[SerializeField]
		private Transform			ui_top_;
		
		[SerializeField]
		private Transform			ui_center_;

		[SerializeField]
		private Transform			ui_bottom_;

		public MessageObj message_obj
		{
			get{ return message_obj_; }
		}

		public MessageUpperUI message_upper_ui
		{
			get{ return message_upper_ui_; }
		}

		public MessageLog	message_log
		{
			get{ return message_log_; }
		}
		
		public MessageChoice message_choice
		{
			get{ return message_choice_; }
		}

		public FadeController fade_controller
		{
			get{ return fade_controller_; }
		}

		public AdventureData adventure_data
		{
			get{ return adventure_data_; }
		}

		/// <summary>
		/// Creation order matters because later pieces receive earlier ones. The announcement is
		/// made before the message object that holds it, the fade controller before the log and
		/// option that take it, and the message object before the choice and option windows.
		/// </summary>
		public void init( AdventureData in_adventure_data )
		{
			adventure_data_ = in_adventure_data;

            {
                GameObject obj = Instantiate(prefab_announcement_) as GameObject;
                // Each instance is reparented and reset to zero position and unit scale so that it
                // sits exactly at its anchor.
                obj.transform.parent = ui_center_;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                announcement_ = obj.GetComponent<MessageAnnouncement>();
                // Hidden until used; the announcement hides itself again when its timer ends.
                announcement_.gameObject.SetActive(false);
            }

			{
				GameObject obj = Instantiate( prefab_message_ ) as GameObject;
				obj.transform.parent = ui_bottom_;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				
				message_obj_ = obj.GetComponent<MessageObj>();
				// Auto mode is copied once here as a bool, so later changes in the adventure data
				// do not reach the message object.
				message_obj_.is_auto_mode = adventure_data_.is_auto_mode;
                message_obj_.message_anniuncement = announcement_;
			}

			// The upper UI is optional. When is_upper_ui is false it stays null, and the
			// cross-wiring below is skipped.
			if( adventure_data_.is_upper_ui == true ){
				GameObject	obj = Instantiate( prefab_message_upper_ui_ ) as GameObject;
				obj.transform.parent = ui_top_;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				
				message_upper_ui_ = obj.GetComponent<MessageUpperUI>();
			}

			{
				GameObject	obj = Instantiate( prefab_fade_controller_ ) as GameObject;
				obj.transform.parent = ui_center_;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				
				fade_controller_ = obj.GetComponent<FadeController>();
			}

			{
				GameObject	obj = Instantiate( prefab_message_log_ ) as GameObject;
				obj.transform.parent = ui_center_;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;

                message_log_ = obj.GetComponent<MessageLog>();
                message_log_.fade_controller = fade_controller_;
			}
			
			{
				GameObject	obj = Instantiate( prefab_message_choice_ ) as GameObject;
				obj.transform.parent = ui_center_;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				
				message_choice_ = obj.GetComponent<MessageChoice>();
				message_choice_.message_obj = message_obj_;
			}

            {
                GameObject obj = Instantiate(prefab_message_option_) as GameObject;
                obj.transform.parent = ui_center_;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                message_option_ = obj.GetComponent<MessageOption>();
                message_option_.fade_controller = fade_controller_;
                message_option_.message_obj = message_obj_;
                // Called only after both the fade controller and the message object have been
                // assigned.
                message_option_.ReflectConfig();
            }

			// Uses Unity's null check on the component. The upper UI and the message object
			// receive references to each other here.
			if( message_upper_ui_ ){
				message_obj_.message_upper_ui = message_upper_ui_;
				message_upper_ui_.message_obj = message_obj_;
				message_upper_ui_.message_log = message_log_;
                message_upper_ui_.message_option = message_option_;
				message_upper_ui_.fade_controller = fade_controller_;
			}

            // The login bonus is set up only when the game holds login data, and it receives the
            // message object and the fade controller.
            if(GameSystem.instance.login_data_ != null)
            {
                login_data_.message_data = message_obj_;
                login_data_.SetLoginBonus(GameSystem.instance.login_data_, fade_controller_);
            }
		}

		/// <summary>
		/// Each piece is destroyed only if it exists, so end works after an init that skipped the
		/// upper UI. Unity objects that were already destroyed also compare as null and are
		/// skipped.
		/// </summary>
		public void end()
		{
			if( message_obj_ ){
				Destroy( message_obj_.gameObject );
			}
			
			if( message_upper_ui_ ){
				Destroy( message_upper_ui_.gameObject );
			}
			
			if( fade_controller_ ){
				Destroy( fade_controller_.gameObject );
			}
			
			if( message_log_ ){
				Destroy( message_log_.gameObject );
			}
			
			if( message_choice_ ){
				Destroy( message_choice_.gameObject );
			}

            if( message_option_ )
            {
                Destroy( message_option_.gameObject );
            }

            if( announcement_)
            {
                Destroy( announcement_.gameObject );
            }
		}
	}
}
