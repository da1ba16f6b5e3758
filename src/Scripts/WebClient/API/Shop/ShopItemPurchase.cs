/*
 * Buys one shop item by id. ShopItemPurchaseAPI.Request wraps the id in a ShopItemPurchaseRequest,
 * the shopItemPurchase constructor puts it into the URL of a GET job, and the inherited Request
 * sends it. ShopItemPurchaseRespons declares no fields of its own, so the callback gets only what
 * ApiStructBase holds, after update() has run on it, plus the current error.
 */
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class ShopItemPurchaseRequest
    {
        public int shopItemId;

        public ShopItemPurchaseRequest(int m_shopItemId)
        {
            shopItemId = m_shopItemId;
        }
    }

    //リクエストのデータはココで用意しておく
    public class ShopItemPurchaseRespons : WebClient.Struct.ApiStructBase
    {

    }

    //サーバに問い合わせ
    public class shopItemPurchase : ApiRequestBase
    {
        /// <summary>
        /// {0} receives the item id as text.
        /// </summary>
        protected string requestPath = "api/shop/item/buy/{0}";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateShopItemPurchase(ShopItemPurchaseRespons res, ErrorClass error);
        private DelegateShopItemPurchase del_success;

        public shopItemPurchase(ShopItemPurchaseRequest req, DelegateShopItemPurchase func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            // An id of 42 turns the path into api/shop/item/buy/42; the purchase is sent as a GET,
            // not a POST.
            this.param.url_ = string.Format(this.param.url_, req.shopItemId.ToString());
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            ShopItemPurchaseRespons respons = ParseResponse<ShopItemPurchaseRespons>(json);
            respons.update();
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<ShopItemPurchaseRespons>(json);
        }
    }
    //ゲーム側から使用するWebApi呼び出しクラス
    public class ShopItemPurchaseAPI : AppAPIRequest<ShopItemPurchaseRespons>
    {
        public ShopItemPurchaseAPI()
        { }

        public void Request(int shopItemId)
        {
            this.Request<shopItemPurchase>(new shopItemPurchase(new ShopItemPurchaseRequest(shopItemId), Success, Failure, TimeOut));
        }
    }

}
