/*
 * Shows a point total on one label by appending "pt" to the integer, so 120 is shown as 120pt.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace TrainingSelect_Present
{
	public class StatusParamCtrl : MonoBehaviour
	{
		[SerializeField]
		private UILabel _Point = null;

		public void SetParam( int in_point )
		{
			_Point.text = in_point + "pt";
		}
	}
}
