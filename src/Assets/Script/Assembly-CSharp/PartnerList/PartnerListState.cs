/*
 * Runs the partner list scene as a state machine. It starts the BGM and the background load,
 * requests the character list, and builds the icon screen once both are done. It then moves
 * between the partner list and the party edit screen. The static PartnerParam._PartnerScene
 * chooses which screen the initialize state opens, and each display state polls its screen's end
 * flag to go back through PartnerListInitializeState.
 */
using UnityEngine;
using StateMachine;
using System.Collections.Generic;
using System.Linq;

namespace PartnerList{
//****************************
// 転換ボタンを押したらこのクラスから始まる
// 最初はトップメニュー画面のキャラ一覧
//****************************
public class PartnerListState : StateMachineBase<PartnerListState>
{
    #region メソッド
    /**
      * 初期化
      */
	protected override void Start()
	{

		GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
		// Cleared before the load starts so PartnerListAPILoadState waits for this callback.
		is_BgLoad = false;
		this._BGLoader.loadBg("bg_courtyard", 
		    () => 
		    { 
		    	is_BgLoad = true;
		    }
		);

		SetState<PartnerListAPILoadState>();
		base.Start();
	}

	/**
	 * 更新
	 */
	protected override void Update()
	{
		base.Update();
	}

	/**
	 * 破棄
	 */
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
    #endregion
	#region 内部クラス

    #region メソッド(APIデータ読み込み)
	public class PartnerListAPILoadState : StateBase<PartnerListState>
	{
		private bool is_success;
		public override void OnEnter()
		{
			// Reset on every entry, including re-entry after a retry, so OnUpdate waits for a
			// fresh response.
			this.is_success = false;
			new WebClient.API.characterListAPI()
			{
				success_handler = Success,
				failure_handler = Error,
			}.Request();
			this.state_machine_._LoadingObj.SetActive(true);
		}

		public override void OnUpdate ()
		{
			// Both the API response and the background must be ready, in either order, before the
			// icons are built.
			if(this.is_success && this.state_machine_.is_BgLoad)
			{
				this.state_machine_.SetState<PartnerListPrefabLoadState>();
			}
			base.OnUpdate ();
		}

		// 通信成功時のコールバック
		private void  Success( WebClient.API.characterListRespons response  )
		{
			this.state_machine_._CharacterData = new List<WebClient.Struct.Character>();

			// Drops every entry whose characterId is 25 before the list reaches the screens.
			this.state_machine_._CharacterData = response.response.Where(p=> p.characterId != 25).ToList();
			//アリスは表示させない

			Debug.Log(response.response);

			if( this.state_machine_._LoadingObj != null )
			{
				this.state_machine_._LoadingObj.SetActive(false);
			}

			is_success = true;
		}

		// エラー時のコールバック
		private void Error( WebClient.API.ErrorClass responce )
		{
			// On failure, hides the global loading indicator and turns input back on so the error
			// window can be answered; the answer comes back through ErrorState.
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.error_window.Open(responce, true, false,ErrorState);
		}
		// レスポンス  リトライ再開処理
		private void ErrorState(bool result)
		{
			// True enters this state again and so sends the request again; false leaves for the
			// home menu.
			if(result)
			{
				this.state_machine_.SetState<PartnerListAPILoadState>();
			}
			else
			{
				GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
			}
		}        
    #endregion
	}
	public class PartnerListAnimationState : StateBase<PartnerListState>
	{
		/// <summary>
		/// Shows the top screen that matches the current PartnerParam scene.
		/// </summary>
		public override void OnEnter ()
		{
			if (PartnerParam._PartnerScene == PartnerParam.PartnerScene.PartnerList)
			{
				this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().ShowUI();
			}
			else
			{
				this.state_machine_.PartyEditTop.GetComponent<PartyEditTop>().ShowUI();
			}
		}
	}

    #region メソッド(初期化ステート)
	public class PartnerListInitializeState : StateBase<PartnerListState>
	{
		public override void OnEnter()
		{
			// Activates the chosen top object and moves straight on to its display state, so this
			// state lasts only for that switch.
			if( PartnerParam._PartnerScene == PartnerParam.PartnerScene.PartnerList )
			{
				this.state_machine_.PartnerListTop.SetActive(true);
				this.state_machine_.SetState<PartnerListState.PartnerListListDispState>();

			}
			else
			{
				this.state_machine_.PartyEditTop.SetActive(true);
				this.state_machine_.SetState<PartnerListState.PartnerListPartyEditDispState>();
			}
		}

