/*
 * Holds the name that nameSettingCommunication formats into its url; it starts empty and the
 * constructor replaces it.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class nameSettingCommunicationRequest : object
    {
        public string name = string.Empty;

        public nameSettingCommunicationRequest(string m_name)
        {
            // ユーザー名をセット
            this.name = m_name;
        }
    }
}
