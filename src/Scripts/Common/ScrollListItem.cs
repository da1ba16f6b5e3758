using UnityEngine;

/// <summary>
/// スクロールリストのアイテム
/// </summary>
public class ScrollListItem : MonoBehaviour
{}
