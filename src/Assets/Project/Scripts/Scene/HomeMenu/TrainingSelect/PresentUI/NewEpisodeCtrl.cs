/*
 * Writes the given string straight into _EpisodeLabel as the episode name.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    public class NewEpsodeCtrl : MonoBehaviour
    {
        [SerializeField]
        UILabel _EpisodeLabel;

        public void SetParam(string FileName)
        {
            _EpisodeLabel.text = FileName;
        }

    }
}
