/*
 * Request body holding only the type given to its constructor.
 */
namespace WebClient.API
{
	public class questChanceZoneRequest
	{
		public int type;

		public questChanceZoneRequest(int in_type)
		{
			type = in_type;
		}
	}
}
