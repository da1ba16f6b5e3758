/*
 * Drives a three-step level-up popup for weapons, costumes and awakening, and hands each step's
 * screen to the LevelUpStepOne component on _Window. Callers store data through the Set*Data
 * methods first, then call Show. The step-one callback moves on to ShowTake2, whose confirm or
 * cancel callbacks close the window, and ShowTake3 draws results from the stored result data.
 * Closing plays the TweenScale in reverse. When that finishes, the object is reparented, the
 * window is hidden and is_end is set, and callers poll for this through isEndCheck and GetResult.
 */
using UnityEngine;
using System;
using Common;
using WebClient.Struct;

public class WeaponLevelUpCtrl : MonoBehaviour
{
	[SerializeField] private GameObject _Window;
	[SerializeField] private GameObject _CloseObj;

	/// <summary>
	/// Becomes true only after the shrink tween finishes; Show resets it.
	/// </summary>
	private bool is_end;
	private bool isSkill;
    private Transform _parent;
	private WeaponData _weaponData;
	private WeaponListData _weaponListData;
	private WeaponLvUpData _ResultWeaponData;
	private CostumeLvUpData _ResultCostumeData;
	private CostumeListData _costumeData;
	/// <summary>
	/// Set true only by a step-two confirm callback; cancelling or the free close button leave it
	/// false.
	/// </summary>
	private bool is_result;
	private LevelUpStepOne.DispState _DispType;
	private UIButton _Close;
	private int _BeforePoint;
	private int _AfterPoint;
	/// <summary>
	/// BeforePoint is Show's reinforcePoint. AfterPoint is set in ShowTake2 as BeforePoint minus
	/// the Point that step one reports, e.g. 120 held and 30 used gives 90.
	/// </summary>
	public int BeforePoint {get{return _BeforePoint;}}
	public int AfterPoint {get{return _AfterPoint;}}
	private ItemIcon icon_;
	



