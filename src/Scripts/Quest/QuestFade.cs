/*
 * Fades a sprite's alpha with a LeanTween: FadeIn goes from 0 to 1, and FadeOut from 1 to 0.
 */
using UnityEngine;
using System;

namespace Quest
{
	public class QuestFade : MonoBehaviour 
	{
		[SerializeField]
		private UISprite	_Sprite;

		public void FadeIn(float time = 0.0f, Action end_ev = null)
		{
			Fade(0.0f, 1.0f, time, end_ev);
		}
		
		public void FadeOut(float time = 0.0f, Action end_ev = null)
		{
			Fade(1.0f, 0.0f, time, end_ev);
		}

		private void Fade(float from, float to, float time, Action ev)
		{
			// If alpha already equals the target, the tween is skipped and ev runs at once, so a
			// repeated FadeOut does not flash back to 1.
			if(_Sprite.alpha != to)
			{
				_Sprite.alpha = from;
				LeanTween.value(this.gameObject, OnUpdateValu, from, to, time).setOnComplete(
					delegate() 
					{
						if(ev != null)
						{
							ev();
						}
					}
				);
			}
			else
			{
				if(ev != null)
				{
					ev();
				}
			}
		}

		private void OnUpdateValu(float val)
		{
			_Sprite.alpha = val;
		}
	}	
}
