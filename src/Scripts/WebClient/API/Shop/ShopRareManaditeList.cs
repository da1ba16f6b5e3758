/*
 * Requests the rare-manadite shop listing. The shopRareManaditeList constructor fixes the URL's
 * single placeholder to 1 and sets GET. Success parses the reply into ShopRareManaditeListRespons,
 * calls update() and passes it, with the current error, to the callback given at construction. The
 * request object carries no data, so every call goes to the same URL.
 */
using System.Collections.Generic;
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class ShopRareManaditeListRequest
    {
        public ShopRareManaditeListRequest()
        { }
    }

    //リクエストのデータはココで用意しておく
    public class ShopRareManaditeListRespons : WebClient.Struct.ApiStructBase
    {
        public string serverTime;
        public List<ShopData.Shop_ReaManadite_Data> reamanadaites;
        public int userReamanadaite;
        public int isFirst;
        public string birthday;
        public int isBuyable;
        public int payments;
    }

    //サーバに問い合わせ
    public class shopRareManaditeList : ApiRequestBase
    {
        /// <summary>
        /// {0} is the only placeholder, and the constructor always fills it with 1.
        /// </summary>
        protected string requestPath = "api/shop/raremanadite/list/{0}";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateShopRareManaditeList(ShopRareManaditeListRespons res, ErrorClass error);
        private DelegateShopRareManaditeList del_success;

        public shopRareManaditeList(ShopRareManaditeListRequest req, DelegateShopRareManaditeList func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            // The literal 1 fills {0}, giving api/shop/raremanadite/list/1.
            this.param.url_ = string.Format(this.param.url_, 1); 
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            ShopRareManaditeListRespons respons = ParseResponse<ShopRareManaditeListRespons>(json);
            respons.update();
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<ShopRareManaditeListRespons>(json);
        }
    }

}
