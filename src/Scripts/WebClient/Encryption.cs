using UnityEngine;
using System.Security.Cryptography;

namespace WebClient {
    /// <summary>
    /// 暗号化クラス
    /// </summary>
    public class Encryption
    {
        /// <summary> ENCODE方式</summary>
        private const string ENC = "UTF-8";

        public Encryption() {
        }

        /// <summary>
        /// 文字列を暗号化
        /// </summary>
        /// <param name="str">変換したい文字列</param>
        /// <returns>暗号化文字列</returns>
        public string Encode(string str)
        {
            return str;
        }

        /// <summary>
        /// 文字列を復号
        /// </summary>
        /// <param name="str">復号したい文字列</param>
        /// <returns>復号文字列</returns>
        public string Decode(string str)
        {
            return str;
        }
    }
}
