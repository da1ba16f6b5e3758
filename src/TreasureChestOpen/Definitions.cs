/// <summary>
/// 定義定数.
/// </summary>
namespace TreasureChestOpen
{
    public static class Definitions
    {
        public const int     SelectTreasureMax = 3;   // 選択できる宝箱の最大値
    }
}
