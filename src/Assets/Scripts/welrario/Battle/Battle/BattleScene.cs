/*
 * Starts a battle from the parameter the scene manager supplies and chooses the next scene when
 * the battle ends. Start hands the server response to the serialized BattleSystem and subscribes
 * to on_end. When the battle ends, the first episode in the response leads to its adventure script
 * if master data has it; otherwise the scene is popped.
 */
using UnityEngine;
using Adventure;
using Battle;

public class BattleScene : MonoBehaviour
{
	private BattleSceneParameter scene_parameter_;
	private ServerResponse server_response_;
	[SerializeField]
	private BattleSystem system_;

	private void Start()
	{
		scene_parameter_ = GameSystem.instance.scene_manager.GetParameter<object>() as BattleSceneParameter;
		if (scene_parameter_ != null)
		{
			server_response_ = scene_parameter_.server_response_;
		}
		InitializeBattleSystem();
	}

	private void InitializeBattleSystem()
	{
		GameSystem.instance.fade_controller.FadeIn();
		if (system_ != null && server_response_ != null)
		{
			system_.SetServerResponse(server_response_);
			system_.on_end += OnEnd;
			system_.Initialize();
		}
		else
		{
			// With no system or no response the battle is skipped. A present response can still
			// route to the adventure.
			OnEnd();
		}
	}

	private void OnEnd()
	{
		if (system_ != null)
		{
			// Unsubscribing keeps a later on_end from navigating a second time.
			system_.on_end -= OnEnd;
		}
		if (server_response_ != null && 0 < server_response_.episode.Length)
		{
			var data = GameSystem.instance.master_data_service.masterEpisodeEvent[server_response_.episode[0]];
			if (data != null)
			{
				var d = new AdventureData();
				// scene_parameter_ is non-null here, because server_response_ is only ever taken
				// from it.
				d.next_scene_name = scene_parameter_.pop_scene_name_;
				d.script_name = data.script;
				AdventureSystem.adventure_data = d;
				GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null);
				return;
			}
		}
		GameSystem.instance.scene_manager.PopScene(null);
	}
}

public class BattleSceneParameter : PushSceneParameter
{
	public readonly ServerResponse server_response_;

	/// <summary>
	/// Passes a null scene parameter to the full constructor.
	/// </summary>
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
