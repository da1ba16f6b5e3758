/*
 * Maps the serialized buttons by GameObject name for lookup and click wiring; call Initialize
 * before any key lookup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TrainingSelect_Common
{
	public class ButtonListCtrl : MonoBehaviour {

		[SerializeField]
		private List<UIButton> _ButtonList;

		private Dictionary<string, UIButton> _buttonList = new Dictionary<string, UIButton>();

		public void Initialize()
		{
			foreach( UIButton but in _ButtonList )
			{
				// Duplicate names overwrite each other here, but SetButtonEnable still reaches
				// every button through the list.
				_buttonList[but.gameObject.name] = but;
				_buttonList[but.gameObject.name].isEnabled = true;
			}
		}

		public UIButton GetButtonCtrl( string in_key )
		{
			return _buttonList[in_key];
		}

		public void onPush( string in_key, System.Action in_env )
		{
			// EventDelegate.Set replaces existing handlers, so a second call for the same key
			// swaps the action.
			EventDelegate.Set(_buttonList[in_key].onClick,
			                  new EventDelegate.Callback(() => {
				if(in_env != null) in_env();
			}));
		}

		public void SetButtonEnable( bool in_enable )
		{
			foreach( UIButton but in _ButtonList )
			{
				but.isEnabled = in_enable;
			}
		}
	}

}
