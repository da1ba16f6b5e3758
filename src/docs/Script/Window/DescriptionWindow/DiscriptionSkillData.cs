using UnityEngine;

/// <summary>
/// スキルデータ用
/// </summary>
public class DiscriptionSkillData : MonoBehaviour 
{
	[SerializeField]
	private UILabel _SkillName1;	//スキル名1
	[SerializeField]
	private UILabel _SkillDiscription1;	//スキル説明1
	[SerializeField]
	private GameObject _SkillName2;	//スキル名2
	[SerializeField]
	private UILabel _SkillDiscription2;	//スキル説明2

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="skill_name1"></param>
	/// <param name="skill_discription1"></param>
	/// <param name="skill_name2"></param>
	/// <param name="skill_discription2"></param>
	public void Initialize(string skill_name1, string skill_discription1, string skill_name2, string skill_discription2)
	{
		_SkillName1.text = skill_name1;
		_SkillDiscription1.text = skill_discription1;
		if (null != _SkillName1.text && string.Empty != _SkillName1.text)
		{
			_SkillName2.GetComponent<UILabel>().text = skill_name2;
			_SkillDiscription2.text = skill_discription2;
		}
	}
}
