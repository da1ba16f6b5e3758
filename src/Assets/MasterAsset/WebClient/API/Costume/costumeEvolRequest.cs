/*
 * Request body carrying one id, set by the constructor.
 */
namespace WebClient.API
{
	/// <summary>
	///コスチュームの進化
	/// </summary>
	public class costumeEvolRequest
	{
		public int id;

		public costumeEvolRequest(int in_id)
		{
			id = in_id;
		}
	}
}
