/*
 * Base plumbing for one server call: a request subclass builds a cached HttpJobParam from the
 * server root plus its own Path, and results come back through Success, Failure or TimeOut.
 * Success decrypts the body into the json field, which subclasses then read with ParseResponse.
 * Failure and TimeOut build an ErrorClass and hand it to the delegates given at construction.
 * Subclass constructors fetch GetJobParam first and then adjust the object it returns.
 */
using System;
using System.Net;
using System.IO;
using System.Security.Cryptography;

using UnityEngine;
using LitJson;

using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class ErrorClass
    {
		/// <summary>
		/// Fallback text used whenever a failure body is missing or unparsable, and for every
		/// timeout.
		/// </summary>
		public const string default_error_message_ = "サーバとの通信に失敗しました。\n電波のよいところで再度お試しください。";

		public const int default_error_code_ = 9999;

        public int code;

        public string message;

        /// <summary>
        /// Parameterless constructor lets JsonMapper.ToObject create an instance in Failure before
        /// filling code and message.
        /// </summary>
        public ErrorClass() { }

        /** コンストラクタ */
        public ErrorClass(int in_code, string in_message)
        {
            code = in_code;
            message = in_message;
        }
    }

	//JSON不正通信時の返却用
	public class ApiResponseStruct
    {
		public string response;
		public ErrorClass error;
    }

	public abstract class ApiRequestBase : HttpReceiveInterface
	{
		/// <summary> リトライ </summary>
		protected int retry = 5;

		/// <summary> タイムアウト </summary>
		protected int timeout = 10000;

        protected string bxx;

        protected string json = string.Empty;

        protected HttpJobParam param;

        protected ErrorClass error;

		protected Encryption encryption;

        protected MethodType method;

        public DelegateFailure m_failure;

        public DelegateTimeOut m_timeout;

        public ApiRequestBase(DelegateFailure failure, DelegateTimeOut time_out) 
        {
            m_failure = failure;
            m_timeout = time_out;
			encryption = new Encryption();
        }

        /// <summary>
        /// Built once on first access, so later changes to Path, method, retry or timeout do not
        /// reach the cached object; subclasses therefore edit param directly.
        /// </summary>
        public HttpJobParam GetJobParam
        {
            get
            {
                if (param == null)
                {
                    param = new HttpJobParam(WebConfig.SERVER_PATH + Path, method, this, retry, timeout);
                }
                return param;
            }
        }

		public virtual string Path
		{
			get
			{
				return bxx;
			}
		}

        public ErrorClass getErrorInfo()
        {
            return error;
        }

		/// <summary>
		/// Api成功
		/// </summary>
        /// <param name="www_">webデータ</param>
		public virtual void Success(WWW www_)
		{
			Debug.Log(www_.text);

			// Later parsing sees the decoded text, not the raw body, so subclasses must call this
			// before ParseResponse.
			string result = encryption.Decode(www_.text);

			json = result;
		}

		/// <summary>
		/// Api失敗
		/// </summary>
        /// <param name="www_">webデータ</param>
		public virtual void Failure(WWW www_)
		{
			Debug.LogError("Failure");
			
			ErrorClass error_data = null;

			// Three routes lead to the default error: an empty body, a body JsonMapper rejects, or
			// a mapping result that is still null.
			if ( !string.IsNullOrEmpty(www_.text) )
			{
				try
				{
					error_data = JsonMapper.ToObject<ErrorClass>(www_.text);
				}
				catch( System.Exception ex )
				{
					Debug.Log(ex.Message);
					error_data = new ErrorClass(ErrorClass.default_error_code_, ErrorClass.default_error_message_);
				}
			}

			if ( error_data == null )
			{
				error_data = new ErrorClass(ErrorClass.default_error_code_, ErrorClass.default_error_message_);
			}

			m_failure ( error_data );
		}

        /// <summary>
        /// APi失敗(タイムアウト)
        /// </summary>
        public virtual void TimeOut ()
        {
			Debug.LogError("Timeout");

			ErrorClass error_data = new ErrorClass(ErrorClass.default_error_code_, ErrorClass.default_error_message_);

            m_timeout (error_data);
        }

        public T ParseResponse<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

		public abstract ApiStructBase GetResponse();
	}
}
