using Battle;

public class BattleSceneParameter : PushSceneParameter
{
	public readonly ServerResponse server_response_;

	public BattleSceneParameter(	ServerResponse	server_response, 
	                             SceneName		scene_name)
		: this(server_response, scene_name, null)
	{
	}

	public BattleSceneParameter(	ServerResponse	server_response, 
	                             SceneName		scene_name, 
	                             object			scene_parameter) 
		: base(scene_name, scene_parameter)
	{
		server_response_ = server_response;
	}
}
