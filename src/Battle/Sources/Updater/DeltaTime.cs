namespace Battle.Updater
{

/// <summary>
/// yield return すると1フレーム待ち、そのフレームに流れた時間を value に持つ
/// </summary>
public class DeltaTime : YieldInstruction
{
    public float value { get; private set; }

    public override bool MoveNext()
    {
        value = CoroutineUpdater.delta_time;
        return false;
    }
}

} // namespace Battle.Updater
