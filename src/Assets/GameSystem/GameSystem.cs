/*
 * Creates and holds one persistent GameSystem that owns the app-wide services, UI windows and
 * identifiers every scene reaches through GameSystem.instance. Initialize instantiates the prefab,
 * keeps it across scene loads and runs Setup, which builds each child service in a fixed order
 * under this object or under the SystemUI. Versions and IDs are read from and written back to
 * PlayerPrefs, and each version setter rebuilds the comma-joined httpHeaderVersion string.
 * GetUpdateResource compares master resource entries with the locally saved resource versions to
 * list what still needs downloading.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using iap;
using WebClient.API;


public class GameSystem : MonoBehaviour
{
	/// <summary>
	/// Device model names matched exactly against AndroidUtility.GetModelName() by
	/// IsThermalRunawayDevice.
	/// </summary>
	private static readonly string[] kThermalRunawayDevice = {
		"HTV31",
	};

	/// <summary>
	/// Set once by Initialize; stays null until then, so callers must not touch it earlier.
	/// </summary>
	public static GameSystem instance
	{
		get;
		private set;
	}

	public Encryption.CryptoService crypto_service
	{
		get;
		private set;
	}

	public AppSceneManager scene_manager
	{
		get;
		private set;
	}

	public FadeController fade_controller
	{
		get;
		private set;
	}

	public MasterDataService master_data_service
	{
		get;
		private set;
	}

	public APIManager api_manager
	{
		get;
		private set;
	}

	public LocalStorage local_storage
	{
		get;
		private set;
	}

	public DataDownLoadManager download_manager
	{
		get;
		private set;
	}

	public AssetBundleLoader assetbundle_loader
	{
		get;
		private set;
	}

	public CommonDataLoader commondata_loader
	{
		get;
		private set;
	}

	public CRIManager cri_manager
	{
		get;
		private set;
	}

	public CommonPopUpWindow common_popup_window
	{
		get;
		private set;
	}

	public CommonPopUpWindow scroll_popup_window
	{
		get;
		private set;
	}

	public ItemConsumWindow item_consum_window
	{
		get;
		private set;
	}

	public UserLevelUpRoot user_levelup_root
	{
		get;
		private set;
	}

	public TouchEffectController touch_effect
	{
		get;
		private set;
	}

	public SystemUI system_ui
	{
		get;
		private set;
	}

	public InputService input_service
	{
		get;
		private set;
	}

	public GrowthPushPlugin growth_push_plugin
	{
		get;
		private set;
	}

	public com.adjust.sdk.Adjust adjust
	{
		get;
		private set;
	}

	public ErrorWindow error_window
	{
		get;
		private set;
	}

	public WebViewWindow webview_window
	{
		get;
		private set;
	}

	public LoadingIndicator loading_indicator
	{
		get;
		private set;
	}

	public CommonIconManager common_icon
	{
		get;
		private set;
	}

	public AndroidBackKey android_backkey
	{
		get;
		private set;
	}

	public UserParameter user_parameter_
	{
		get;
		private set;
	}

	public EpisodeData episode_data_
	{
		get;
		private set;
	}

	public UserTimeManager user_time_manager_
	{
		get;
		private set;
	}

	public IapService iap_service
	{
		get;
		private set;
	}

	public ResourceVersionData resource_version
	{
		get;
		private set;
	}

	public string uuid
	{
		get;
		private set;
	}

	public string deviceId
	{
		get;
		private set;
	}

	public string appVersion
	{
		get;
		private set;
	}

	public string masterVersion
	{
		get;
		private set;
	}

	public string tosVersion
	{
		get;
		private set;
	}

	public string httpHeaderVersion
	{
		get;
		private set;
	}

	public string publicId
	{
		get;
		private set;
	}

	public string userId
	{
		get;
		private set;
	}

	public WebClient.API.titleHomeRespons.Loginbonus.LoginBonusDatas login_data_
	{
		get;
		private set;
	}

	[SerializeField]
	private GameObject noStripEngineCodeObject_;

	/// <summary>
	/// Only the first call builds anything; later calls return at once because instance is already
	/// set. instance is assigned before Setup runs, which Setup needs because it reads
	/// instance.transform.
	/// </summary>
	public static void Initialize()
	{
		if( null == instance )
		{
			// 本体の生成
			GameSystem _prefab = Resources.Load<GameSystem>( "Prefabs/System/GameSystem" );
			instance = Object.Instantiate( _prefab ) as GameSystem;
			// Keeps the system object and all the children Setup parents to it alive across scene
			// changes.
			DontDestroyOnLoad( instance );
			instance.name = _prefab.name;
			_prefab = null;

			instance.Setup();
		}
	}

	/// <summary>
	/// Returns null when no "UUID" key is saved, and in that case also clears the cached uuid
	/// property to null.
	/// </summary>
	public string GetUUID()
	{
		string uuid = null;
		if( PlayerPrefs.HasKey( "UUID" ) )
		{
			uuid = PlayerPrefs.GetString( "UUID" );
		}

		this.uuid = uuid;

		return uuid;
	}

	public void SetUUID( string in_uuid )
	{
		PlayerPrefs.SetString( "UUID", in_uuid );
		PlayerPrefs.Save();
		this.uuid = in_uuid;
	}

	/// <summary>
	/// In both branches deviceId ends up equal to the current BackupID.Get() value; the else branch
	/// only assigns when the cached value differs.
	/// </summary>
	public void SetDeviceId()
	{
		if (this.deviceId == null)
		{
			this.deviceId = BackupID.Get();
		}
		else
		{
			// 引き継ぎ用IDと同じだった場合は何もしない
			string cashDeviceId = BackupID.Get();
			if (this.deviceId != cashDeviceId)
			{
				this.deviceId = cashDeviceId;
			}
		}
	}

	/// <summary>
	/// Writes to PlayerPrefs only when the value changes, so repeated calls with the same ID skip
	/// the Save.
	/// </summary>
	public void SetPublicId( string in_publicId )
	{
		if( this.publicId != in_publicId )
		{
			this.publicId = in_publicId;
			PlayerPrefs.SetString( "publicId", this.publicId );
			PlayerPrefs.Save();
		}
	}

	public void SetLoginBonusData( WebClient.API.titleHomeRespons.Loginbonus.LoginBonusDatas _data )
	{
	    login_data_ = _data;
	}

	public void SetUserId( string in_userId )
	{
		this.userId = in_userId;
	}

	/// <summary>
	/// With save false the version changes only in memory and is read again from PlayerPrefs ("0"
	/// if absent) on the next launch; the header string is rebuilt either way.
	/// </summary>
	public void SetMasterVersion( string in_masterVersion, bool save = true )
	{
		if( save )
		{
			PlayerPrefs.SetString( "masterVersion", in_masterVersion );
			PlayerPrefs.Save();
		}
		this.masterVersion = in_masterVersion;
		UpdateHeaderVersion();

	}

	public void SetEpisodeData( EpisodeData episode )
	{
		episode_data_ = episode;
	}

	public void SetTOSVersion( string in_tosVersion )
	{
		PlayerPrefs.SetString( "tosVersion", in_tosVersion );
		PlayerPrefs.Save();

		this.tosVersion = in_tosVersion;
		UpdateHeaderVersion();
	}

	/// <summary>
	/// True when the server's terms version differs from the stored one, or when no UUID exists
	/// yet. For example, stored "3" and passed "4" gives true; equal versions with an empty uuid
	/// also give true.
	/// </summary>
	public bool IsShowTOS( string tos_version )
	{
		return( tos_version != tosVersion || string.IsNullOrEmpty( uuid ) );
	}


	/// <summary>
	/// Joins the versions in the order terms, master, app; with nothing saved this gives
	/// "0,0,1.2.1". SetMasterVersion, SetTOSVersion and Setup each call it after changing a part.
	/// </summary>
	public void UpdateHeaderVersion()
	{
		this.httpHeaderVersion = tosVersion + "," + masterVersion + "," + appVersion;
	}

	// 更新するリソース情報を取得(ダウンロードはしない)
	public List<MasterResourcesData> GetUpdateResource(ResorceType in_type)
	{
		List<MasterResourcesData> list = new List<MasterResourcesData>();
		Dictionary<int, MasterResourcesData> res_list = this.master_data_service.resources.GetMasterData();
		
		// チュートリアルのリソースのみ
		if( in_type == ResorceType.Tutorial || in_type == ResorceType.TutorialAndVoice )
		{
			foreach( var item in res_list )
			{
				if( this.resource_version.IsUpdateVersion( item.Value ) && item.Value.groupId == 2 )
				{
					list.Add(item.Value);
				}
			}
		}

		// ボイスのみ
		if( in_type == ResorceType.TutorialAndVoice )
		{
			foreach( var item in res_list )
			{
				if( this.resource_version.IsUpdateVersion( item.Value ) && item.Value.groupId == 3 )
				{
					list.Add(item.Value);
				}
			}
		}
		
		// 全リソース
		if( in_type == ResorceType.All )
		{
			foreach( var item in res_list )
			{
				if( this.resource_version.IsUpdateVersion( item.Value ) )
				{
					list.Add(item.Value);
				}
			}
		}

		return list;
	}

	/// <summary>
	/// Runs Init again on the asset bundle loader, the CRI manager and the common icons, the same
	/// calls Setup makes at startup.
	/// </summary>
	public void ReloadCommonResource()
	{
		instance.assetbundle_loader.Init();
		instance.cri_manager.Init();
		instance.common_icon.Init();
	}

	public bool IsThermalRunawayDevice()
	{
		bool is_thermal = false;
		string model_name = AndroidUtility.GetModelName();
		// Stops at the first match and logs a warning; an unlisted model returns false.
		for( int i = 0; i < kThermalRunawayDevice.Length; i++ ) {
			if (kThermalRunawayDevice [i] == model_name) {
				Debug.LogWarning ("熱暴走が酷い端末です");
				is_thermal = true;
				break;
			}
		}
		return is_thermal;
	}

	public enum ResorceType
	{
		None = 0,
		All = 1,			// 全リソース
		Tutorial = 2,		// チュートリアル用リソース
		TutorialAndVoice = 3, // チュートリアル用リソースとボイスのみ
	}

	// ジェイルブレイク判定
	public bool IsJailbroken()
	{
		// Delegates entirely to Jailbroken.IsJailbroken.
		return Jailbroken.IsJailbroken();
	}

	// メソッド設定
	private void Setup()
	{
		// Caps rendering at 30 frames per second.
		Application.targetFrameRate = 30;

		appVersion = "1.2.1";
		// Defaults to "0" on first launch so the header string and later comparisons never see
		// null.
		masterVersion = PlayerPrefs.GetString( "masterVersion", "0" );
		tosVersion = PlayerPrefs.GetString( "tosVersion", "0" );

		UpdateHeaderVersion();

		uuid = GetUUID();
		publicId = PlayerPrefs.GetString( "publicId", string.Empty );

		// Parent for the non-UI services; windows, popups and effects are parented to
		// system_ui.transform instead.
		Transform GameSystemTrans = instance.transform;
		input_service = new InputService();

		// SystemUI must exist before the popups, the touch effect, the error window, the web view
		// and the loading indicator, because they attach to its transform or its system_camera.
		SystemUI _system_ui = Resources.Load<SystemUI>( "Prefabs/System/SystemUI" );
		system_ui = Object.Instantiate( _system_ui ) as SystemUI;
		system_ui.name = _system_ui.name;
		// Passing false keeps the prefab's local position, rotation and scale instead of
		// preserving world placement.
		system_ui.transform.SetParent( GameSystemTrans, false );
		// Each prefab local is cleared after use so the loaded asset is no longer held by these
		// locals.
		_system_ui = null;

		GameObject androidbackPrefab = new GameObject( "AndroidBackKey" );
		androidbackPrefab.transform.SetParent( GameSystemTrans, false );
		android_backkey = androidbackPrefab.AddComponent<AndroidBackKey>();
		
		Encryption.CryptoService _crypto_service = Resources.Load<Encryption.CryptoService>( "Prefabs/System/CryptoService" );
		crypto_service = Object.Instantiate( _crypto_service ) as Encryption.CryptoService;
		crypto_service.name = _crypto_service.name;
		crypto_service.transform.SetParent( GameSystemTrans, false );
		_crypto_service = null;

		AppSceneManager _scene_manager = Resources.Load<AppSceneManager>( "Prefabs/System/AppSceneManager" );
		scene_manager = Object.Instantiate( _scene_manager ) as AppSceneManager;
		scene_manager.name = _scene_manager.name;
		scene_manager.transform.SetParent( GameSystemTrans, false );
		_scene_manager = null;

		FadeController _fade_controller = Resources.Load<FadeController>( "Prefabs/System/FadeController" );
		fade_controller = Object.Instantiate( _fade_controller ) as FadeController;
		fade_controller.name = _fade_controller.name;
		fade_controller.transform.SetParent( GameSystemTrans, false );
		_fade_controller = null;

		GameObject localStoragePrefab = new GameObject( "LocalStorage" );
		localStoragePrefab.transform.SetParent( GameSystemTrans, false );
		local_storage = localStoragePrefab.AddComponent<LocalStorage>();
		local_storage.CreateDir();

		// Loaded here so GetUpdateResource can compare master resource entries against the saved
		// versions.
		resource_version = new ResourceVersionData();
		resource_version.Load();

		MasterDataService _master_data_service = Resources.Load<MasterDataService>( "Prefabs/System/MasterDataService" );
		master_data_service = Object.Instantiate( _master_data_service ) as MasterDataService;
		master_data_service.name = _master_data_service.name;
		master_data_service.transform.SetParent( GameSystemTrans, false );
		// Init runs right after creation, before the download manager, loaders and popups are
		// built.
		master_data_service.Init();
		_master_data_service = null;

		GameObject _fill_object = Resources.Load<GameObject>( "Prefabs/System/FillObject" );
		GameObject fill_object = Object.Instantiate( _fill_object ) as GameObject;
		fill_object.name = _fill_object.name;
		fill_object.transform.SetParent( system_ui.transform, false );
		_fill_object = null;

		GameObject apiManagerPrefab = new GameObject( "APIManager" );
		apiManagerPrefab.transform.SetParent( GameSystemTrans, false );
		api_manager = apiManagerPrefab.AddComponent<APIManager>();

		GameObject downloadManagerPrefab = new GameObject( "DataDownLoadManager" );
		downloadManagerPrefab.transform.SetParent( GameSystemTrans, false );
		download_manager = downloadManagerPrefab.AddComponent<DataDownLoadManager>();
		// Starts the inner-data download as soon as the manager exists.
		download_manager.DownloadInnerData();

		GameObject assetbundle_loader_future_prefab = new GameObject( "AssetBundleLoader" );
		assetbundle_loader_future_prefab.transform.SetParent( GameSystemTrans, false );
		assetbundle_loader = assetbundle_loader_future_prefab.AddComponent<AssetBundleLoader>();
		assetbundle_loader.Init();

		GameObject common_data_loader_future_prefab = new GameObject( "CommonDataLoader" );
		common_data_loader_future_prefab.transform.SetParent( GameSystemTrans, false );
		commondata_loader = common_data_loader_future_prefab.AddComponent<CommonDataLoader>();

		GameObject _cri_prefab = Resources.Load<GameObject>( "Prefabs/System/CRI" );
		GameObject cri_prefab = Object.Instantiate( _cri_prefab ) as GameObject;
		cri_prefab.name = _cri_prefab.name;
		cri_prefab.transform.SetParent( GameSystemTrans, false );
		_cri_prefab = null;

		GameObject cri_future_prefab = new GameObject( "CRILoader" );
		cri_future_prefab.transform.SetParent( GameSystemTrans, false );
		cri_manager = cri_future_prefab.AddComponent<CRIManager>();
		cri_manager.Init();

		GameObject _common_popup_window = Resources.Load<GameObject>( "Prefabs/System/PopUpWindow" );
		GameObject common_popup_window_obj = Object.Instantiate( _common_popup_window ) as GameObject;
		common_popup_window_obj.transform.SetParent( system_ui.transform, false );
		common_popup_window_obj.name = "CommonPopupWindow";
		// The popup and scroll windows come from separate prefabs but both expose
		// CommonPopUpWindow.
		common_popup_window = common_popup_window_obj.GetComponent<CommonPopUpWindow>();
		_common_popup_window = null;

		GameObject _scroll_popup_window = Resources.Load<GameObject>( "Prefabs/System/ScrollWindow" );
		GameObject scroll_popup_window_obj = Object.Instantiate( _scroll_popup_window ) as GameObject;
		scroll_popup_window_obj.transform.SetParent( system_ui.transform, false );
		scroll_popup_window_obj.name = "ScrollWindow";
		scroll_popup_window = scroll_popup_window_obj.GetComponent<CommonPopUpWindow>();
		_scroll_popup_window = null;

		GameObject _item_consum_window = Resources.Load<GameObject>( "Prefabs/System/ItemConsumWindow" );
		GameObject item_consum_window_obj = Object.Instantiate( _item_consum_window ) as GameObject;
		item_consum_window_obj.transform.SetParent( system_ui.transform, false );
		item_consum_window_obj.name = "ItemConsumWindow";
		item_consum_window = item_consum_window_obj.GetComponent<ItemConsumWindow>();
		_item_consum_window = null;


		GameObject _user_levelup_root = Resources.Load<GameObject>( "Prefabs/System/UserLevelUpRoot" );
		GameObject user_levelup_root_obj = Object.Instantiate( _user_levelup_root ) as GameObject;
		user_levelup_root_obj.transform.SetParent( system_ui.transform, false );
		user_levelup_root_obj.name = "UserLevelUpRoot";
		user_levelup_root = user_levelup_root_obj.GetComponent<UserLevelUpRoot>();
		_user_levelup_root = null;

		TouchEffectController _touch_effect_controller = Resources.Load<TouchEffectController>( "Prefabs/System/TouchEffectController" );
		touch_effect = Object.Instantiate( _touch_effect_controller ) as TouchEffectController;
		touch_effect.name = _touch_effect_controller.name;
		touch_effect.transform.SetParent( system_ui.transform, false );
		// The touch effect is bound to the system UI camera, so it draws in that camera's space.
		touch_effect.Init( system_ui.system_camera );
		_touch_effect_controller = null;

		GrowthPushPlugin _growthPushPlugin = Resources.Load<GrowthPushPlugin>( "Prefabs/System/GrowthPushPlugin" );
		growth_push_plugin = Object.Instantiate( _growthPushPlugin ) as GrowthPushPlugin;
		growth_push_plugin.transform.SetParent( GameSystemTrans, false );
		growth_push_plugin.name = "GrowthPushPlugin";

		com.adjust.sdk.Adjust _adjust = Resources.Load<com.adjust.sdk.Adjust>( "Prefabs/System/Adjust" );
		adjust = Object.Instantiate( _adjust ) as com.adjust.sdk.Adjust;
		adjust.transform.SetParent( GameSystemTrans, false );
		adjust.gameObject.name = _adjust.name;

		// A plain object rather than a component; Init attaches its UI under system_ui.
		error_window = new ErrorWindow();
		error_window.Init( system_ui.transform );

		// WebView
		WebViewWindow _webview_window = Resources.Load<WebViewWindow>( "Prefabs/System/WebViewWindow" );
		webview_window = Instantiate( _webview_window ) as WebViewWindow;
		webview_window.name = _webview_window.name;
		webview_window.transform.SetParent( system_ui.transform, false );
		webview_window.Init( system_ui.system_camera );
		_webview_window = null;

		LoadingIndicator _loading_indicator = Resources.Load<LoadingIndicator>( "Prefabs/System/LoadingIndicator" );
		loading_indicator = Instantiate( _loading_indicator ) as LoadingIndicator;
		loading_indicator.name = _loading_indicator.name;
		loading_indicator.transform.SetParent( system_ui.transform, false );
		_loading_indicator = null;

		common_icon = new CommonIconManager();
		common_icon.Init();

		user_parameter_ = new UserParameter();

		UserTimeManager _user_time_manager = Resources.Load<UserTimeManager>( "Prefabs/System/UserTimeManager" );
		user_time_manager_ = Instantiate( _user_time_manager ) as UserTimeManager;
		user_time_manager_.name = _user_time_manager.name;
		user_time_manager_.transform.SetParent( GameSystemTrans, false );
		_user_time_manager = null;

		IapService _iap_service = Resources.Load<IapService>( "Prefabs/System/Iap/IapService" );
		iap_service = Instantiate( _iap_service ) as IapService;
		iap_service.name = _iap_service.name;
		iap_service.transform.SetParent( GameSystemTrans, false );
		_iap_service = null;

		// Registers a LitJson importer so JSON integers can be read into long fields.
		ImporterFunc<int, long> func = delegate(int input) {
			return System.Convert.ToInt64(input);
		};
		JsonMapper.RegisterImporter<int, long>(func);
		// Runs last, after every prefab reference above has been dropped, so Unity can release the
		// loaded prefab assets.
		Resources.UnloadUnusedAssets ();
	}

	private void NoStripEngineCode()
	{

	}
}
