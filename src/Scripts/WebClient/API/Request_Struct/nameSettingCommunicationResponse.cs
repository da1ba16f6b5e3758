/*
 * Reply type with no fields of its own; only ApiStructBase members apply.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class nameSettingCommunicationResponse : ApiStructBase
    {

    }
}
