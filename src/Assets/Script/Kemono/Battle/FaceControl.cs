using UnityEngine;

/// <summary>
/// 顔のモデルの目印(表情のアニメーターが付いているオブジェクト)
/// </summary>
[RequireComponent( typeof( Animator ) )]
public class FaceControl : MonoBehaviour
{
}
