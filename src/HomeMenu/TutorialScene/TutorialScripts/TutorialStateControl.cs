/*
 * Sends tutorial progress through a state machine. TutorialProgression stores the step and an
 * optional continuation, then enters TutorialCommunication, whose OnEnter sends the request. On
 * success a communication state calls TutorialCommunicationEnd, which runs the stored
 * continuation. On error it shows the error window and calls OnEnter again when the window closes,
 * so the request repeats until it succeeds.
 */
using UnityEngine;
using System;
/// <summary>
/// プレイヤーのステートを管理するステートマシン
/// </summary>
public class TutorialStateControl : StateMachineBase<TutorialStateControl>
{
	public string	userName;
	private int		stepNum;
	private Action	nextAction;
	
    /// <summary>
    /// stepNum and nextAction are stored before SetState so that the state's OnEnter can read
    /// stepNum from the machine.
    /// </summary>
    public void TutorialProgression(int step, Action next = null)
    {
		Debug.Log(step);
		this.stepNum = step;
        this.nextAction = next;
        SetState<TutorialCommunication>();
    }
    
    public void TutorialNameSetting(Action next, string m_userName)
    {
        next();
    }

    /// <summary>
    /// nextAction may be null, in which case completion does nothing more.
    /// </summary>
    void TutorialCommunicationEnd()
    {
        if (nextAction != null)
        {
            nextAction();
        }
    }

	/// <summary>
	/// 通信状態
	/// </summary>
	public class TutorialCommunication : StateBase<TutorialStateControl>
	{
		private WebClient.API.tutorialCommunicationAPI tutorial_communication_Data = new WebClient.API.tutorialCommunicationAPI();
		public override void OnEnter()
		{
			// The handlers are set again on every entry, including retries started from the error
			// window.
			tutorial_communication_Data.success_handler  = Success;
			tutorial_communication_Data.failure_handler  = Error;
			tutorial_communication_Data.Request(state_machine_.stepNum);
		}

		void Success(WebClient.API.tutorialCommunicationResponse responce)
		{
             state_machine_.TutorialCommunicationEnd();
		}

		void Error(WebClient.API.ErrorClass responce)
		{
			GameSystem.instance.error_window.Open(responce, false, false, (bool result) => OnEnter());
		}
	}

    public class TutorialNameSettingCommunication : StateBase<TutorialStateControl>
    {
        private WebClient.API.nameSettingCommunicationAPI tutorial_name_communication = new WebClient.API.nameSettingCommunicationAPI();
        
        public override void OnEnter()
        {

            tutorial_name_communication.success_handler = Success;
            tutorial_name_communication.failure_handler = Error;
            tutorial_name_communication.Request(state_machine_.userName);
        }
        
        void Success(WebClient.API.nameSettingCommunicationResponse responce)
        {
            // The local name changes only after the server has accepted it.
            GameSystem.instance.user_parameter_.user_data_.userName = state_machine_.userName;
            state_machine_.TutorialCommunicationEnd();
        }
        
        void Error(WebClient.API.ErrorClass responce)
        {
            GameSystem.instance.error_window.Open(responce, false, false, (bool result) => OnEnter());
        }
    }

}
