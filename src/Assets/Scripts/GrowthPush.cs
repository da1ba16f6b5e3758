/*
 * Sets up the GrowthPush notification SDK when the object awakes. It initializes the SDK with the
 * configured ids, registers handlers for notification clicks and requests a device token with the
 * sender id. It then writes tags for push opt-in and for the server environment.
 * OffPushNotification and OnPushNotification change the IsPush tag afterwards. As written, the
 * environment is always Production and the tags always mark the Release server.
 */
using UnityEngine;
using System;

public class GrowthPushPlugin : MonoBehaviour {
    public string _ApplicationID  = "YOUR_APPLICATION_ID";
    public string _CredentialID   = "YOUR_CREDENTIAL_ID";
    public string _SenderID       = "YOUR_SENDER_ID";
    /// <summary>
    /// This Inspector value is overwritten in Awake.
    /// </summary>
    public GrowthPush.Environment _Environment   = GrowthPush.Environment.Development;

    //IsPush 0 = ON 1 = OFF
    public void OffPushNotification()
    {
        GrowthPush.GetInstance().SetTag("IsPush", "1");
    }

    public void OnPushNotification()
    {
        GrowthPush.GetInstance().SetTag("IsPush", "0");
    }

    void Awake () {
        _Environment = GrowthPush.Environment.Production;
        GrowthPush.GetInstance().Initialize(_ApplicationID, _CredentialID, _Environment);
        // Add an intent handler that does nothing when the push notification is clicked
        IntentHandler.GetInstance().AddNoopIntentHandler();
        // Add an intent handler that uses an external browser to open the URL according to the URL scheme when the push notification is clicked
        IntentHandler.GetInstance().AddUrlIntentHandler();
        // Add a handler for custom intents
        IntentHandler.GetInstance().AddCustomIntentHandler("GrowthPushPlugin", "HandleCustomIntent");
        
        GrowthPush.GetInstance().RequestDeviceToken(_SenderID);

        // With no saved preference push is on; otherwise the stored int is sent as text, so it
        // must be 0 or 1 to match the IsPush convention.
        if(!PlayerPrefs.HasKey("option_push_key"))
        {
            GrowthPush.GetInstance().SetTag("IsPush", "0");
        }else
        {
            GrowthPush.GetInstance().SetTag("IsPush", PlayerPrefs.GetInt("option_push_key").ToString());
        }

        // Starts as Develop but is set to Release before use, so SettingServerTag always receives
        // Release here, and IsDebug is always 0.
        ServerType GetServerType = ServerType.Develop;
        GrowthPush.GetInstance().SetTag("IsDebug", "0");
        GetServerType = ServerType.Release;
        SettingServerTag(GetServerType);
    }

    private enum ServerType
    {
        Develop,
        Staging,
        Release,
    }

    /// <summary>
    /// Sets exactly one of the Develop, Staging and Release tags to 1 and the other two to 0.
    /// </summary>
    private void SettingServerTag(ServerType type)
    {
        switch (type)
        {
            case ServerType.Develop:
            DevelopTag(1);
            StagingTag(0);
            ReleaseTag(0);
            break;
            case ServerType.Staging:
            DevelopTag(0);
            StagingTag(1);
            ReleaseTag(0);
            break;
            case ServerType.Release:
            DevelopTag(0);
            StagingTag(0);
            ReleaseTag(1);
            break;
        }
    }

    private void DevelopTag(int index)
    {
        string SetIndex = index.ToString();
        GrowthPush.GetInstance().SetTag("Develop", SetIndex);
    }

    private void StagingTag(int index)
    {
        string SetIndex = index.ToString();
        GrowthPush.GetInstance().SetTag("Staging", SetIndex);
    }

    private void ReleaseTag(int index)
    {
        string SetIndex = index.ToString();
        GrowthPush.GetInstance().SetTag("Release", SetIndex);
    }

    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Target named in the custom intent registration; it only logs the payload.
    /// </summary>
    private void HandleCustomIntent(string extra)
    {
        Debug.Log("Enter HandleCustomIntent");
        Debug.Log(extra);
    }
}
