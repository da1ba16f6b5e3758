/// <summary>
/// ガシャ2シーンに送る情報
/// </summary>
public class Gacha2SceneParameter : PushSceneParameter 
{
    /// <summary>
    /// Tab to select when the scene opens.
    /// </summary>
    public int tabID;

    /// <summary>
    /// Leaves tabID at 0.
    /// </summary>
    public Gacha2SceneParameter() { }

    public Gacha2SceneParameter(int tabID)
    {
        this.tabID = tabID;
    }
}
