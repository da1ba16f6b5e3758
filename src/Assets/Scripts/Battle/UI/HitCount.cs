/*
 * Shows the hit counter. Zero or less hides it, 1 shows the hit label, and higher counts show the
 * combo number tinted from color_list_. Repeating the current count, which starts at 1, changes
 * nothing.
 */
using UnityEngine;
using Battle.Updater;

namespace Battle.UI
{
	public class HitCount : MonoBehaviour
	{
		[System.Serializable]
		public class NumberColor
		{
			public int number_;
			public Color color_;
		}
		[SerializeField] NumberColor[] color_list_;
		[SerializeField] GameObject hit_;
		[SerializeField] GameObject combo_;
		[SerializeField] SpriteNumber sprite_number_;
		int number_ = 1;

		public void Set(int number)
		{
			if (number_ != number)
			{
				number_ = number;
				gameObject.SetActive(false);
				hit_.SetActive(false);
				combo_.SetActive(false);
				if (number_ > 0)
				{
					gameObject.SetActive(true);
					if (number_ <= 1)
					{
						hit_.SetActive(true);
					}
					else
					{
						combo_.SetActive(true);
						sprite_number_.int_value = number_;
						if (color_list_.Length > 0)
						{
							// Scans from the end for the first threshold not above the count,
							// falling back to entry 0; for example, thresholds {0, 10, 30} with a
							// count of 15 pick entry 1.
							int cc = color_list_.Length - 1;
							for (; cc > 0; --cc)
							{
								if (color_list_[cc].number_ <= number_)
								{
									break;
								}
							}
							sprite_number_.color = color_list_[cc].color_;
						}
					}
				}
			}
		}
	}
}
