namespace Battle.Updater
{

/// <summary>
/// CoroutineTimer の経過率(0～1)を変換する関数
/// </summary>
public static class TimeFunc
{
    public static float Linear(float t)
    {
        return t;
    }
}

} // namespace Battle.Updater
