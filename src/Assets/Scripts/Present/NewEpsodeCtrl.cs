/*
 * Writes the given name into the new-episode label.
 */
using UnityEngine;

namespace Present
{
	public class NewEpsodeCtrl : MonoBehaviour
	{
		[SerializeField] private UILabel	_EpisodeLabel	= null;

		public void SetParam(string FileName)
		{
			_EpisodeLabel.text = FileName;
		}
	}
}
