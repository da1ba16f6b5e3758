/*
 * Runs the skill-creation popup as three panels under one scaled root. Show opens the point
 * window, Show2 switches to the check window and Show3 opens the result window. A point-window
 * button sets is_end and is_next without animating. The close and OK callbacks play the root
 * TweenScale in reverse, and OnScaleOutFinish then hides the check window, reparents and sets
 * is_end. SelectParamType and UseReinforcePoint forward the point window's selection.
 */
using UnityEngine;
using WebClient.Struct;

namespace PowerUp
{
	public class SkillCreatePopupCtrl : MonoBehaviour
	{
		[SerializeField] private GameObject _Root;
		[SerializeField] private Transform _parent;
		[SerializeField] private GameObject _PointWindow;
		[SerializeField] private GameObject _CheckWindow;
		[SerializeField] private GameObject _ResultWindow;

		private WebClient.API.badgeListRespons.BaseBadgeInfo _ItemData;
		private WebClient.API.badgeSuccessRespons _SuccessData;

		private bool is_end;
		/// <summary>
		/// isEnd and isEndCheckShow read the same flag, and callers can also clear it through this
		/// setter.
		/// </summary>
		public bool isEnd { get { return is_end; } set { is_end = value; } }
		private bool is_next;
		/// <summary>
		/// Set only by the point window's selection button; Show does not reset it.
		/// </summary>
		public bool isNext { get { return is_next; } set { is_next = value; } }
		private int _reinforcePoint;

		/// <summary>
		/// 気合玉効果で決めた0～4を渡す
		/// </summary>
		public int SelectParamType { get { return _PointWindow.GetComponent<SkillCreatePointWindowCtrl>().SelectNo; } }
		/// <summary>
		/// ユーズポイント
		/// </summary>
		public int UseReinforcePoint { get { return _PointWindow.GetComponent<SkillCreatePointWindowCtrl>().UsePoint; } }



		public void Show(WebClient.API.badgeListRespons.BaseBadgeInfo _data, int reinforcePoint)
		{
			_ItemData = _data;
			_reinforcePoint = reinforcePoint;

			// Reset so that the caller waits for this run's close or selection.
			is_end = false;

			_PointWindow.SetActive(true);
			_CheckWindow.SetActive(false);
			_ResultWindow.SetActive(false);

			_Root.GetComponent<TweenScale>().enabled = true;
			// Set replaces listeners, so the grow handler owns onFinished until a close swaps in
			// the shrink handler.
			EventDelegate.Set(_Root.GetComponent<TweenScale>().onFinished, delegate()
			{
				OnScaleInFinish();
			});

			//ウィンドウ表示
			_PointWindow.GetComponent<SkillCreatePointWindowCtrl>().Show(_ItemData, _reinforcePoint,
				()=>{
					EventDelegate.Set(_Root.GetComponent<TweenScale>().onFinished, delegate()
				{
					OnScaleOutFinish();
				});
				_Root.GetComponent<TweenScale>().PlayReverse();
				},
				()=>{
					// A selection ends this step without the shrink tween, and the root stays open
					// for Show2.
					is_end = true;
					is_next = true;
				});
		}



		/// <summary>
		/// 確認画面表示
		/// </summary>
		public void Show2() 
		{
			_PointWindow.SetActive(false);
			_CheckWindow.SetActive(true);
			int masterId = _ItemData.masterBadgeId;
			// Passes the selection and points as they stood when the point-window button was
			// pressed.
			_CheckWindow.GetComponent<SkillCreateCheckWindowCtrl>().Show(
				masterId,
				_PointWindow.GetComponent<SkillCreatePointWindowCtrl>().SelectNo,
				_PointWindow.GetComponent<SkillCreatePointWindowCtrl>().UsePoint,
				()=>
				{
					EventDelegate.Set(_Root.GetComponent<TweenScale>().onFinished, delegate()
				{
					OnScaleOutFinish();
				});
				_Root.GetComponent<TweenScale>().PlayReverse();
				});
		}

		/// <summary>
		/// 結果画面表示
		/// </summary>
		/// <param name="_data">SUCCELLから返ってきたデータ</param>
		/// <param name="masterBaseBadgeId">logoのエンブレムid</param>
		public void Show3(WebClient.API.badgeSuccessRespons _data, int masterBaseBadgeId, int itemNum, int beforePoint, int afterPoint) 
		{
			_SuccessData = _data;

			is_end = false;
			_ResultWindow.SetActive(true);

			_Root.GetComponent<TweenScale>().enabled = true;
			EventDelegate.Set(_Root.GetComponent<TweenScale>().onFinished, delegate()
			{
				OnScaleInFinish();
			});

			//ウィンドウ表示
			_ResultWindow.GetComponent<SkillCreateResultWindowCtrl>().Show(_SuccessData, masterBaseBadgeId, itemNum, beforePoint, afterPoint,
				()=>{
					EventDelegate.Set(_Root.GetComponent<TweenScale>().onFinished, delegate()
				{
					OnScaleOutFinish();
				});
				_Root.GetComponent<TweenScale>().PlayReverse();
				});
			_Root.GetComponent<TweenScale>().enabled = true;
		}

		/// <summary>
		/// 確認画面表示終了を待つために使う
		/// </summary>
		public bool isEndCheckShow() 
		{
			return is_end;
		}

		/// <summary>
		/// 確認画面のisResult
		/// </summary>
		public bool isResultCheckShow()
		{
			// Only meaningful after Show2 has shown the check window.
			return _CheckWindow.GetComponent<SkillCreateCheckWindowCtrl>().IsResult();
		}



		/// <summary>
		/// 拡大アニメーション終了通知
		/// </summary>
		private void OnScaleInFinish()
		{
			//スケールを戻す
			_Root.GetComponent<TweenScale>().PlayForward();
		}

		/// <summary>
		/// 縮小アニメーション終了通知
		/// </summary>
		private void OnScaleOutFinish()
		{
		    // Removes the shrink handler by method. is_end is set last, after the check window is
		    // hidden and the object is reparented under _parent.
		    _Root.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleOutFinish));
		    _CheckWindow.SetActive(false);
		    transform.SetParent(_parent, false);

		    //----------------------------------------
		    //終了
		    is_end = true;
		}
	}
}
