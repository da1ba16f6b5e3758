/*
 * Runs a two-row sort selection popup. Initialize spawns one button per string into each row's
 * grid from a pool named after the sort button, and a click stores that button's index as the
 * row's sort ID. Show scales the window in and wires the close button to scale it out. When the
 * reverse tween ends, the window is hidden and IsEnd turns true, after which callers read
 * GetLine1SortID and GetLine2SortID. ReleasePoolData destroys the pool by the same name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortWindow1 : MonoBehaviour {
	///////////////////////////////////////
	/////ソート用二行ウィンドウ
	///////////////////////////////////////



	//設定したリスト
	[SerializeField] GameObject _Window;
	[SerializeField] GameObject _parent;
	//ボタン本体
	[SerializeField] GameObject _CloseButton;
	[SerializeField] GameObject _SortButton;
	//ボタンのグリッド
	[SerializeField] GameObject _Line1Grid;
	[SerializeField] GameObject _Line2Grid;

	//ボタン生成用のプール
    private PathologicalGames.SpawnPool spawn_pool_;

	int _Line1SortID;
	int _Line2SortID;
	bool is_end = false;

	/// <summary>
	/// 初期化　
	/// Initialize(ソート用のリスト1 , ソート用のリスト2 , 1行目の初期値 , 2行目の初期値)
	/// </summary>
	public void Initialize(List<string> List1 , List<string> List2 , int Line1Default = 0 , int Line2Default = 0)
	{
		_Line1SortID = Line1Default;
		_Line2SortID = Line2Default;


        spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(_SortButton.name);
        spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(_SortButton.transform));


		//リスト１の登録
		int count =0;
		foreach(string line1Data in List1)
		{
			//ボタンの生成
			Transform _line1 = spawn_pool_.Spawn(_SortButton.transform);
			_line1.transform.SetParent(_Line1Grid.transform);
			_line1.transform.localScale = Vector3.one;
			//ラベルを追加
			_line1.FindChild("Label").gameObject.GetComponent<UILabel>().text = line1Data;
			// The index is copied into a per-iteration local so each closure keeps its own value.
			// Capturing count instead would give every button the final count, for example 3 with
			// three entries.
			int line1_id = count;
			EventDelegate.Set(_line1.GetComponent<UIButton>().onClick,()=>{
				_Line1SortID = line1_id;
			});
			count ++;

		}
		//リスト２の登録
		count = 0;
		foreach(string line2Data in List2)
		{
			//ボタンの生成
			Transform _line2 = spawn_pool_.Spawn(_SortButton.transform);
			_line2.transform.SetParent(_Line2Grid.transform);
			_line2.transform.localScale = Vector3.one;
			//ラベルを追加
			_line2.FindChild("Label").gameObject.GetComponent<UILabel>().text = line2Data;
			int line2_id = count;
			EventDelegate.Set(_line2.GetComponent<UIButton>().onClick,()=>{
				_Line2SortID = line2_id;
			});
			count ++;
		}

		is_end = false;

		//スクロール位置の初期化
		_Line2Grid.GetComponent<GridTop>().InitializeScroll();
	}

	/// <summary>
	/// 表示処理
	/// </summary>
	public void Show(System.Action close_env = null)
	{
		_Window.SetActive(true);
		
		//クローズボタン押したときの開始とする条件
		
		EventDelegate.Set(_CloseButton.GetComponent<UIButton>().onClick, new EventDelegate(()=>{
			// close_env runs before the closing animation starts, not after it ends.
			if(close_env != null){
				close_env();
			}
			//各自のClose時の処理
		EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished , OnScaleOutFinish);
			
			//アニメーションを生成
			_Window.GetComponent<TweenScale>().PlayReverse();
		}) );

		// EventDelegate.Set replaces the handlers already there, so repeated Show calls do not
		// stack callbacks. The close handler later swaps this one out for OnScaleOutFinish.
		EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished , OnScaleInFinish);
		
		_Window.SetActive(true);
		_Window.GetComponent<TweenScale>().PlayForward();
		
		
		is_end = false;
	}

	//終了しているか
	public bool IsEnd()
	{
		return is_end;
	}

	/// <summary>
	/// Lets the caller set the completion flag directly, for example to clear it after reading the
	/// sort IDs.
	/// </summary>
	public void SetEnd(bool flag)
	{
		is_end = flag;
	}
	
	public int GetLine1SortID()
	{
		return _Line1SortID;
	}
	
	public int GetLine2SortID()
	{
		return _Line2SortID;
	}

	/// <summary>
	/// Raises the scale in finish event.
	/// </summary>
	void OnScaleInFinish()
	{
		//イベントの初期化
		_Window.GetComponent<TweenScale>().RemoveOnFinished( new EventDelegate(OnScaleInFinish) );
		
	}
	
	/// <summary>
	/// 終了中に呼び出される
	/// </summary>
	void OnScaleOutFinish()
	{
		//イベントの初期化
		_Window.GetComponent<TweenScale>().RemoveOnFinished( new EventDelegate(OnScaleOutFinish) );
		
		//親にウィンドウをセットする
		transform.SetParent(_parent.transform, false);
		
		// The window is hidden only after the reverse scale has finished, and then completion is
		// flagged for IsEnd polling.
		_Window.SetActive(false);
		
		is_end = true;
	}

    public void ReleasePoolData()
    {
        // The name must match the one given to Create in Initialize.
        PathologicalGames.PoolManager.Pools.Destroy(_SortButton.name);
    }
}
