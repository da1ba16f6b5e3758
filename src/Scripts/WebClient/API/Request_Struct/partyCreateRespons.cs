/*
 * Reply type with no fields of its own beyond ApiStructBase.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class partyCreateRespons : ApiStructBase
    {

    }
}
