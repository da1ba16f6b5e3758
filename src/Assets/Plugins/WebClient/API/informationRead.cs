/*
 * Marks notices as read with a POST. informationReadAPI.Request turns a list of notice ids into a
 * comma-joined string. informationRead wraps that string in abs<string>, serializes it with
 * LitJson and sets it as the POST body. The parsed informationReadRespons, with the notice list
 * and unread count, then goes to the success delegate. It shares the path api/information with
 * informationList, which uses GET instead.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class informationReadRequest
	{
		public string reads;

		// コンストラクタ
		public informationReadRequest( List<int> in_reads )
		{
			// Joins ids with commas and no trailing comma: [3, 7, 12] gives "3,7,12", an empty
			// list gives an empty string, and a null list throws when Count is read.
			reads = string.Empty;
			for( int i = 0; i < in_reads.Count; i++ )
			{
				reads += in_reads[i].ToString();
				if( in_reads.Count > i + 1 ) reads += ",";
			}
		}
	}

	// レスポンス情報
	public class informationReadRespons : ApiStructBase
	{
		public List<InformationData> informations;
		public int unreadCount;
	}

	// 通知を既読状態にする
	public class informationRead : ApiRequestBase
	{
		// コンストラクタ
		public informationRead( informationReadRequest req, DelegateInformationRead func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.POST;
			// The whole joined string becomes one value, so the ids travel as a single
			// comma-separated string rather than as a JSON array.
			abs<string> data = new abs<string>( req.reads );
			param.setPostParam( LitJson.JsonMapper.ToJson( data ) );
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInformationRead( informationReadRespons res, ErrorClass error);
		private DelegateInformationRead del_success;

		// パス
		protected string requestPath = "api/information";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			informationReadRespons res = ParseResponse<informationReadRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<informationReadRespons>(json);
		}

	}

	// 通知を既読状態にする
	public class informationReadAPI : AppAPIRequest<informationReadRespons>
	{
		// リクエスト
		public void Request( List<int> in_reads )
		{
			Request<informationRead>( new informationRead(  new informationReadRequest( in_reads )
			                                                , new informationRead.DelegateInformationRead(Success)
			                                                , new DelegateFailure(Failure)
			                                                , new DelegateTimeOut(TimeOut)
			                                              	));
		}
	}


}
