/*
 * Parsed reply to a market exchange: an integer success field and a msg string.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class marketExchangeRespons : ApiStructBase
    {

        public int success;
        public string msg;

    }
}
