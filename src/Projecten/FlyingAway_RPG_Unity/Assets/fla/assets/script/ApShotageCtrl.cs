/*
 * Shows and hides an AP-shortage popup that is driven by the shared
 * QuestParamData.param.bApShortage flag. ApShortageWindow opens the popup only when that flag is
 * set and the window is hidden. OnClose and OnBuyOrUse both hide every popup part and clear the
 * flag. OnBuyOrUse first adds the maximum AP to the current AP, then asks QuestCtrl to refresh the
 * gauge.
 */
using UnityEngine;

public class ApShotageCtrl : MonoBehaviour {

	[SerializeField] private UISprite Window;
	[SerializeField] private UISprite BuyUseButton;
	[SerializeField] private UISprite CloseButton;
	[SerializeField] private UILabel BuyUseLable;
	[SerializeField] private UILabel  CloseLable;
	[SerializeField] private UILabel ApShortage;

	private QuestCtrl quest;
	/// <summary>
	/// Chooses the button caption in ApShortageWindow; only Start assigns it, setting it to false.
	/// </summary>
	private bool bUseOrBuy; //false->购入，true->使用

    void Start () 
	{
		quest = new QuestCtrl ();
		Window.enabled 	= false;
		BuyUseButton.enabled 	= false;
		CloseButton.enabled 	= false;
		BuyUseLable.enabled 	= false;
		 CloseLable.enabled 	= false;
		bUseOrBuy = false;
		ApShortage.enabled = false;
    }
	
	void Update () 
	{
	}

	public void ApShortageWindow(){

		if (QuestParamData.param.bApShortage == true) {
			// This guard stops an already open window from being set up again when the method is
			// called repeatedly.
			if (Window.enabled == false){
				Window.enabled 	= true;
				BuyUseButton.enabled 	= true;
				CloseButton.enabled 	= true;
				BuyUseLable.enabled 	= true;
				CloseLable.enabled 	= true;
				ApShortage.enabled				= true;
				if (bUseOrBuy == true) {
					BuyUseLable.text = "アイテムを使用する";
				}
				else{
					BuyUseLable.text = "アイテムを購入する";
				}
			}
		} 
	}

	public void OnClose(){		// 閉じるボタンタップ

			Window.enabled 	= false;
			BuyUseButton.enabled 	= false;
			CloseButton.enabled 	= false;
			BuyUseLable.enabled 	= false;
			CloseLable.enabled 	= false;
			QuestParamData.param.bApShortage = false;
			ApShortage.enabled				= false;

	}

	public void OnBuyOrUse(){		// Buyボタンタップ

    	// No cap is applied here; for example, nNowAp_ 3 with nMaxAp_ 50 gives 53.
    	QuestParamData.param.nNowAp_ = QuestParamData.param.nNowAp_ + QuestParamData.param.nMaxAp_;

			Window.enabled 	= false;
			BuyUseButton.enabled 	= false;
			CloseButton.enabled 	= false;
			BuyUseLable.enabled 	= false;
			CloseLable.enabled 	= false;
			QuestParamData.param.bApShortage = false;
			ApShortage.enabled				= false;

			// The gauge refresh runs after the AP change, so it can show the new value.
			quest.SetApGaugeUpDate();

	}

}
