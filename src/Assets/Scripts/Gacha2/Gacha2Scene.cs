/*
 * Scene component for the gacha screen that keeps the latest API responses and the ids the UI
 * needs when returning from the draw production. Initialize sets up the UI root once with the
 * scene's own asset loader. SetListResponse and SetDrawResponse store a response and push its two
 * point amounts to the currency display; the tutorial variants do the same from JSON typed into
 * the inspector. SetLineupResponse and ExistLineupObjects search the stored list response, so a
 * list response must be set first. OnDestroy unloads the loader's assets.
 */
using UnityEngine;

/// <summary>
/// ガシャ用
/// </summary>
public class Gacha2Scene : MonoBehaviour
{
    public Gacha2.UI.Root uiRoot;

    /// <summary>
    /// チュートリアルのガシャ取得一覧
    /// </summary>
    [SerializeField, TextArea]
    private string tutorialListJson;

    /// <summary>
    /// 結果演出用のids（サンプル）
    /// </summary>
    [SerializeField, TextArea]
    private string tutorialDrawJson;

    /// <summary>
    /// Guards Initialize so the UI root is set up only once, however many times it is called.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// ガシャ情報を取得するAPIのレスポンス
    /// </summary>
    [System.NonSerialized]
    public WebClient.API.gachaListResponse listResponse;

    /// <summary>
    /// ガシャを引くAPIのレスポンス
    /// </summary>
    [System.NonSerialized]
    public WebClient.API.gachaDrawResponse drawResponse;

    /// <summary>
    /// タブの中身の区切りを表す為の区分
    /// </summary>
    [System.NonSerialized]
    public int activeGashaItemType = new int();

    /// <summary>
    /// リセットを行ったガシャのID
    /// </summary>
    [System.NonSerialized]
    public int resetGachaId;

    /// <summary>
    /// 確認ポップアップの際に使う為、ラインナップを見たガシャのID(ガシャ演出からの戻りで使用)
    /// </summary>
    [System.NonSerialized]
    public int lineupGachaId;

    /// <summary>
    /// 確認ポップアップ作成の際に使う為、ラインナップを見たガシャのグループID(ガシャ演出からの戻りで使用)
    /// </summary>
    [System.NonSerialized]
    public int lineupGachaGroupId;

    /// <summary>
    /// シーン専用のAssetloader
    /// </summary>
    [System.NonSerialized]
    public Gacha.AssetLoader assetLoader = new Gacha.AssetLoader();

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        uiRoot.Initialize(assetLoader);
    }

    /// <summary>
    /// 戻るボタンを押したときに呼ばれるメソッド
    /// </summary>
    public void BackScene()
    {

        // Falls back to HomeMenu as the target.
        GameSystem.instance.scene_manager.PopOrNextScene(SceneName.HomeMenu);
    }

    /// <summary>
    /// APIのレスポンスをセットする
    /// </summary>
    public void SetListResponse(WebClient.API.gachaListResponse response)
    {
        listResponse = response;

        // Each stored response also refreshes the on-screen amounts, so the display follows
        // whichever response arrived last.
        uiRoot.userParamSetting.SetManadite(listResponse.responce.pointList.raremanadite
            , listResponse.responce.pointList.manadite);
    }

    /// <summary>
    /// APIのレスポンスをセットする
    /// </summary>
    public void SetDrawResponse(WebClient.API.gachaDrawResponse response)
    {
        drawResponse = response;

        uiRoot.userParamSetting.SetManadite(drawResponse.responce.pointList.raremanadite
                , drawResponse.responce.pointList.manadite);
    }

    /// <summary>
    /// 自分が見たラインナップの更新情報を更新
    /// </summary>
    public void SetLineupResponse(WebClient.API.gachaLineupResponse response)
    {
        // Uses the first lineup whose gashaId equals lineupGachaId and replaces its object list.
        // If none matches, the response is ignored.
        var li = listResponse.responce.gashaLineups.Find(x => x.gashaId == lineupGachaId);
        if (li != null) li.objects = response.responce.objects;
    }


    public void SetTutorialListResponse()
    {
        // Goes through SetListResponse, so the tutorial data also updates the currency display.
        SetListResponse(JsonImporter.ToObject<WebClient.API.gachaListResponse>(tutorialListJson));
    }
    public void SetTutorialDrawResponse()
    {
        SetDrawResponse(JsonImporter.ToObject<WebClient.API.gachaDrawResponse>(tutorialDrawJson));
    }

    /// <summary>
    /// ラインナップが存在するかどうか
    /// </summary>
    public bool ExistLineupObjects(int gashaId)
    {
        var li = listResponse.responce.gashaLineups.Find(x => x.gashaId == gashaId);
        // True only when a lineup is found and its object list is non-null. An empty list still
        // counts as existing.
        return li != null && li.objects != null;
    }

    void OnDestroy()
    {
        // Releases what the scene's loader loaded when the scene object is destroyed.
        assetLoader.Unload();
    }
}
