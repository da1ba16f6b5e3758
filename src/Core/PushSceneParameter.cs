/// <summary>
/// 戻り先のシーンを持つシーンパラメータ
/// </summary>
public class PushSceneParameter
{
	/// 戻り先のシーン.
	public SceneName pop_scene_name_ = SceneName.HomeMenu;
	/// 戻り先のシーンに渡すパラメータ.
	public object pop_scene_parameter_ = null;

	/// <summary>
	/// By default the scene returns to HomeMenu with no parameter.
	/// </summary>
	public PushSceneParameter()
	{
	}

	/// <summary>
	/// Sets the scene to return to and the object passed to it there.
	/// </summary>
	public PushSceneParameter( SceneName pop_scene_name, object pop_scene_parameter )
	{
		pop_scene_name_ = pop_scene_name;
		pop_scene_parameter_ = pop_scene_parameter;
	}
}
