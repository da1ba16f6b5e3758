/*
 * Opens one treasure box of a quest. questOpenTreasureBoxAPI.Request packs a hash code, a box
 * number and a stone flag into a questOpenTreasureBoxRequest, the questOpenTreasureBox constructor
 * formats the three into a GET URL, and the inherited Request sends the job. On success the JSON
 * is parsed into questOpenTreasureBoxRespons, update() runs, and the stored callback receives the
 * response together with the current error. The response lists box entries, each with an open
 * flag, item count, item id, item type and box number.
 */
using System;
using System.Collections.Generic;
using WebClient;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    //リクエストのデータはココで用意しておく
    public class questOpenTreasureBoxRequest
    {
        /// <summary>
        /// Values are fixed at construction because the property setters are private.
        /// </summary>
        public questOpenTreasureBoxRequest(string hash_code, int box_no, int use_stone)
        {
            this.hash_code = hash_code;
            this.box_no = box_no;
            this.use_stone = use_stone;
        }

        public string hash_code { get; private set; }  // questNextに割り当てられたHashCode
        public int box_no { get; private set; }        // 宝箱No. 1,2,3,4,5
        public int use_stone { get; private set; }     // ダイヤ消費　0：消費しない　1：消費する
    }

    public class questOpenTreasureBoxRespons : WebClient.Struct.ApiStructBase
    {
        /// <summary>
        /// Marked [Serializable] so that Unity's serializer can handle the nested box entries.
        /// </summary>
        [Serializable]
        public class TreasureBox
        {
            public int openFlg;
            public int itemCount;
            public int itemId;
            public int itemType;
            public int no;
        }
        public List<TreasureBox> treasureBox;
    }

    //questOpenTreasureBoxAPI
    public class questOpenTreasureBox : ApiRequestBase
    {
        protected string requestPath = "api/quests/openTreasureBox/{0}/{1}/{2}";
        public override string Path
        {
            get { return requestPath; }
        }

        public delegate void DelegateQuestOpenTreasureBox(questOpenTreasureBoxRespons res, ErrorClass error);
        private DelegateQuestOpenTreasureBox del_success;

        public questOpenTreasureBox(questOpenTreasureBoxRequest req, DelegateQuestOpenTreasureBox func, DelegateFailure failure, DelegateTimeOut time_out)
            : base(failure, time_out)
        {
            this.param = this.GetJobParam;
            this.param.method_ = MethodType.GET;
            // The hash code is placed into the path as given, so box 3 opened without stones ends
            // the path with /3/0 after the hash.
            this.param.url_ = string.Format(this.param.url_, req.hash_code, req.box_no, req.use_stone);
            this.del_success = func;
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);
            questOpenTreasureBoxRespons respons = ParseResponse<questOpenTreasureBoxRespons>(json);
            respons.update();
            del_success(respons, this.error);
        }

        public override Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<questOpenTreasureBoxRespons>(json);
        }
    }

    //ゲーム側から使用するWebApi呼び出しクラス
    public class questOpenTreasureBoxAPI : AppAPIRequest<questOpenTreasureBoxRespons>
    {
        public questOpenTreasureBoxAPI()
        { }

        public void Request(string hash_code, int box_no, int use_stone)
        {
            this.Request<questOpenTreasureBox>(new questOpenTreasureBox(new questOpenTreasureBoxRequest(hash_code, box_no, use_stone), Success, Failure, TimeOut));
        }
    }
}
