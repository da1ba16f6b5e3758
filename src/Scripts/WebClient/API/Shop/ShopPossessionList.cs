/*
 * Fetches the list of possession-expansion offers with a parameterless GET.
 * ShopPossessionListAPI.Request builds a shopPossessionList job from an empty
 * ShopPossessionListRequest and hands it to the inherited Request. On success the JSON is parsed
 * into ShopPossessionListRespons, whose items list uses ShopData.Shop_Possession_Data rather than
 * the Shop_Item_Data of the ordinary item list. update() runs on it before the stored callback
 * receives it with the current error.
 */
using System.Collections.Generic;
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class ShopPossessionListRequest
    {
        public ShopPossessionListRequest()
        { }
    }

    //リクエストのデータはココで用意しておく
    public class ShopPossessionListRespons : WebClient.Struct.ApiStructBase
    {
        /// <summary>
        /// The element type differs from the item-list responses, so the two lists are not
        /// interchangeable.
        /// </summary>
        public List<ShopData.Shop_Possession_Data> items;
    }

    //サーバに問い合わせ
    public class shopPossessionList : ApiRequestBase
    {
        /// <summary>
        /// The path has no placeholders, so the URL is used as GetJobParam returns it.
        /// </summary>
        protected string requestPath = "api/shop/expandPossession/list";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateShopPossessionList(ShopPossessionListRespons res, ErrorClass error);
        private DelegateShopPossessionList del_success;

        public shopPossessionList(ShopPossessionListRequest req, DelegateShopPossessionList func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            ShopPossessionListRespons respons = ParseResponse<ShopPossessionListRespons>(json);
            respons.update();
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<ShopPossessionListRespons>(json);
        }
    }
    //ゲーム側から使用するWebApi呼び出しクラス
    public class ShopPossessionListAPI : AppAPIRequest<ShopPossessionListRespons>
    {
        public ShopPossessionListAPI()
        { }

        public void Request()
        {
            this.Request<shopPossessionList>(new shopPossessionList(new ShopPossessionListRequest(), Success, Failure, TimeOut));
        }
    }

}
