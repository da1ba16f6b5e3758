/*
 * Request and response shapes for the map travel call: two ints go out, and one TravelData comes
 * back.
 */
using UnityEngine;
using LitJson;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class mapTravelRequest
	{
		// コンストラクタ
		public mapTravelRequest( int event_id, int map_id )
		{
			// With private setters, these ids stay as the constructor assigned them, since nothing
			// else in the class sets them.
			this.event_id = event_id;
			this.map_id = map_id;
		}
	
		// プロパティ
		public int event_id { get; private set; }
		public int map_id { get; private set; }
	}

	// レスポンス情報
	public class mapTravelRespons : ApiStructBase
	{
		public TravelData travelData;
	}

}
