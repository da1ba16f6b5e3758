/*
 * Declares an empty request type and a response whose responce field holds a list of
 * InformationData and a viewInfo integer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    /// <summary>
    /// リクエスト用クラス
    /// </summary>
    public class informationListRequest
    {
        public informationListRequest()
        {
        }
    }

    /// <summary>
    /// レスポンス用クラス
    /// </summary>
    public class informationListRespons : ApiStructBase
    {
        public Information responce;

        #region class
        /// <summary>
        /// [Serializable] lets Unity serializers such as JsonUtility fill this nested object.
        /// </summary>
        [Serializable]
        public class Information
        {
            public List<InformationData> informations;
            public int viewInfo;        // 未閲覧数。0=SP

            public Information() { }
        }

        #endregion


        public informationListRespons()
        {
        }
    }
}
