/*
 * Drives the partner detail screen as a state machine. Start instantiates every prefab in
 * _PrefabList under _Root and hands that object list to a shared SubStateData. It then finds the
 * model and the view camera under _3DRoot. When the courtyard background finishes loading, it
 * activates and shows the CharaDetailState found among those objects. The character list and id
 * are static, so they outlive any one screen instance. The remaining methods are thin helpers that
 * states call to place the model, drive the camera controllers, swap backgrounds, play sounds and
 * run the level-up effect.
 */
using System.Collections.Generic;

using UnityEngine;

using CharaDetail;
using PartnerDetailEffect;
using WebClient.Struct;



public class 		PartnerDetail : StateMachineBase<PartnerDetail>
{


	/// <summary>
	/// These are static, so they are shared by every PartnerDetail and persist after the object is
	/// destroyed.
	/// </summary>
	public static List<Character> 	CharacterData = null;
	public static int 				CharaId 		= 0;

	public CharaDetailModel 		_CharaDetailModel;

	private SubStateData 					state_data_  = new SubStateData();
	private List<GameObject> 				obj_list_    = new List<GameObject>();
	// 各ステートで使用するプレハブのデータ
	[SerializeField] private List<GameObject> 	_PrefabList 	= new List<GameObject>();

	private GameObject 						_ViewCamera 	= null;
	private int 							_SkillTargetId 	= 0;
	[SerializeField] private GameObject 	_CharaViewBGTexture;
	[SerializeField] private GameObject 	_BGTexture;


	[SerializeField] private Transform						_Root;
	[SerializeField] private GameObject						_3DRoot;
	[SerializeField] private LevelUpEffect					_EffectRoot;


	public SubStateData SubMainStateData{ get{return state_data_; } }

	public int skillTargetId{ get{ return _SkillTargetId; } set{ _SkillTargetId = value; } }


	public List<Character> GetCharacterData()
	{
		return CharacterData;
	}
	
	public int GetCharacterId()
	{
		return CharaId;
	}
	
	public void SetCharacterId( int NewCharaId )
	{
		CharaId = NewCharaId;
	}
	

	public void CaracterCameraRotate( Quaternion qua )
	{
		_ViewCamera.transform.localRotation = qua;
	}

	public void RightStandingCharacter()
	{
		if( null != _CharaDetailModel )
		{
			// The height type picks the vertical offset: type 4 gives y 0, type 0 gives y 0.5, and
			// any other type gives 0.36. x stays at -0.54 and the model is turned 7 degrees about
			// Y.
			MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[CharaId];
			
			if     ( data.characterHeightType == 4 ){
				_CharaDetailModel.SetPosition( new Vector3( -0.54f, 0.0f, 0.0f  ) );
			}else if( data.characterHeightType == 0 ){
				_CharaDetailModel.SetPosition( new Vector3( -0.54f, 0.5f, 0.0f  ) );
			}else{
				_CharaDetailModel.SetPosition( new Vector3( -0.54f, 0.36f, 0.0f ) );
			}
			
			_CharaDetailModel.SetRotation( Quaternion.Euler( 0.0f, 7.0f, 0.0f ) );
			_CharaDetailModel.SetScale   ( new Vector3( 1.0f, 1.0f, 1.0f ) );
		}

	}

	public void CenterStandingCharacter()
	{
	
		if( null != _CharaDetailModel )
		{
			// Uses the same height table as RightStandingCharacter, but at x 0 and with no
			// rotation.
			MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[CharaId];
			
			
			if     ( data.characterHeightType == 4 ){
				_CharaDetailModel.SetPosition( new Vector3( 0.0f, 0.0f, 0.0f  ) );
			}else if( data.characterHeightType == 0 ){
				_CharaDetailModel.SetPosition( new Vector3( 0.0f, 0.5f, 0.0f  ) );
			}else{
				_CharaDetailModel.SetPosition( new Vector3( 0.0f, 0.36f, 0.0f ) );
			}
			
			_CharaDetailModel.SetRotation( Quaternion.Euler( 0.0f, 0.0f, 0.0f ) );
			_CharaDetailModel.SetScale   ( new Vector3( 1.0f, 1.0f, 1.0f ) );
			
		
		}
	}

