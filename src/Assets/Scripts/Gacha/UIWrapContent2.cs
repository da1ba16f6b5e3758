using UnityEngine;

/// <summary>
/// ガチャのページを並べる UIWrapContent (itemSize: ページの間隔, cullContent: 見えないページを非表示にするか)
/// </summary>
public class UIWrapContent2 : UIWrapContent
{
}
