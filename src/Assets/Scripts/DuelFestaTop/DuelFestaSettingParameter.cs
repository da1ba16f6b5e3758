/// <summary>
/// デュエルフェスタのシーンに渡すイベントの情報
/// </summary>
public class DuelFestaSettingParameter
{
	public int	event_id = 0;
	public int	event_type = 0;

	public DuelFestaSettingParameter(){}
	/// <summary>
	/// Sets the event id and type for the duel festa scene; the empty constructor leaves both at 0.
	/// </summary>
	public DuelFestaSettingParameter(int in_event_id, int in_event_type)
	{
		event_id		= in_event_id;
		event_type		= in_event_type;
	}
}
