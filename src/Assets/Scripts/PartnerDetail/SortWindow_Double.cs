/*
 * Works like SortWindow1, but each spawned button is kept with its index in a SortData list per
 * row. The chosen button in a row is shown greyed and unclickable, while the rest of that row is
 * restored. A second-row default of -1 means nothing is selected yet. The pool name can be passed
 * in and falls back to the button prefab's name. ReleasePoolData despawns every tracked button,
 * clears the grids and lists, then destroys the pool by that stored name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortWindow_Double : MonoBehaviour {

	/// <summary>
	/// Pairs a spawned button with its zero-based position in its source list. That position
	/// becomes the row's sort ID when the button is clicked.
	/// </summary>
	private class SortData
	{			public Transform	l_trans;
				public int sort_id;
					}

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
	/// Stored so that ReleasePoolData destroys the same pool that Initialize created.
	/// </summary>
	string button_name = string.Empty;//プールの名前

	
	List<SortData> List1Trans = new List<SortData>();
	List<SortData> List2Trans = new List<SortData>();



	/// <summary>
	/// 初期化　
	/// Initialize(ソート用のリスト1 , ソート用のリスト2 , 1行目の初期値 , 未設定の場合は-1(数字のみ可) , プール名)
	/// </summary>
	public void Initialize(List<string> List1 , List<string> List2 , int Line1Default = 0 , int Line2Default = -1,string btn_name = "")
	{
		_Line1SortID = Line1Default;
		_Line2SortID = Line2Default;

		// A null or empty name falls back to the sort button prefab's name.
		if(btn_name == string.Empty || btn_name == null ){btn_name = _SortButton.name;}
		button_name = btn_name;
        spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(button_name);
        spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(_SortButton.transform));
		
		//リスト１の登録
		int count =0;
		foreach(string line1Data in List1)
		{
			// A new SortData is made each iteration, so each click closure captures its own entry.
			SortData _sortData = new SortData();
			//ボタンの生成
			_sortData.l_trans = spawn_pool_.Spawn(_SortButton.transform);
			_sortData.l_trans.transform.SetParent(_Line1Grid.transform);
			_sortData.l_trans.transform.localScale = Vector3.one;
			//ラベルを追加
			_sortData.l_trans.FindChild("Label").gameObject.GetComponent<UILabel>().text = line1Data;
			_sortData.sort_id = count;
			count ++;
			
			// The click stores the ID, restores every button in row 1, then greys the clicked one.
			// For example, clicking index 2 after index 0 re-enables 0 and disables 2.
			EventDelegate.Set(_sortData.l_trans.GetComponent<UIButton>().onClick,() =>{
				SetLine1SortID(_sortData);
				foreach(SortData _trans in List1Trans){
					ResetButtonSetting(_trans);
				}
				
				
				ButtonSetting(_sortData);
				
			});
			List1Trans.Add(_sortData);
		}
		//リスト２の登録
		count = 0;
		foreach(string line2Data in List2)
		{
			SortData _sortData = new SortData();
			//ボタンの生成
			_sortData.l_trans = spawn_pool_.Spawn(_SortButton.transform);
			_sortData.l_trans.transform.SetParent(_Line2Grid.transform);
			_sortData.l_trans.transform.localScale = Vector3.one;
			//ラベルを追加
			_sortData.l_trans.FindChild("Label").gameObject.GetComponent<UILabel>().text = line2Data;
			_sortData.sort_id = count;
			count ++;
			
			// This works the same way, but only List2Trans is reset, so the selection in row 1 is
			// untouched.
			EventDelegate.Set(_sortData.l_trans.GetComponent<UIButton>().onClick ,()=>{
				SetLine2SortID(_sortData);
				foreach(SortData _trans in List2Trans){
					ResetButtonSetting(_trans);
				}
				ButtonSetting(_sortData);
				
							});
			List2Trans.Add(_sortData);
		}
		
		// The default IDs are stored, but no button is greyed until it is clicked.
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
		_Line1Grid.GetComponent<UIGrid>().enabled = true;
		_Line2Grid.GetComponent<UIGrid>().enabled = true;
		
		
		//クローズボタン押したときの開始とする条件
		
		EventDelegate.Set(_CloseButton.GetComponent<UIButton>().onClick, new EventDelegate(()=>{
			if(close_env != null){
				close_env();
			}
			//各自のClose時の処理
		EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished , OnScaleOutFinish);
			
			//アニメーションを生成
			_Window.GetComponent<TweenScale>().PlayReverse();
		}) );

		// The close handler above later replaces this callback with OnScaleOutFinish for the
		// reverse tween.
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

    public void ReleasePoolData()
    {
		foreach(SortData data in List1Trans){

			// Each tracked button is despawned first, and DestroyChildren then removes anything
			// still under the grids.
			spawn_pool_.Despawn(data.l_trans);
		}
		
		foreach(SortData data in List2Trans){		
			spawn_pool_.Despawn(data.l_trans);	
		}
		
		NGUITools.DestroyChildren(_Line1Grid.transform);
		NGUITools.DestroyChildren(_Line2Grid.transform);	
		
		// The lists are cleared so a later Initialize starts with empty rows instead of despawned
		// transforms.
		List1Trans.Clear();
		List2Trans.Clear();	
		

        // Uses the name stored by Initialize, which may be a custom one rather than the prefab's
        // name.
        PathologicalGames.PoolManager.Pools.Destroy(button_name);
    }
    /// <summary>
    /// Raises the scale in finish event.
    /// </summary>
    void OnScaleInFinish()
    {
        //イベントの初期化
        _Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleInFinish));

    }

    /// <summary>
    /// 終了中に呼び出される
    /// </summary>
    void OnScaleOutFinish()
    {

        //イベントの初期化
        _Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleOutFinish));

        //親にウィンドウをセットする
        transform.SetParent(_parent.transform, false);

        _Window.SetActive(false);

        is_end = true;
    }

	/// <summary>
	/// Greys the sprite and every button state colour to 0.5 so hover and press do not change its
	/// look. Disabling the button and its collider stops the selected entry from being clicked
	/// again.
	/// </summary>
	void ButtonSetting(SortData trans)
	{
		ResetButtonSetting(trans);
		trans.l_trans.GetComponent<UISprite>().color = new Color(0.5f,0.5f,0.5f);
		trans.l_trans.GetComponent<UIButton>().defaultColor = new Color(0.5f,0.5f,0.5f);
		trans.l_trans.GetComponent<UIButton>().disabledColor = new Color(0.5f,0.5f,0.5f);
		trans.l_trans.GetComponent<UIButton>().pressed = new Color(0.5f,0.5f,0.5f);
		trans.l_trans.GetComponent<UIButton>().hover = new Color(0.5f,0.5f,0.5f);						
		trans.l_trans.GetComponent<UIButton>().enabled = false;						
		trans.l_trans.GetComponent<Collider>().enabled = false;
	}
	/// <summary>
	/// Restores white in every state and re-enables input. Each click applies this to all buttons
	/// in the row before greying the new pick.
	/// </summary>
	void ResetButtonSetting(SortData trans)
	{
		trans.l_trans.GetComponent<UISprite>().color = new Color(1,1,1);
		trans.l_trans.GetComponent<UIButton>().defaultColor = new Color(1,1,1);
		trans.l_trans.GetComponent<UIButton>().disabledColor = new Color(1,1,1);
		trans.l_trans.GetComponent<UIButton>().pressed = new Color(1,1,1);
		trans.l_trans.GetComponent<UIButton>().hover = new Color(1,1,1);						
		trans.l_trans.GetComponent<UIButton>().enabled = true;						
		trans.l_trans.GetComponent<Collider>().enabled = true;
	}

	void SetLine1SortID(SortData _data)
	{
		_Line1SortID = _data.sort_id;
	}

	void SetLine2SortID(SortData _data)
	{

		_Line2SortID = _data.sort_id;
	}
}
