/*
 * Pairs a costume's state with its EvolData record in one list entry.
 */
using System;

namespace WebClient.Struct
{
	[Serializable]
	public class CostumeListData
	{
		public CostumeData costumeData;
		public EvolData evolData;
	}
}
