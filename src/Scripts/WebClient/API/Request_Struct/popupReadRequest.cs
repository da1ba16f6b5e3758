/*
 * Joins the given integers into one comma-separated string that popupRead sends.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class popupReadRequest : object
    {
        public string reads;

        public popupReadRequest(List<int> in_reads)
        {
            reads = string.Empty;
            // The input [3, 7, 9] becomes 3,7,9, and a comma is added after every item except the
            // last. An empty list leaves an empty string, and a null list throws at Count.
            for(int i = 0;i < in_reads.Count;i++)
            {
                reads += in_reads[i].ToString();
                if( in_reads.Count > i +1)
                {
                    reads += ",";
                }
            }
        }
    }
}
