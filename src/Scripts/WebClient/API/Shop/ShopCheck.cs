/*
 * Asks the server about one rare-manadite product. ShopCheckAPI.Request wraps the product id in a
 * ShopCheckRequest, builds a shopCheck job and hands it to the inherited Request. The shopCheck
 * constructor fills the URL template with the product id and a fixed check type. Success later
 * parses the JSON body into a ShopCheckRespons that holds a list of shop items, runs its update()
 * and passes it, with the current error, to the stored callback.
 */
using System.Collections.Generic;
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class ShopCheckRequest
    {
        public string productId;

        public ShopCheckRequest(string product)
        {
            this.productId = product;
        }
    }

    //リクエストのデータはココで用意しておく
    public class ShopCheckRespons : WebClient.Struct.ApiStructBase
    {
        public List<ShopData.Shop_Item_Data> items;
    }

    //サーバに問い合わせ
    public class shopCheck : ApiRequestBase
    {
        /// <summary>
        /// Two placeholders: {0} takes the product id and {1} the check type.
        /// </summary>
        protected string requestPath = "api/shop/raremanadite/check/{0}/{1}";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateShopCheck(ShopCheckRespons res, ErrorClass error);
        private DelegateShopCheck del_success;

        public shopCheck(ShopCheckRequest req, DelegateShopCheck func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            //0:テストがコールするよ、1:ストアのレシート通信だから、このIDだよ
            int checkType = 1;
            // A product id X turns the template into api/shop/raremanadite/check/X/1.
            this.param.url_ = string.Format(this.param.url_, req.productId, checkType);
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            ShopCheckRespons respons = ParseResponse<ShopCheckRespons>(json);
            respons.update();
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<ShopCheckRespons>(json);
        }
    }
    //ゲーム側から使用するWebApi呼び出しクラス
    public class ShopCheckAPI : AppAPIRequest<ShopCheckRespons>
    {
        public ShopCheckAPI()
        { }

        public void Request(string product)
        {
            this.Request<shopCheck>(new shopCheck(new ShopCheckRequest(product), Success, Failure, TimeOut));
        }
    }
}
