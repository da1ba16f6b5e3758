/*
 * Holds a coroutine for a number of frames or seconds of CoroutineUpdater time, counted from the
 * Update after the yield. Both 3 frames and 0.5 seconds at 0.2 per Update resume on the third
 * Update.
 */
namespace Battle.Updater
{
	/// <summary>
	/// CoroutineUpdater のコルーチンを指定の時間(秒)またはフレーム数だけ待たせる
	/// </summary>
	public class CoroutineWait : YieldInstruction
	{
		private float seconds_;
		private int frames_;
		private bool is_frame_;

		public CoroutineWait( float seconds )
		{
			seconds_ = seconds;
		}

		public CoroutineWait( int frames )
		{
			frames_ = frames;
			is_frame_ = true;
		}

		public override bool MoveNext()
		{
			if( is_frame_ )
			{
				return --frames_ > 0;
			}
			seconds_ -= CoroutineUpdater.delta_time;
			return seconds_ > 0.0f;
		}
	}
}
