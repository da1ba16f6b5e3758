/*
 * Holds data shared by the gacha states: the latest list and draw responses, the pending reset id,
 * and the asset loader, which is unloaded when this object is destroyed. Storing either response
 * also sends its point totals to the user parameter display. The tutorial methods feed the same
 * setters from JSON set in the inspector instead of a server call.
 */
using System;
using GachaAPIData;
using Gacha;
using LitJson;
using UnityEngine;

public class GachaScene : MonoBehaviour
{
    public Gacha.UI.Root uiRoot;

    [TextArea][SerializeField] string tutorialListJson;
    [TextArea][SerializeField] string tutorialDrawJson;

    bool initialized = false;

    [NonSerialized] public WebClient.API.gachaListResponse listResponse;
    [NonSerialized] public WebClient.API.gachaDrawResponse drawResponse;
    [NonSerialized] public int activeGashaItemType;
    [NonSerialized] public int resetGachaId;
    [NonSerialized] public AssetLoader assetLoader = new AssetLoader();

    /// <summary>
    /// Runs uiRoot.Initialize only on the first call, although LoadState calls this on every list
    /// reload.
    /// </summary>
    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        uiRoot.Initialize(assetLoader);
    }

    public void BackScene()
    {
        GameSystem.instance.scene_manager.PopOrNextScene(SceneName.HomeMenu, null);
    }

    public void SetListResponse(WebClient.API.gachaListResponse response)
    {
        listResponse = response;
        uiRoot.userParamSetting.SetManadite(listResponse.responce.pointList.raremanadite, listResponse.responce.pointList.manadite);
    }

    public void SetDrawResponse(WebClient.API.gachaDrawResponse response)
    {
        drawResponse = response;
        uiRoot.userParamSetting.SetManadite(drawResponse.responce.pointList.raremanadite, drawResponse.responce.pointList.manadite);
    }

    public void SetTutorialListResponse()
    {
        SetListResponse(JsonImporter.ToObject<WebClient.API.gachaListResponse>(tutorialListJson));
    }

    public void SetTutorialDrawResponse()
    {
        SetDrawResponse(JsonImporter.ToObject<WebClient.API.gachaDrawResponse>(tutorialDrawJson));
    }

    void OnDestroy()
    {
        assetLoader.Unload();
    }
}

/// <summary>
/// Push parameter that carries a tab id. The parameterless constructor leaves the id at 0.
/// </summary>
public class GachaSceneParameter : PushSceneParameter
{
    public int tabID;

    public GachaSceneParameter()
    {
    }

    public GachaSceneParameter(int tabID)
    {
        this.tabID = tabID;
    }
}
