/*
 * Builds home-screen character models from asset bundles. Start loads the base prefab and starts
 * the _load coroutine. For each listed character, _load requests the face, hair, body and animator
 * bundles one after another. Each request's callback stores its asset in a field and raises
 * is_load_finish_, and the coroutine polls that flag every frame before it moves on. With all four
 * parts held, _createModel instantiates a holder with the base prefab inside it and hands the
 * stored parts to its CharaController. The part fields are overwritten for each character, so the
 * loads have to stay sequential.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HomeMenu
{
  public class HomeCharacterController:MonoBehaviour
  {
    [SerializeField] GameObject item_;
    [SerializeField] Transform parent_;

    CharaController chara_controller_;

    GameObject chara_base_;

    AvatarEquipment avater_face_ = null;
    AvatarEquipment avater_hair_ = null;
    AvatarEquipment avater_body_ = null;
    RuntimeAnimatorController animator_ = null;

    /// <summary>
    /// Bundle names are joined from these parts. A modelHead h gives "ch_" + h + "_face" and "ch_"
    /// + h + "_hair". The body uses modelBody in the same way, and the animator uses the
    /// character's alphabetName followed by "_common_animator".
    /// </summary>
    string asset_chara_ = "ch_";
    string asset_name_face_ = "_face";
    string asset_name_hair_ = "_hair";
    string asset_name_body_ = "_body";
    string asset_common_animator_ = "_common_animator";

    /// <summary>
    /// This is the handshake between _load and the bundle callbacks. It is set false before each
    /// request and set true inside _loadAsset or _loadAnimatorAsset once the asset has been read.
    /// </summary>
    bool is_load_finish_ = false;


    /// <summary>
    /// キャラコントローラー
    /// </summary>
    public CharaController chara_controller{
      get { return this.chara_controller_; }
      set { this.chara_controller_ = value; }
    }

    /// <summary>
    /// キャラクターリソースの読み込み
    /// </summary>
    void _loadCharaModelBase()
    {
      // The prefab is loaded once and reused as the template for every model that _createModel
      // instantiates.
      if ( this.chara_base_ == null)
      {
        this.chara_base_ = Resources.Load( "prefabs/Character/CharacterCtrl", typeof(GameObject) ) as GameObject;
      }
    }


      IEnumerator _load( List<WebClient.API.titleHomeRespons.UserChara> in_user_chara_list, Callback in_complete )
      {
      int l_count = 0;

      MasterCharacterCostumeData l_costume_data = null;
        foreach( WebClient.API.titleHomeRespons.UserChara tmp in in_user_chara_list)
        {
          // l_count counts the models already built, so at most two entries are processed. With a
          // list of three, the third iteration sees l_count 2 and leaves the loop.
          if ( l_count > 1 )
          {
            break;
          }

        l_costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[ tmp.costumeId ];

        string l_asset_name = asset_chara_ + l_costume_data.modelHead;
        // The flag is cleared before each request so that a true left over from the previous part
        // cannot end this wait early.
        this.is_load_finish_ = false;
        GameSystem.instance.assetbundle_loader.LoadAssetBundle( l_asset_name + asset_name_face_,
          this._loadFaceAsset );
        yield return null;
        while( ! this.is_load_finish_ )
        {
        yield return null;
        }
        yield return null;

        this.is_load_finish_ = false;
        GameSystem.instance.assetbundle_loader.LoadAssetBundle( l_asset_name + asset_name_hair_,
          this._loadHairAsset );
        yield return null;
        while( ! this.is_load_finish_ )
        {
        yield return null;
        }
        yield return null;

        this.is_load_finish_ = false;
        GameSystem.instance.assetbundle_loader.LoadAssetBundle( asset_chara_ + l_costume_data.modelBody + asset_name_body_,
          this._loadBodyAsset );
        yield return null;
        while( ! this.is_load_finish_ )
        {
        yield return null;
        }
        yield return null;

        this.is_load_finish_ = false;

        string l_chara_name = GameSystem.instance.master_data_service.masterCharacters[ tmp.characterId ].alphabetName;
        string l_common_animator_name = asset_chara_ + l_chara_name + asset_common_animator_;

        // キャラクターアニメーター設定
        GameSystem.instance.assetbundle_loader.LoadAssetBundle( l_common_animator_name,
          this._loadCommonAnimatorAsset );

        yield return null;
        while( ! this.is_load_finish_ )
        {
        yield return null;
        }
        yield return null;

        MasterCharacterData l_data = GameSystem.instance.master_data_service.masterCharacters[tmp.characterId];

        if ( l_count == 0 )
        {
          this._createModel( tmp.characterId,l_data.alphabetName ,true);  // ここで選んだキャラクターが変わる
        }
        else
        {
          this._createModel( tmp.characterId,l_data.alphabetName ,false);
        }
        l_count ++;
      }

      yield return null;

      // The completion callback runs only after every processed model has been built, and it is
      // skipped when null.
      if ( in_complete != null )
      {
        in_complete();
      }
      yield return null;
    }

    /// <summary>
    /// Each part callback only assigns its own field. A null bundle logs an error and leaves the
    /// previous asset in the field.
    /// </summary>
    void _loadFaceAsset( AssetBundle in_asset )
    {
      if (in_asset != null)
      {
        this.avater_face_ = _loadAsset( in_asset );
      }
      else
      {
        Debug.LogError( " _loadFaceAsset in in_asset is null " );
      }
    }

    void _loadHairAsset( AssetBundle in_asset )
    {
      if (in_asset != null)
      {
        this.avater_hair_ = _loadAsset( in_asset );
      }
      else
      {
        Debug.LogError(" _loadHairAsset in in_asset is null ");
      }
    }

    void _loadBodyAsset( AssetBundle in_asset )
    {
      if (in_asset != null)
      {
        this.avater_body_ = _loadAsset( in_asset );
      }
      else
      {
        Debug.LogError(" _loadBodyAsset in in_asset is null ");
      }
    }


    void _loadCommonAnimatorAsset( AssetBundle in_asset )
    {
      if (in_asset != null)
      {
        this.animator_ = _loadAnimatorAsset( in_asset );
      }
      else
      {
        Debug.LogError(" _loadCommonAnimatorAsset in in_asset is null ");
      }
    }

    AvatarEquipment _loadAsset( AssetBundle in_asset )
    {
      if(in_asset == null)
      {
        return null;
      }

      AvatarEquipment l_asset = null;
      string[] l_asset_name_list = in_asset.GetAllAssetNames();
      // Only the first name that GetAllAssetNames returns is loaded, so the first asset listed in
      // the bundle is the one used.
      l_asset = in_asset.LoadAsset<AvatarEquipment>( l_asset_name_list[ 0 ] );
      this.is_load_finish_ = true;
      return l_asset;
    }

    RuntimeAnimatorController _loadAnimatorAsset( AssetBundle in_asset )
    {
      if(in_asset == null)
      {
        return null;
      }
      RuntimeAnimatorController l_asset = null;
      string[] l_asset_name_list = in_asset.GetAllAssetNames();
      l_asset = in_asset.LoadAsset<RuntimeAnimatorController>( l_asset_name_list[ 0 ] );
      this.is_load_finish_ = true;
      return l_asset;
    }

    /// <summary>
    /// Creates a holder under parent_ and places a copy of the base prefab in it, turned 180
    /// degrees about Y. The copy's CharaController gets the parts that the fields hold at call
    /// time, so this must run only after all four loads for that character have finished.
    /// </summary>
    void _createModel( int in_character_id,string in_name, bool in_partner )
    {
      //キャラクタブレーブアセット
      GameObject l_chara_model = Instantiate( this.chara_base_ );

      GameObject l_item = GameObject.Instantiate( this.item_ );
      l_item.transform.SetParent( this.parent_ );

      //キャラクター身長によって高さ調整
      switch( GameSystem.instance.master_data_service.masterCharacters[ in_character_id ].characterHeightType )
      {
        // Height type 4 moves the holder down by 0.35 and type 0 moves it up by 0.1 in local
        // units. Any other type leaves it at the parent's origin, and z is 0 in every case.
        case 4:
            l_item.transform.localPosition = new Vector3( 0.0f, -0.35f );
            break;
        case 0:
            l_item.transform.localPosition = new Vector3( 0.0f, 0.1f );
            break;
        default:
            l_item.transform.localPosition = Vector3.zero;
            break;
      }

      l_chara_model.transform.SetParent( l_item.transform );

      l_chara_model.transform.localRotation = Quaternion.Euler( 0.0f, 180.0f, 0.0f );


      CharaController l_c = l_chara_model.GetComponent<CharaController>();
      // When several models are built, this property ends up holding the controller of the last
      // one.
      this.chara_controller = l_c;
      l_c.SetDefaultHairData( this.avater_hair_ );
      l_c.CreateModel( this.avater_body_, this.avater_hair_, this.avater_face_ );
      //観割と同じアニメーターを付ける
      l_c.SetAnimatorController( this.animator_ );
      // Idle is played only after the animator controller has been assigned on the line above.
      l_c.PlayAnimation("idle", float.NegativeInfinity);
      l_c.ResetSpring();
    }

    void Start()
    {
      //キャラクターリソースの読み込み
      this._loadCharaModelBase();

      //キャラの番号を入れる
      List<WebClient.API.titleHomeRespons.UserChara> user_chara_list = new List<WebClient.API.titleHomeRespons.UserChara>();
      // The list holds one fixed entry, so _load builds a single model and passes it true for
      // in_partner.
      WebClient.API.titleHomeRespons.UserChara user_chara = new WebClient.API.titleHomeRespons.UserChara();
      user_chara.characterId = 1;
      user_chara.costumeId = 1000;
      user_chara_list.Add(user_chara);

      // No completion callback is given, so _load ends without notifying anyone.
      StartCoroutine( this._load( user_chara_list, null ) );
    }

    /// <summary>
    /// 読み込み完了時に呼ばれるコールバックの定義
    /// </summary>
    public delegate void Callback();
  }
}
