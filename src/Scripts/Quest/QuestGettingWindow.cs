/*
 * Plays a pop-up get window. Show plays a sound effect, moves the root from _From to the origin,
 * fades the sprite in after _DelayTime and wires the OK button. The button plays another sound and
 * unwires itself, then fades out and scales the root to _ScaleTo before calling _HideEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Quest
{
	public class QuestGettingWindow : MonoBehaviour 
	{
		[SerializeField]
		private Transform 	_Root;
		[SerializeField]
		private UISprite 	_WindowSprite;
		[SerializeField]
		private UIButton 	_OkButton;
		[SerializeField]
		private Vector3		_From = Vector3.zero;

		[SerializeField]
		private Vector3		_ScaleTo = Vector3.zero;

		[SerializeField]
		private float		_MoveTime;

		[SerializeField]
		private float		_AlphaTime;

		[SerializeField]
		private float		_DelayTime;

		[SerializeField]
		private float		_HideMoveTime;

		[SerializeField]
		private float		_HideAlphaTime;

		public Action			_HideEvent;



		public void Show()
		{
			_Root.localPosition = _From;
			_WindowSprite.alpha = 0f;
			transform.localScale = Vector3.one;
			GameSystem.instance.cri_manager.PlaySE("common_se","get" , null, false, 0);

			LeanTween.value(_Root.gameObject, AlphaUpdate, 0f, 1f, _AlphaTime).setDelay(_DelayTime);

			LeanTween.move(_Root.gameObject, Vector3.zero, _MoveTime).setOnComplete(
				delegate() {

				}
			);
			EventDelegate.Set(_OkButton.onClick, new EventDelegate.Callback(ButtonEvent));



		}

		private void ButtonEvent()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se","select" , null, false, 0);
			// Removing the handler stops a second click from starting another hide while the first
			// tween runs.
			EventDelegate.Remove(_OkButton.onClick, new EventDelegate.Callback(ButtonEvent));

			LeanTween.value(_Root.gameObject, AlphaUpdate, 1f, 0f, _HideAlphaTime);

			LeanTween.scale(_Root.gameObject, _ScaleTo, _HideMoveTime).setOnComplete(
				delegate()
				{
					if(_HideEvent != null)
					{
						_HideEvent();
						// The scale reset sits inside the null check, so it is skipped when no
						// _HideEvent is assigned.
						transform.localScale = Vector3.one;
					}

				}
			);
		}


		private void AlphaUpdate(float val)
		{
			_WindowSprite.alpha = val;
		}




	}
}
