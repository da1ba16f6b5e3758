/*
 * Fetches the shop's item list with a plain GET that takes no parameters. ShopItemListAPI.Request
 * builds a shopItemList job from an empty ShopItemListRequest and hands it to the inherited
 * Request. On success the JSON body is parsed into ShopItemListRespons, which carries the server
 * time as a string and the list of shop items. Its update() runs before the stored callback
 * receives it together with the current error.
 */
using System.Collections.Generic;
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class ShopItemListRequest
    {
        public ShopItemListRequest()
        { }
    }

    //リクエストのデータはココで用意しておく
    public class ShopItemListRespons : WebClient.Struct.ApiStructBase
    {
        public string serverTime;
        public List<ShopData.Shop_Item_Data> items;
    }

    //サーバに問い合わせ
    public class shopItemList : ApiRequestBase
    {
        /// <summary>
        /// The path has no placeholders, so the constructor leaves the url_ from GetJobParam
        /// unformatted.
        /// </summary>
        protected string requestPath = "api/shop/item/list";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateShopItemList(ShopItemListRespons res, ErrorClass error);
        private DelegateShopItemList del_success;

        public shopItemList(ShopItemListRequest req, DelegateShopItemList func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            ShopItemListRespons respons = ParseResponse<ShopItemListRespons>(json);
            respons.update();
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<ShopItemListRespons>(json);
        }
    }
    //ゲーム側から使用するWebApi呼び出しクラス
    public class ShopItemListAPI : AppAPIRequest<ShopItemListRespons>
    {
        public ShopItemListAPI()
        { }

        public void Request()
        {
            this.Request<shopItemList>(new shopItemList(new ShopItemListRequest(), Success, Failure, TimeOut));
        }
    }

}
