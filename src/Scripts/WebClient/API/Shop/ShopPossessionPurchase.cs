/*
 * Buys one possession-expansion offer by id, following the same flow as the item purchase but on
 * the expandPossession path. ShopPossessionPurchaseAPI.Request wraps the id, the
 * shopPossessionPurchase constructor formats it into the URL of a GET job, and the inherited
 * Request sends it. The response type adds no fields to ApiStructBase. Success parses it, runs
 * update() and then calls the stored callback with it and the current error.
 */
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class ShopPossessionPurchaseRequest
    {
        public int shopItemId;

        public ShopPossessionPurchaseRequest(int m_shopItemId)
        {
            shopItemId = m_shopItemId;
        }
    }

    //リクエストのデータはココで用意しておく
    public class ShopPossessionPurchaseRespons : WebClient.Struct.ApiStructBase
    {

    }

    //サーバに問い合わせ
    public class shopPossessionPurchase : ApiRequestBase
    {
        protected string requestPath = "api/shop/expandPossession/buy/{0}";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateShopPossessionPurchase(ShopPossessionPurchaseRespons res, ErrorClass error);
        private DelegateShopPossessionPurchase del_success;

        public shopPossessionPurchase(ShopPossessionPurchaseRequest req, DelegateShopPossessionPurchase func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            // An id of 7 turns the template into api/shop/expandPossession/buy/7.
            this.param.url_ = string.Format(this.param.url_, req.shopItemId.ToString());
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            ShopPossessionPurchaseRespons respons = ParseResponse<ShopPossessionPurchaseRespons>(json);
            respons.update();
            // The callback runs last, after update() has been called on the response.
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<ShopPossessionPurchaseRespons>(json);
        }
    }
    //ゲーム側から使用するWebApi呼び出しクラス
    public class ShopPossessionPurchaseAPI : AppAPIRequest<ShopPossessionPurchaseRespons>
    {
        public ShopPossessionPurchaseAPI()
        { }
        public void Request(int shopItemId)
        {
            this.Request<shopPossessionPurchase>(new shopPossessionPurchase(new ShopPossessionPurchaseRequest(shopItemId), Success, Failure, TimeOut));
        }
    }

}
