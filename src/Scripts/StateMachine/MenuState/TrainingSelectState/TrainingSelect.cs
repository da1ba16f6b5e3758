/*
 * Parent of the training-select screen. At Start it instantiates every sub-state prefab under
 * _Root, registers them in a SubStateData, then hands itself and that data to TrainingSelectState
 * and shows it. Through that reference it shares the character list and chosen id, loads the
 * background and model, places the model, drives the view camera's LookatTargetViewMode, toggles
 * loading and tutorial objects, and plays sounds and the level-up effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using PartnerDetailEffect;
using TrainingSelect_Common;
using WebClient.Struct;

/// <summary>
/// 修業選択シーンのステートマシン
/// 各 TrainingSelect_* のサブステートマシンの親(シーンの 3D モデル・カメラ・背景・チュートリアルを持つ)
/// </summary>
public class TrainingSelect : StateMachineBase<TrainingSelect>
{
	/// <summary>
	/// チュートリアルの段階
	/// </summary>
	public enum TutorialStep
	{
		MemberList_1,
		MemberList_2,
		MemberList_3,
		Present_1,
		TrainingSelect_2,
	}

	/// <summary>
	/// 素材用のキャラクター(キャラクター一覧からは除く)
	/// </summary>
	public const int MaterialCharaId = 25;

	/// <summary>
	/// This list and CharaId are static, so they outlive this object. GetCharacterData(int) and
	/// ModelLoad both search the list, so it must be set before either is called.
	/// </summary>
	public static List<Character> CharacterData = null;
	// 選んでいるキャラクター(選ぶまでは最初のキャラクター)
	public static int CharaId = 1;

	public CharaDetailModel _CharaDetailModel;

	private SubStateData state_data_ = new SubStateData();
	private List<GameObject> obj_list_ = new List<GameObject>();
	/// <summary>
	/// Filled only through SetEnableCharacterData, and null until then.
	/// </summary>
	private List<Character> enable_character_data_ = null;
	private GameObject view_camera_ = null;
	/// <summary>
	/// Starts at the first tutorial step. Only SetTutorialNo changes it.
	/// </summary>
	private TutorialStep tutorial_no_ = TutorialStep.MemberList_1;

	// 各サブステートのプレハブ
	[SerializeField] private List<GameObject> _PrefabList = new List<GameObject>();
	[SerializeField] private Transform _Root;
	[SerializeField] private GameObject _3DRoot;
	[SerializeField] private GameObject _BGTexture;
	[SerializeField] private GameObject _CharaViewBGTexture;
	[SerializeField] private LevelUpEffect _EffectRoot;
	[SerializeField] private GameObject _LoadingObj;
	[SerializeField] private GameObject _TutorialObj;

	/// <summary>
	/// サブステートの一覧
	/// </summary>
	public SubStateData SubMainStateData { get { return state_data_; } }

	/// <summary>
	/// 次に開くサブステート / 戻り先のサブステート
	/// </summary>
	public SubStateData.TrnType NextState { get; set; }
	public SubStateData.TrnType BackState { get; set; }

	/// <summary>
	/// 強化対象の武器 / 衣装
	/// </summary>
	public WeaponListData WeaponList { get; set; }
	public CostumeListData CostumeList { get; set; }

	public int skillTargetId { get; set; }

	public List<Character> GetCharacterData()
	{
		return CharacterData;
	}

	public void SetCharacterData( List<Character> data )
	{
		CharacterData = data;
	}

	public Character GetCharacterData( int chara_id )
	{
		// Returns null when no character has that id, whereas ModelLoad throws through First in
		// the same case.
		return CharacterData.FirstOrDefault( p => p.characterId == chara_id );
	}

	public List<Character> GetEnableCharacterData()
	{
		return enable_character_data_;
	}

	public void SetEnableCharacterData( List<Character> data )
	{
		enable_character_data_ = data;
	}

	public int GetCharacterId()
	{
		return CharaId;
	}

	public void SetCharacterId( int chara_id )
	{
		CharaId = chara_id;
	}

	#region チュートリアル
	public bool isTutorial()
	{
		return GameSystem.instance.user_parameter_.user_data_.isTutorial();
	}

	/// <summary>
	/// チュートリアル用の表示(チュートリアル中でなければ null)
	/// </summary>
	public GameObject GetTutorialData()
	{
		return isTutorial() ? _TutorialObj : null;
	}

	public TutorialStep GetTutorialNo()
	{
		return tutorial_no_;
	}

	public void SetTutorialNo( TutorialStep step )
	{
		tutorial_no_ = step;
	}
	#endregion

	/// <summary>
	/// ローディング表示の切り替え
	/// </summary>
	public void LoadingObjEnable( bool flag )
	{
		_LoadingObj.SetActive( flag );
	}

	/// <summary>
	/// 背景をロードする
	/// </summary>
	public void BGLoad( string bg_name, Action end_action )
	{
		_BGTexture.GetComponent<BgLoader>().loadBg( bg_name, end_action );
	}

	/// <summary>
	/// キャラクターのモデルを装備中の衣装で読み込む
	/// </summary>
	public void ModelLoad( int chara_id, Action end_action )
	{
		// Throws when chara_id is not in CharacterData. The character's equipped costumeId selects
		// modelBody and modelHead, and the master character supplies alphabetName.
		Character character = CharacterData.First( p => p.characterId == chara_id );
		MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[character.costumeId];
		string alpha = GameSystem.instance.master_data_service.masterCharacters[chara_id].alphabetName;
		_CharaDetailModel.Initialize( alpha, costume.modelBody, costume.modelHead, end_action );
	}

	#region キャラクター配置
	public void CenterStandingCharacter()
	{
		StandingCharacter( 0.0f );
	}

	/// <summary>
	/// 右寄せに立たせる(校章の画面はモデルを読まずに開くので、立っていなければ読み込む)
	/// </summary>
	public void RightStandingCharacter()
	{
		// A null CharaCtr is taken to mean no model has been loaded. The load starts with no
		// completion callback, and positioning runs straight after the call.
		if( _CharaDetailModel.CharaCtr == null )
		{
			ModelLoad( CharaId, null );
		}
		// -0.54 is the right-hand x, the same value WeaponDefaultMove uses.
		StandingCharacter( -0.54f );
	}

	/// <summary>
	/// 武器モデルの通常位置(右寄せ)
	/// </summary>
	public void WeaponDefaultMove()
	{
		StandingCharacter( -0.54f );
	}

	/// <summary>
	/// 武器モデルを中央へ(強化演出)
	/// </summary>
	public void WeaponCenterMove()
	{
		StandingCharacter( 0.0f );
	}

	/// <summary>
	/// Places the model at x, with y taken from the master characterHeightType: 4 gives 0, 0 gives
	/// 0.5 and any other value gives 0.36. Rotation is reset to identity and scale to one. Does
	/// nothing when the model or the master record for CharaId is null.
	/// </summary>
	private void StandingCharacter( float x )
	{
		if( null != _CharaDetailModel && GameSystem.instance.master_data_service.masterCharacters[CharaId] != null )
		{
			MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[CharaId];
			if( data.characterHeightType == 4 )
			{
				_CharaDetailModel.SetPosition( new Vector3( x, 0.0f, 0.0f ) );
			}
			else if( data.characterHeightType == 0 )
			{
				_CharaDetailModel.SetPosition( new Vector3( x, 0.5f, 0.0f ) );
			}
			else
			{
				_CharaDetailModel.SetPosition( new Vector3( x, 0.36f, 0.0f ) );
			}
			_CharaDetailModel.SetRotation( Quaternion.Euler( 0.0f, 0.0f, 0.0f ) );
			_CharaDetailModel.SetScale( new Vector3( 1.0f, 1.0f, 1.0f ) );
		}
	}
	#endregion

	#region カメラ
	public void CaracterCameraRotate( Quaternion qua )
	{
		view_camera_.transform.localRotation = qua;
	}

	/// <summary>
	/// Turns the camera's LookatTargetViewMode component on or off.
	/// </summary>
	public void TapControll( bool flag )
	{
		ViewMode.enabled = flag;
	}

	public void TapReset()
	{
		ViewMode.Reset();
	}

	/// <summary>
	/// After this call exactly one of the two backgrounds is active.
	/// </summary>
	public void isEnableCharaViewBG( bool flag )
	{
		_BGTexture.SetActive( !flag );
		_CharaViewBGTexture.SetActive( flag );
	}

	/// <summary>
	/// Looked up on every access, so view_camera_ must already have been set by Start.
	/// </summary>
	private LookatTargetViewMode ViewMode { get { return view_camera_.GetComponent<LookatTargetViewMode>(); } }

	public void SetCharaViewMode( bool flag ) { ViewMode.isCharaViewMode = flag; }
	public void SetCharaViewZoomNearMax( float value ) { ViewMode.zoomNearMax = value; }
	public float GetCharaViewZoomNearMax() { return ViewMode.zoomNearMax; }
	public void SetCharaViewZoomFarMax( float value ) { ViewMode.zoomFarMax = value; }
	public float GetCharaViewZoomFarMax() { return ViewMode.zoomFarMax; }
	public void SetCharaViewXRotateMax( float value ) { ViewMode.XRotateMax = value; }
	public float GetCharaViewXRotateMax() { return ViewMode.XRotateMax; }
	public void SetCharaViewRotateRate( float value ) { ViewMode.rotateRate = value; }
	public float GetCharaViewRotateRate() { return ViewMode.rotateRate; }
	public void SetCharaViewCameraEularMin( Vector2 value ) { ViewMode.cameraEularMin = value; }
	public Vector2 GetCharaViewCameraEularMin() { return ViewMode.cameraEularMin; }
	public void SetCharaViewCameraEularMax( Vector2 value ) { ViewMode.cameraEularMax = value; }
	public Vector2 GetCharaViewCameraEularMax() { return ViewMode.cameraEularMax; }
	#endregion

	public void BackSE()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
	}

	public void SelectSE()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
	}

	#region レベルアップ演出
	public void LevelUpEffectInit()
	{
		_EffectRoot.Initialize();
	}

	public void LevelUpEffectPlay()
	{
		_EffectRoot.Play();
	}

	/// <summary>
	/// Forwards to the effect's own end check, for polling after LevelUpEffectPlay.
	/// </summary>
	public bool LevelUpEffectIsEnd()
	{
		return _EffectRoot.isEnd();
	}
	#endregion

	protected override void Start()
	{
		// 各サブステートのプレハブを作る
		_PrefabList.ForEach( ( c ) =>
		{
			// Each copy is parented to _Root, then reset to local position zero and scale one, so
			// it sits at the root's origin whatever the prefab's saved transform.
			GameObject obj = Instantiate( c ) as GameObject;
			obj.transform.SetParent( _Root );
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj_list_.Add( obj );
		} );
		// GetObjectState below picks the TrainingSelectState out of these objects.
		state_data_.SetObjectList( obj_list_ );

		_CharaDetailModel = _3DRoot.GetComponent<CharaDetailModel>();
		// _3DRoot must have a Cameras/ViewCamera child. If either is missing, the chained call
		// fails here.
		view_camera_ = _3DRoot.transform.FindChild( "Cameras" ).FindChild( "ViewCamera" ).gameObject;

		// 修業選択から始める
		TrainingSelect_TrainingSelect.TrainingSelectState state = state_data_.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>();
		// The state receives this machine and the shared SubStateData before Show is called.
		state.SetMainState( this );
		state.SetSubStateData( state_data_ );
		state.Show();
	}
}
