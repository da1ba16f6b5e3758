/*
 * One information entry: banner, title, web link, type and a new flag.
 */
namespace WebClient.Struct
{
	public class InformationData
	{
		public string banner;
		public string days;
		public int infoId;
		public int infoType;
		public int newFlg;
		public string title;
		public string webUrl;
	}
}
