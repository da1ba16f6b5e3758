/*
 * Toggle button that stores an integer flag for whether the special move is used and mirrors it in
 * a label and a sprite. Only the value 1 counts as on. pushChangeUseMeteoArts plays a select sound
 * and flips the flag. Both it and the property setter refresh the label text and sprite through
 * _setMeteoArts, and setEnable only switches the collider.
 */
namespace TeamEdit
{
	public class MeteoArtsUseChangeButton : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private UILabel			label_;
		[UnityEngine.SerializeField]
		private UISprite		sprite_;
		[UnityEngine.SerializeField]
		private UnityEngine.BoxCollider collider_;

		[UnityEngine.SerializeField]
		private string			select_image_name_ = string.Empty;
		[UnityEngine.SerializeField]
		private string			unselect_image_name_ = string.Empty;

		/// <summary>
		/// An integer, not a bool: any value other than 1 is treated as off, so 2 shows the OFF
		/// label.
		/// </summary>
		private int				is_use_meteo_arts_;
		private string			use_meteo_arts_label_ = "流星闘技使用\nON";
		private string			unuse_meteo_arts_label_ = "流星闘技使用\nOFF";

		//-----------------------------------------
		/// <summary>
		/// 流星闘技を使うかどうか
		/// </summary>
		public int is_use_meteo_arts
		{
			get { return is_use_meteo_arts_;}
			set { 
				is_use_meteo_arts_ = value;
				_setMeteoArts();
			}
		}


		//-----------------------------------------
		/// <summary>
		/// 流星闘技を使用するように
		/// </summary>
		public void pushChangeUseMeteoArts() {
			GameSystem.instance.cri_manager.PlaySE("common_se"			//!< ACBファイル名
									, "select"			//!< キューシート名
									);
			// Maps 1 to 0 and every other value to 1, so a flag of 2 becomes 1 and turns the
			// button ON.
			if (_isUseMeteoArts()) {
				is_use_meteo_arts_ = 0;
			} else {
				is_use_meteo_arts_ = 1;
			}
			_setMeteoArts();	
		}

		/// <summary>
		/// ボタンの有効処理
		/// </summary>
		/// <param name="in_enable"></param>
		public void setEnable(bool in_enable) {
			collider_.enabled = in_enable;
		}

		//-----------------------------------------
		/// <summary>
		/// 流星闘技選択
		/// </summary>
		private void _setMeteoArts() {
			// Starts from the OFF text and switches to the ON text only when the flag is 1; the
			// sprite is picked by the same test.
			string l_setup_string = unuse_meteo_arts_label_;
			if (_isUseMeteoArts()) {
				l_setup_string = use_meteo_arts_label_;
			}
			_changeButton();

			label_.text = l_setup_string;
		}

		private void _changeButton() {
			if (_isUseMeteoArts()) {
				sprite_.spriteName = select_image_name_;
			} else {
				sprite_.spriteName = unselect_image_name_;
			}
		}

		private bool _isUseMeteoArts() {
			return is_use_meteo_arts_ == 1;
		}
	}
}
