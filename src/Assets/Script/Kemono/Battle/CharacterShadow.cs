/*
 * Pins this object under its parent's horizontal position at world height 0.01 with no world
 * rotation, each time Character.Update calls it with a delta.
 */
using UnityEngine;

namespace Battle
{
	// キャラクターモデルの足元に置かれるオブジェクト用のコンポーネント。
	// 位置を足元の地面に、向きを固定する。
	public class CharacterShadow : MonoBehaviour
	{
		void Update()
		{
		}

		// デルタ時間加算
		public void Update(float delta_time)
		{
			transform.localPosition = Vector3.zero;
			Vector3 temp = transform.position;
			temp.y = 0.01f;
			transform.position = temp;
			transform.rotation = Quaternion.identity;
		}
	} // class CharacterShadow
} // namespace Battle
