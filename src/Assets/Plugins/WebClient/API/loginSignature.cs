/*
 * Signs a login. loginSignatureRequest turns a nonce and a secret into a hex SHA-512 signature,
 * and loginSignature sends the nonce, signature and device id as path segments of a GET to
 * api/login/signature/{0}/{1}/{2}. No field keeps the secret itself; only its hash, taken together
 * with the nonce, leaves the constructor. Success calls update() on the parsed
 * loginSignatureRespons, whose loginData reports success plus uuid, deviceId, userId and publicId,
 * and passes it to the success delegate.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class loginSignatureRequest
	{
		public string nonce = string.Empty;
		public string signature = string.Empty;
		public string deviceId = string.Empty;

		// コンストラクタ
		public loginSignatureRequest( string in_nonce, string in_secret, string in_deviceId )
		{
			nonce = in_nonce;

			// nonceとシークレットから署名を生成
			SHA512 sha = SHA512.Create();
			// The hashed text is exactly "nonce=" + nonce + "&secret=" + secret in UTF-8, so any
			// change in order, separators or encoding gives a different signature.
			string source = string.Format( "nonce={0}&secret={1}", nonce, in_secret );
			byte[] hash = sha.ComputeHash( Encoding.UTF8.GetBytes( source ) );
			StringBuilder sb = new StringBuilder();
			foreach( byte b in hash )
			{
				// Each byte becomes two lower-case hex digits, so 0x0A gives "0a", and the 64-byte
				// SHA-512 hash yields a 128-character signature.
				sb.Append( b.ToString( "x2" ) );
			}
			signature = sb.ToString();

			deviceId = in_deviceId;
		}
	}

	// レスポンス情報
	public class loginSignatureRespons : ApiStructBase
	{
		public LoginData loginData;

		public class LoginData
		{
			public bool success;
			public string uuid;
			public string deviceId;
			public string userId;
			public string publicId;
		}
	}

	// ログインチェック
	public class loginSignature : ApiRequestBase
	{
		// コンストラクタ
		public loginSignature( loginSignatureRequest req, DelegateLoginSignature func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.GET;
			// The order is nonce, signature, deviceId, matching the three path placeholders.
			param.url_ = string.Format( param.url_, req.nonce, req.signature, req.deviceId ); // 引数をURLに埋め込み
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateLoginSignature( loginSignatureRespons res, ErrorClass error);
		private DelegateLoginSignature del_success;

		// パス
		protected string requestPath = "api/login/signature/{0}/{1}/{2}";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			loginSignatureRespons res = ParseResponse<loginSignatureRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<loginSignatureRespons>(json);
		}

	}

	// ログインチェック
	public class loginSignatureAPI : AppAPIRequest<loginSignatureRespons>
	{
		// リクエスト
		public void Request( string in_nonce, string in_secret, string in_deviceId )
		{
			Request<loginSignature>( new loginSignature(  new loginSignatureRequest( in_nonce, in_secret, in_deviceId )
			                                               , new loginSignature.DelegateLoginSignature(Success)
			                                               , new DelegateFailure(Failure)
			                                               , new DelegateTimeOut(TimeOut)
			                                             ));
		}
	}


}
