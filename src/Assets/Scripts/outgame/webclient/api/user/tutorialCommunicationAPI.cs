/*
 * Starts the tutorial communication request, passing the step number converted to its decimal
 * string.
 */
using WebClient;

namespace WebClient.API
{
	public class tutorialCommunicationAPI : AppAPIRequest<tutorialCommunicationResponse>
	{
		public void Request(int tutorialStep)
		{
			Request (new tutorialCommunication (new tutorialCommunicationRequest (tutorialStep.ToString ()), Success, Failure, TimeOut));
		}
	}
}
