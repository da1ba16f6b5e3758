/*
 * Evolution record that ties an equipment type and id to an item id and its amount.
 */
namespace WebClient.Struct
{
	public class EvolData
	{
		public int equiType;
		public int equiId;
		public int evolId;
		public int evolItemId;
		public int evolItemValue;
		public string createTime;
		public string updateTime;
	}
}
