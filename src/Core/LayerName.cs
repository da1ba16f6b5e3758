public enum LayerName
{
    Default			= 0,		// デフォルト
    TransparentFX	= 1,		// エフェクト
    IgnoreRaycast	= 2,		// レイキャストを無視
    Water			= 4,		// 水面
    UI				= 5,		// UI
    Background		= 8,		// 背景
    Frame			= 9,		// 枠組
}