	/// <summary>
	/// ステップ1を表示後ボタン情報を取得
	/// </summary>
	/// <param name="reinforcePoint">現在所持している気合玉</param>
	/// <param name="skill">トルネコか否かの判断</param>
	/// <param name="env">生成ボタンを押したあとの通知</param>
	public void Show(Transform parent, LevelUpStepOne.DispState _type, int reinforcePoint, bool skill, int itemValue = 0, Action env = null)
    {
	    // Both flags are reset so that a reused controller does not report the previous run's end
	    // or result.
	    is_end = false;
	    is_result = false;
	    isSkill = skill;
		this._parent = parent;
		_DispType = _type;
		_Close = _CloseObj.GetComponent<UIButton>();
		_BeforePoint = reinforcePoint;
		_Window.SetActive(true);

		// The Weapon and Costume branches pass _weaponListData or _costumeData as they stand, so
		// SetWeaponData or SetCostumeData must be called before Show.
		if(_type == LevelUpStepOne.DispState.Weapon)
		{
			//武器
			_Window.GetComponent<LevelUpStepOne>().InitializeWeapon(_weaponListData, reinforcePoint, isSkill, ()=>{
				// Hiding the free-close button means step two can only be left through its own
				// confirm or cancel callbacks.
				_CloseObj.SetActive(false);
				ShowTake2(_Window.GetComponent<LevelUpStepOne>().LvUpNum);
			});
		}
		else if(_type == LevelUpStepOne.DispState.Costume)
		{
			//＠コスチューム
			_Window.GetComponent<LevelUpStepOne>().InitializeCostume(_costumeData, reinforcePoint, isSkill, ()=>{
				_CloseObj.SetActive(false);
				ShowTake2(_Window.GetComponent<LevelUpStepOne>().LvUpNum);
			});
		}
		else if(_type == LevelUpStepOne.DispState.Awake)
		{
			//＠覚醒
			_CloseObj.SetActive(false);
			_Window.GetComponent<LevelUpStepOne>().InitializeAwake(_weaponListData, itemValue, ()=>{
				GameSystem.instance.cri_manager.PlaySE("common_se", "select");
				OnClose();
			}, ()=>{
				GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
				_CloseObj.SetActive(false);
				ShowTake2(0);
			});
		}

		//-------------------------------------------------------
		//好きな位置で閉じられるボタンが押されたとき
		EventDelegate.Set(_Close.onClick, ()=>{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			OnClose();
			if(env != null)	env();
		});

        // The grow-finished handler is registered here; OnClose later replaces it with the
        // shrink-finished handler on the same onFinished list.
        EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished, delegate()
        {
            OnScaleInFinish();
        });
   }

	/// <summary>
	/// 最後の画面表示
	/// 
	/// </summary>
	/// <param name="beforePoint">生成する前の強化ポイント</param>
	/// <param name="afterPoint">生成後の強化ポイント</param>
	/// <param name="skill">WeaponかSkillか区別用</param>
	public void ShowTake3(int beforePoint, int afterPoint, bool skill, LevelUpStepOne.DispState _type, int ItemId = 0, int beforeItemValue = 0, int afterItemValue = 0)
	{
		// The close button is rebound to a plain close, so the env callback given to Show no
		// longer runs from here.
		EventDelegate.Set(_CloseObj.GetComponent<UIButton>().onClick, ()=>{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			OnClose();
		});

		//WeaponのLvUPだったら
		if(_type == LevelUpStepOne.DispState.Weapon)
		{
			//＠武器
			if(skill){
				//スキル生成
				_Window.GetComponent<LevelUpStepOne>().InitializeWeaponSkillStepThree(_ResultWeaponData, beforePoint, afterPoint);
			}else{
				//通常
				_Window.GetComponent<LevelUpStepOne>().InitializeWeaponStepThree(_ResultWeaponData, beforePoint, afterPoint);
			}
		}
		else if(_type == LevelUpStepOne.DispState.Costume)
		{
			//＠コスチューム
			if(skill){
				//スキル生成
				_Window.GetComponent<LevelUpStepOne>().InitializeCostumeSkillStepThree(_ResultCostumeData, beforePoint, afterPoint);
			}else{
				//通常
				_Window.GetComponent<LevelUpStepOne>().InitializeCostumeStepThree(_ResultCostumeData, beforePoint, afterPoint);
			}
		}
		else if(_type == LevelUpStepOne.DispState.Awake)
		{
			//＠覚醒
			if(!skill){
				// This uses _weaponData from SetAwakeData, not the list data used in steps one and
				// two.
				_Window.GetComponent<LevelUpStepOne>().InitializeAwakeStepThree(_weaponData, ItemId, beforeItemValue, afterItemValue);
			}
		}
	}

	/// <summary>
	/// 二つ目の表示
	/// 
	/// メモ：戻ったら使うポイントとLv増加分の保持
	///  CheckWindowが閉じられたときに
	///  使うポイントとLv増加分を解放
	/// </summary>
	private void ShowTake2(int LvUpNum)
	{
		//使った強化ポイント
		int UsePoint = _Window.GetComponent<LevelUpStepOne>().Point;

		//アフター設定
		_AfterPoint = _BeforePoint - UsePoint;

		//武器
		if(_DispType == LevelUpStepOne.DispState.Weapon)
		{
			//＠武器
			_Window.GetComponent<LevelUpStepOne>().InitializeWeaponStepTwo(_weaponListData, isSkill, UsePoint, LvUpNum, ()=>{
				// The confirm callback marks success before closing, and callers read it through
				// GetResult once isEndCheck turns true.
				is_result = true;
				OnClose();
			}, ()=>{
				OnClose();
			});
		}
			//コスチューム
		else if(_DispType == LevelUpStepOne.DispState.Costume)
		{
			//＠コスチューム
			_Window.GetComponent<LevelUpStepOne>().InitializeCostumeStepTwo(_costumeData, isSkill, UsePoint, ()=>{
				is_result = true;
				OnClose();
			}, ()=>{
				OnClose();
			});
		}
		else if(_DispType == LevelUpStepOne.DispState.Awake)
		{
			//＠覚醒
			_Window.GetComponent<LevelUpStepOne>().InitializeAwakeStepTwo(_weaponListData, ()=>{
				is_result = true;
				OnClose();
			}, ()=>{
				OnClose();
			});
		}
	}
	/// <summary>
	/// LevelUpStepOneをInitializeするデータを保持しておく
	/// </summary>
	public void SetWeaponData(WebClient.Struct.WeaponListData data){
		// This reference is used by Show and ShowTake2 for both the Weapon and the Awake paths.
		_weaponListData = data;
	}
	/// <summary>
	/// LevelUpStepThree１で使うデータを設定しておく
	/// </summary>
	public void SetResultWeaponData(WebClient.Struct.WeaponLvUpData data){
		_ResultWeaponData = data;
	}
	/// <summary>
	/// コスチュームLevelUpStepThree１で使うデータを設定しておく
	/// </summary>
	public void SetResultCostumeData(WebClient.Struct.CostumeLvUpData data){
		_ResultCostumeData = data;
	}
	/// <summary>
	/// Costumeをセット
	/// </summary>
	public void SetCostumeData(WebClient.Struct.CostumeListData data){
		_costumeData = data;
	}
	/// <summary>
	/// 覚醒データをセット
	/// </summary>
	public void SetAwakeData(WebClient.Struct.WeaponData data){
		_weaponData = data;
	}

	/// <summary>
	/// 終了しているか否か
	/// </summary>
	public bool isEndCheck()
    {
		return is_end;
    }
	/// <summary>
	/// 生成に成功したか否か
	/// 
	/// ただし、タッチ封じられていると使えない
	/// 現在は使える
	/// </summary>
	public bool GetResult(){
		return is_result;
	}

	/// <summary>
	/// 武器レベルを何ＬｖＵＰさせたいか
	/// LevelUpStepTwoで設定した数値を参照する
	/// </summary>
	public int LvUpNum(){
		// The value is read live from the step window, so it reflects whatever the step screens
		// last set.
		return _Window.GetComponent<LevelUpStepOne>().LvUpNum;
	}

	/// <summary>
	/// 終わるための処理
	/// </summary>
	private void OnClose()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        //スケールを小さくしていく
        EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished, delegate()
        {
            OnScaleOutFinish();
        });
		_Window.GetComponent<TweenScale>().PlayReverse();
	}

    /// <summary>
    /// 拡大終了通知
    /// </summary>
    private void OnScaleInFinish()
    {
        // The handler is removed by building a new EventDelegate for the same method.
        _Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleInFinish));
    }

    /// <summary>
    /// 縮小終了通知
    /// </summary>
    private void OnScaleOutFinish()
    {
        _Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleOutFinish));

        //自分自身を親に戻す
        transform.SetParent(_parent, false);

        //----------------------------------------
        //終了
        _Window.SetActive(false);
        // This is set last, so a poller sees the end only after the window is hidden and
        // reparented.
        is_end = true;
    }
}
