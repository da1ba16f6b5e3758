/*
 * Request body carrying one type value fixed at construction.
 */
namespace WebClient.API
{
	public class partyListRequest
	{
		public int type;

		public partyListRequest(int in_type)
		{
			type = in_type;
		}
	}
}
