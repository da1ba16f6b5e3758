/*
 * Holds a serializable start point and end point for a line, both starting at the origin.
 */
using UnityEngine;
namespace HomeMenu
{
	[System.Serializable]
	public class CharacterMoveLine
	{
				public Vector3 start_point_ = Vector3.zero;				//< 始点	
				public Vector3 end_point_ = Vector3.zero;				//< 終点
	}
}
