/*
 * Turns a server API error into a popup and decides what happens when its button is pressed. Open
 * maps the error code to an ErrorActionType, builds the message and button list, and routes to the
 * maintenance window, the scrolling popup or the common popup. Button presses come back to
 * PushButton, which reads the stored action type and callback, so each instance tracks only the
 * most recent Open. Init should supply the parent transform before a maintenance error needs it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ErrorWindow
{
    /// <summary>
    /// Any code not listed in GetErrorActionType becomes kNone, the only type that can offer a
    /// retry choice.
    /// </summary>
    public enum ErrorActionType
    {
        kNone = 0,
        kGoStore = 1,
        kGoTitle,
        kMaintenance,
        kServiceEnd,
    }

    private Action<bool>	callback_			= default(Action<bool>);
    private ErrorActionType	action_type_		= ErrorActionType.kNone;
    private MaintenanceWindow maintenance_		;
    private Transform		root_				= null;

    public ErrorWindow()
    {
    }

    public void Init( Transform root )
    {
        root_ = root;
    }

    public void Open( WebClient.API.ErrorClass error, bool is_select, bool mask, Action<bool> callback )
    {
        // Replaces any callback from an earlier Open that was never answered.
        callback_ = callback;

        string message = error.message;
        List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
        action_type_ = GetErrorActionType(error);

        // Every button list starts with OK, which reports true to PushButton.
        list.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK, () => { PushButton( true ); } ) );

        // Cancel and the retry question are added only for plain errors; typed actions keep a
        // single OK button.
        if ( is_select && action_type_ == ErrorActionType.kNone)
        {
            list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () => { PushButton(false); }));
            message += "\nリトライしますか？";
        }

		if(action_type_ != ErrorActionType.kServiceEnd)
		{
			// Codes are zero-padded to five digits, so 9010 appears as 09010; the service-end
			// message omits this code.
			message += "\n\n\n\n\n　　　　　　　　　　　　　　　　　　　　お問い合わせコード:" + error.code.ToString("D5");
		}

        if ( action_type_ == ErrorActionType.kMaintenance )
        {
            // The maintenance window is loaded from Resources once and reused, parented under
            // root_ without keeping its world position.
            if ( maintenance_ == null )
            {
                MaintenanceWindow prefab = Resources.Load<MaintenanceWindow>("Prefabs/System/MaintenanceWindow");
                maintenance_ = GameObject.Instantiate<MaintenanceWindow>( prefab );
                maintenance_.name = prefab.name;
                maintenance_.transform.SetParent( root_, false );
            }

            // This path ignores the button list; the maintenance window's own buttons lead to the
            // title.
            maintenance_.Open( message, GameSystem.instance.publicId, mask );
        }
		else if ( action_type_ == ErrorActionType.kServiceEnd)
		{
			// Service-end uses the scrolling popup with no buttons from this class, so PushButton
			// is not wired on this path.
			GameSystem.instance.scroll_popup_window.Open( message, null, mask );
		}
		else if(error.code == 9999)
		{
			DateTime closeTime = DateTime.Now;
			
			DateTime openTime = new DateTime(2017,10,13,12,0,0);
			// Before the fixed cutoff the usual message is shown; from then on it is replaced by a
			// fixed service-end notice while keeping the same buttons.
			if(closeTime.Ticks < openTime.Ticks)
			{				
				GameSystem.instance.common_popup_window.Open(message, list, mask);
			}
			else
			{			
				message = "【重要】\n" +
			 "\n「学戦都市アスタリスクフェスタ 煌めきのステラ」サービス終了のお知らせ" +
			 "\n" +
			 "\n「学戦都市アスタリスクフェスタ 煌めきのステラ」 は、" +
			 "\n2017年7月13日をもちましてサービスを終了いたしました。 " +
			 "\n長らくのご愛顧、ありがとうございました。" +
			 "\n" +
			 "\n";
				GameSystem.instance.common_popup_window.Open(message, list, mask);
			}
		}
        else
        {
            GameSystem.instance.common_popup_window.Open( message, list, mask );
        }
    }
    private ErrorActionType GetErrorActionType( WebClient.API.ErrorClass error )
    {
        switch ( error.code )
        {
        case 9008:
            return ErrorActionType.kGoStore;
        case 9010:
            return ErrorActionType.kMaintenance;
        case 9001:
        case 9002:
        case 9003:
        case 9004:
        case 9005:
        case 9006:
        case 9007:
        case 9009:
            return ErrorActionType.kGoTitle;
		case 90000:
        case 99999:
			return ErrorActionType.kServiceEnd;
		default:
            return ErrorActionType.kNone;
        }
    }

    /// <summary>
    /// kGoStore opens the store page and still reports to the callback; title-bound types force the
    /// Title scene and never call it.
    /// </summary>
    private void PushButton( bool result )
    {
        switch ( action_type_ )
        {
        case ErrorActionType.kGoStore:
            Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.app" );
            if ( callback_ != null ) { callback_( result ); callback_ = null; }
            break;

        case ErrorActionType.kGoTitle:
        case ErrorActionType.kMaintenance:
        case ErrorActionType.kServiceEnd:
            GameSystem.instance.scene_manager.NextSceneEnforce( SceneName.Title, null );
            break;

        case ErrorActionType.kNone:
        default:
            if ( callback_ != null ) { callback_( result ); callback_ = null; }
            break;
        }
        // Cleared on every path so a stale callback cannot fire on a later press.
        callback_ = null;
    }
}
