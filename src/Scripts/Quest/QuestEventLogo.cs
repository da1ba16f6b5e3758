/*
 * Displays an event logo chosen by EventType. Show sets the centre and corner sprites, then fades
 * the centre in while scaling the object to one. After _WaitTimer seconds it hides the centre
 * logo, shows the corner one and calls end_ev. Hide reverses this and restores the scale that Show
 * recorded.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Quest
{
	public class QuestEventLogo : MonoBehaviour 
	{
		public enum EventType
		{
			eNadeNade,
			eSelection,
		}

		/// <summary>
		/// Indexed by the EventType value, so the enum order must match both arrays: eNadeNade is 0
		/// and eSelection is 1.
		/// </summary>
		private string[] logo_sprite_name_ = 
            { "quest_icon_logo_04",      // なでなでイベント抽選画面
			    "quest_icon_logo_05"       // 選択肢イベント抽選画面
			};
		private string[] logo_sprite_left_up_name = 
            { "quest_icon_logo_00",      // なでなであり左上
			    "quest_icon_logo_02"       // 選択肢左上
            };
		private Vector3 	init_scal_ = Vector3.one;

		[SerializeField]
		private UISprite	_Sprite;
		[SerializeField]
		private GameObject _LeftUpRoot;
		[SerializeField]
		private UISprite _LeftUpSprite;
		[SerializeField]
		private float _WaitTimer = 1.5f;

		/// <summary>
		/// タイプ別にイベントロゴの表示
		/// </summary>
		public void Show(EventType type, Action end_ev = null)
		{
			init_scal_ = this.gameObject.transform.localScale;
			_Sprite.spriteName = logo_sprite_name_[(int)type];
			_LeftUpSprite.spriteName = logo_sprite_left_up_name[(int)type];
			LeanTween.value(_Sprite.gameObject, OnUpdateAlpha, 0.0f, 1.0f, 0.15f);
			LeanTween.scale(gameObject, Vector3.one, 0.15f).setOnComplete(() => 
			{
				StartCoroutine(Waiter(() => 
				{
					_Sprite.gameObject.SetActive(false);
					_LeftUpRoot.SetActive(true);
					if(end_ev != null)
					{
						end_ev();
					}
				}));
			});
		}

		/// <summary>
		/// イベントロゴの非表示
		/// </summary>
		public void Hide()
		{
			_LeftUpRoot.SetActive(false);
			_Sprite.gameObject.SetActive(true);
			this.gameObject.SetActive(false);
			this.gameObject.transform.localScale = init_scal_;
		}

		/// <summary>
		///　コルーチン処理
		/// </summary>
		private IEnumerator Waiter(Action end_ev)
		{
			// The coroutine runs on this component, so deactivating the object before the wait
			// ends stops it and end_ev never runs.
			yield return new WaitForSeconds(_WaitTimer);
			end_ev();
		}

		/// <summary>
		/// 透明度の更新
		/// </summary>
		private void OnUpdateAlpha(float val)
		{
			_Sprite.alpha = val;
		}
	}
}
