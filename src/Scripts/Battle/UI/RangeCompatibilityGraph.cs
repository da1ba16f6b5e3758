/*
 * Draws the range compatibility diagram for one attack. SetGraph first restores the ResetGraph
 * baseline: every icon and arrow hidden, the critical group shown and the bad group hidden. It
 * then shows the icons for the attacker's and target's ranges. kWeak lights one critical arrow
 * chosen by the attacker's range. kResist replaces the critical group with the bad group and
 * lights one bad arrow. Any other compatibility leaves only the icons showing.
 */
using UnityEngine;
using static Definitions;

namespace Battle {
	namespace UI {
		public class RangeCompatibilityGraph : MonoBehaviour {
			[SerializeField]
			UISprite icon_short_ = null;
			[SerializeField]
			UISprite icon_middle_ = null;
			[SerializeField]
			UISprite icon_long_ = null;
			[SerializeField]
			UISprite critical_allows_ = null;
			[SerializeField]
			UISprite critical_top_left_arrow_ = null;
			[SerializeField]
			UISprite critical_top_right_arrow_ = null;
			[SerializeField]
			UISprite critical_bottom_arrow_ = null;
			[SerializeField]
			UISprite bad_allows_ = null;
			[SerializeField]
			UISprite bad_top_left_arrow_ = null;
			[SerializeField]
			UISprite bad_top_right_arrow_ = null;
			[SerializeField]
			UISprite bad_bottom_arrow_ = null;

			public void SetGraph(CharacterRange attacker_range, CharacterRange target_range, BattleDefinitions.RangeCompatibility compatibility) {
				ResetGraph();

				// If both sides have the same range only one icon appears; short against long
				// shows the short and long icons.
				icon_short_.gameObject.SetActive(attacker_range == CharacterRange.kShort || target_range == CharacterRange.kShort);
				icon_middle_.gameObject.SetActive(attacker_range == CharacterRange.kMiddle || target_range == CharacterRange.kMiddle);
				icon_long_.gameObject.SetActive(attacker_range == CharacterRange.kLong || target_range == CharacterRange.kLong);

				switch (compatibility) {
					case BattleDefinitions.RangeCompatibility.kWeak:
						// Critical arrow by attacker range: short uses the bottom arrow, middle
						// the top-left and long the top-right.
						switch (attacker_range) {
							case CharacterRange.kShort:
								critical_bottom_arrow_.gameObject.SetActive(true);
								break;
							case CharacterRange.kMiddle:
								critical_top_left_arrow_.gameObject.SetActive(true);
								break;
							case CharacterRange.kLong:
								critical_top_right_arrow_.gameObject.SetActive(true);
								break;
							default:
								break;
						}
						break;
					case BattleDefinitions.RangeCompatibility.kResist:
						critical_allows_.gameObject.SetActive(false);
						bad_allows_.gameObject.SetActive(true);
						// Bad arrow by attacker range: short uses the top-right arrow, middle the
						// bottom and long the top-left.
						switch (attacker_range) {
							case CharacterRange.kShort:
								bad_top_right_arrow_.gameObject.SetActive(true);
								break;
							case CharacterRange.kMiddle:
								bad_bottom_arrow_.gameObject.SetActive(true);
								break;
							case CharacterRange.kLong:
								bad_top_left_arrow_.gameObject.SetActive(true);
								break;
							default:
								break;
						}
						break;
				}
			}

			/// <summary>
			/// Also serves on its own to clear the graph; the critical group stays visible as its
			/// baseline.
			/// </summary>
			public void ResetGraph() {
				icon_short_.gameObject.SetActive(false);
				icon_middle_.gameObject.SetActive(false);
				icon_long_.gameObject.SetActive(false);
				critical_allows_.gameObject.SetActive(true);
				critical_top_left_arrow_.gameObject.SetActive(false);
				critical_top_right_arrow_.gameObject.SetActive(false);
				critical_bottom_arrow_.gameObject.SetActive(false);
				bad_allows_.gameObject.SetActive(false);
				bad_top_left_arrow_.gameObject.SetActive(false);
				bad_top_right_arrow_.gameObject.SetActive(false);
				bad_bottom_arrow_.gameObject.SetActive(false);
			}
		}
	}
}