	public void TapControll( bool flag )
	{
		// _ViewCamera is assigned only in Start, so the camera helpers fail if they are called
		// before it.
		_ViewCamera.GetComponent<LookatTargetViewMode>().enabled = flag;

	}
	

	public void TapReset()
	{
		_ViewCamera.GetComponent<LookatTargetViewMode>().Reset();
	}

	public int FlickData()
	{
		return _ViewCamera.GetComponent<ViewController>().GetFlickData();
	}
	public void ResetFlickData()
	{
		_ViewCamera.GetComponent<ViewController>().SetFlick( 0 );
	}

	public Transform GetCameraTransform()
	{
		// Transform.FindChild returns null if the camera has no child named "Root".
		return _ViewCamera.transform.FindChild( "Root" );
	}
	public void ViewControllerEnable( bool in_flag )
	{
		_ViewCamera.GetComponent<ViewController>().enabled = in_flag;

	}

	public void isEnableCharaViewBG(bool flag)
	{
			// Afterwards exactly one of the two backgrounds is active.
			if( flag ){
					_BGTexture.SetActive(false);
					_CharaViewBGTexture.SetActive(true);
			}else{
					_BGTexture.SetActive(true);
					_CharaViewBGTexture.SetActive(false);
	}
	}
	public void BackSE()
	{
		// Plays the common "select" cue. SelectSE below plays "cancel".
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
	}
	public void SelectSE()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
	}
	

	/// <summary>
	/// レベルアップ演出の初期化
	/// </summary>
	public void LevelUpEffectInit()
	{
		// Must run before LevelUpEffectPlay, because Initialize creates the objects that Play
		// activates.
		_EffectRoot.Initialize();
	}
	
	/// <summary>
	/// レベルアップ演出の再生
	/// </summary>
	public void LevelUpEffectPlay()
	{
		_EffectRoot.Play();
	}
	
	/// <summary>
	/// レベルアップ演出の終了判定
	/// </summary>
	public bool LevelUpEffectIsEnd()
	{
		return _EffectRoot.isEnd();
	}
	
	
	/// <summary>
	/// ステートを取得.
	/// 同一クラス内でアクセスする場合に使用.
	/// </summary>
	public T GetState<T>() 
	{
		// Returns the component from the last object in obj_list_ that has one, or default(T) when
		// none does. obj_list_ is empty until Start has run.
		T ret = default(T);
		
		obj_list_.ForEach (
			(d) => { 
			if( null != d.GetComponent< T >() )
			{
					ret = d.GetComponent< T >(); 
				}
			}
			) ;
		
		return ret;
	}
	
	protected override void Start()
	{

		// プレハブ作成
		_PrefabList.ForEach (
			(c) => {
				GameObject obj = Instantiate(c) as GameObject;
				obj.transform.SetParent( _Root );
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale    = Vector3.one;
				// Objects are stored in _PrefabList order, and this list is what GetState
				// searches.
				obj_list_.Add( obj ); 
			} 
			); 
		
		// ステートデータの設定
		state_data_.SetObjectList( obj_list_ );
		
		//ViewCamera取得
		
		_CharaDetailModel  = _3DRoot.GetComponent<CharaDetailModel>();
		var viewParent = _3DRoot.transform.FindChild("Cameras").gameObject;	
		_ViewCamera    = viewParent.transform.FindChild("ViewCamera").gameObject;

        // The state starts from the load callback, so CharaDetailState stays inactive until the
        // background has loaded. GetState returns null if no prefab carries that component.
        _BGTexture             .GetComponent<BgLoader>().loadBg("bg_courtyard", () =>  
        {
		// 背景読み込み後にCharaDetailStateを開始する
		var state = GetState<CharaDetailState> ();
		state.SetMainStateMachine( this );
		state.SetSubStateData( state_data_ );
		state.gameObject.SetActive( true );
		// ステートのスタート
		state.Show();
        });

		
		

	}


}
