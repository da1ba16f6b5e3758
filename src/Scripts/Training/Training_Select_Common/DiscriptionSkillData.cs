/*
 * Fills one or two skill name and description labels; the second pair is written only when the
 * first name is non-empty, otherwise it keeps its earlier text.
 */
using UnityEngine;

namespace TrainingSelect_Common
{
	public class DiscriptionSkillData : MonoBehaviour
	{
		[SerializeField]
		private UILabel _SkillName1;
		[SerializeField]
		private UILabel _SkillDiscription1;

		[SerializeField]
		private GameObject _SkillName2;
		[SerializeField]
		private UILabel _SkillDiscription2;

		public void Initialize(string skill_name1, string skill_discription1, string skill_name2, string skill_discription2)
		{
			_SkillName1.text = skill_name1;
			_SkillDiscription1.text = skill_discription1;

			if(_SkillName1.text != null && _SkillName1.text != string.Empty)
			{
				// _SkillName2 is a GameObject, so it must carry a UILabel component.
				_SkillName2.GetComponent<UILabel>().text = skill_name2;
				_SkillDiscription2.text = skill_discription2;
			}
		}
	}
}
