namespace Battle
{
	/// <summary>
	/// バトルの乱数(シードを決めると同じ並びになる)
	/// </summary>
	public class BattleRandom
	{
		private System.Random random_ = new System.Random();

		public System.Random random
		{
			get { return random_; }
		}

		public int seed
		{
			set { random_ = new System.Random( value ); }
		}

		/// <summary>
		/// min 以上 max 未満の整数
		/// </summary>
		public int Range( int min, int max )
		{
			return random_.Next( min, max );
		}
	}
}
