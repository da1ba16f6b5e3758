/*
 * Asset that pairs a ResourceData with a text asset and can be created from the
 * ScriptableObject/Resources menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Resources/InnerResourceData")]
public class InnerResourceData : ScriptableObject {
	public ResourceData resource_data_;
	public TextAsset data_;
}
