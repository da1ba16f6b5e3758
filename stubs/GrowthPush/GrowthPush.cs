// Stand-in for the GrowthPush SDK (GrowthPush, IntentHandler): push notifications, not rebuilt; it logs what it would register and send.
using UnityEngine;

public class GrowthPush
{
	public enum Environment
	{
		Development,
		Production,
	}

	private static GrowthPush instance_ = new GrowthPush();

	public static GrowthPush GetInstance()
	{
		return instance_;
	}

	/// <summary>
	/// This stub ignores credential_id and only logs. The GrowthPush SDK initializes its client
	/// with these ids.
	/// </summary>
	public void Initialize(string application_id, string credential_id, Environment environment)
	{
		Debug.Log("GrowthPush: initialize " + application_id + " (" + environment + ")");
	}

	public void RequestDeviceToken(string sender_id)
	{
		Debug.Log("GrowthPush: request device token for sender " + sender_id + " (no push service)");
	}

	public void SetTag(string name, string value)
	{
		Debug.Log("GrowthPush: tag " + name + "=" + value + " (not sent)");
	}

	public void TrackEvent(string name)
	{
		Debug.Log("GrowthPush: event " + name + " (not sent)");
	}
}

public class IntentHandler
{
	private static IntentHandler instance_ = new IntentHandler();

	public static IntentHandler GetInstance()
	{
		return instance_;
	}

	public void AddNoopIntentHandler()
	{
		Debug.Log("GrowthPush: noop intent handler");
	}

	public void AddUrlIntentHandler()
	{
		Debug.Log("GrowthPush: url intent handler");
	}

	public void AddCustomIntentHandler(string game_object_name, string method_name)
	{
		Debug.Log("GrowthPush: custom intent handler " + game_object_name + "." + method_name);
	}
}