		/// <summary>
		/// Runs when leaving for a display state; on the list path it turns the buttons back on,
		/// since BackScene, GotoPartyEdit and icon taps disable them.
		/// </summary>
		public override void OnExit()
		{
			if (PartnerParam._PartnerScene == PartnerParam.PartnerScene.PartnerList)
			{
				this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().AllButtonActive(true);
				this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().ShowUI();
			}
			else
			{
				this.state_machine_.PartyEditTop.GetComponent<PartyEditTop>().ShowUI();
			}
		}


	}
    #endregion

    #region メソッド(仲間一覧)
	/**
	 * 仲間一覧
	 */
	public class PartnerListListDispState : StateBase<PartnerListState>
	{
		public PartnerListListDispState()
		{

		}

		public override void OnEnter()
		{
			Debug.Log("PartnerListListDispState");
			GameSystem.instance.scene_manager.StartScene(null);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			// Set by CharaInfoTop.GotoPartyEdit, which also switched PartnerParam to PartyEditTop,
			// so the initialize state opens party editing.
			if( this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().IsEndCheck() )
			{
				this.state_machine_.SetState<PartnerListState.PartnerListInitializeState>();
			}

			// Checked every frame; once an icon tap has started the detail scene, the top buttons
			// are kept disabled.
			if (this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().GetInfoWindow.isNext) 
			{
				this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().AllButtonActive(false);
			}
		}

		public override void OnExit ()
		{
			// The list stays visible while the scene value is still PartnerList; only a move to
			// party editing hides it.
			if( PartnerParam._PartnerScene == PartnerParam.PartnerScene.PartnerList )
			{
				
			}
			else
			{
				this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().HideUI();
			}
		}

	}
    #endregion

    #region 
	public class PartnerListPartyEditDispState : StateBase<PartnerListState>
	{
		public override void OnEnter ()
		{
			Debug.Log("PartnerListPartyEditDispState");
			// The party screen's unlock rules use the count of enabled characters gathered when
			// the icons were placed.
			this.state_machine_.PartyEditTop.GetComponent<PartyEditTop>().Initialize(this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().GetInfoWindow.CharaNum);
			GameSystem.instance.scene_manager.StartScene(null);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();

			// Set by PartyEditTop.GotoPartnerList.
			if( this.state_machine_.PartyEditTop.GetComponent<PartyEditTop>().IsEndCheck() )
			{
				this.state_machine_.SetState<PartnerListState.PartnerListInitializeState>();
			}
		}

		public override void OnExit ()
		{
			// After GotoPartnerList the party screen is hidden; otherwise the list top is hidden.
			if (PartnerParam._PartnerScene == PartnerParam.PartnerScene.PartnerList) 
			{
				this.state_machine_.PartyEditTop.GetComponent<PartyEditTop>().HideUI();
			} 
			else
			{
				this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().HideUI();
			}
		}
	}
    #endregion

    #region メソッド(プレハブ読み込み)
	public class PartnerListPrefabLoadState : StateBase<PartnerListState>
	{
		public override void OnEnter ()
		{
                // The list top is activated and filled whatever PartnerParam holds; the party edit
                // screen later reads CharaNum from it.
                this.state_machine_.PartnerListTop.SetActive(true);
                this.state_machine_.PartnerListTop.GetComponent<CharaInfoTop>().SetFaceData( this.state_machine_._CharacterData );
                GameSystem.instance.scene_manager.StartScene(null);
                this.state_machine_.SetState<PartnerListState.PartnerListInitializeState>();
		}
	}
    
    #endregion
	#endregion

    #region 非公開変数
	
    [SerializeField]
    private GameObject		PartnerListTop;

    [SerializeField]
    private GameObject		PartyEditTop;

    [SerializeField]
    private GameObject                    _LoadingObj;         //!< ロード中画面

    [SerializeField]
    private BgLoader                     _BGLoader;

    private bool						is_BgLoad;

    /// <summary>
    /// Filled by the API success callback, then passed to the icon screen.
    /// </summary>
    List<WebClient.Struct.Character> _CharacterData = new List<WebClient.Struct.Character>();

    #endregion

}

}

//****************************
//  ステートパラメーター
//  何をしているのか格納
//****************************
public class PartnerParam
{
	/// <summary>
	/// Static, so the chosen screen outlives this scene; the states read it and both top screens
	/// write it.
	/// </summary>
	public static PartnerScene _PartnerScene  = PartnerScene.PartnerList;

    /// <summary>
    /// Values run from 0 to 3; the states here test only PartnerList and PartyEditTop.
    /// </summary>
    public enum PartnerScene
    {
        PartnerList = 0     ,
        PartyEditTop        ,
        PartnerDetail       ,
        PartyEdit           ,
    }
}
