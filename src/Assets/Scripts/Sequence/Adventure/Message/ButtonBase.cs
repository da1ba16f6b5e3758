/*
 * Base for a button that is made clickable or not by enabling or disabling its BoxCollider and
 * NGUI UIButton together. Awake disables both, so each button starts unclickable until
 * SetEnable(true) is called.
 */
using UnityEngine;

namespace Adventure
{
	public class ButtonBase : MonoBehaviour
	{
		protected BoxCollider	collider_;
		protected UIButton		button_;

		public void Initialize()
		{
			SetEnable( false );
		}

		public virtual void SetEnable( bool in_enable )
		{
			// ボタンの初期化
			GetCollider();
			GetButton();

			BoxCollider col = collider_;
			UIButton but = button_;

			bool b = in_enable;
			col.enabled = b;
			but.enabled = b;
		}

		public virtual void SetColor(Color color)
		{
			button_.defaultColor = color;
			button_.hover        = color;
			button_.pressed      = color;
			button_.disabledColor = color;

			// All four state colours now match, so moving to Pressed and back to Normal makes the
			// button take on the new colour.
			button_.SetState( UIButtonColor.State.Pressed, false );
			button_.SetState( UIButtonColor.State.Normal, false );
		}


		// Use this for initialization
		void Awake ()
		{
			Initialize();
		}
		
		// コライダの取得
		private BoxCollider GetCollider()
		{
			if( collider_ == null )
			{
				collider_ = GetComponent<BoxCollider>();
			}

			return collider_;
		}

		// ボタンの取得
		private UIButton GetButton()
		{
			if( button_ == null )
			{
				button_ = GetComponent<UIButton>();
			}
			
			return button_;
		}
	}
}
