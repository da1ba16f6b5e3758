/// <summary>
/// Contract for an animation that can be played forward, reversed and polled for its end.
/// </summary>
public interface IAnimation
{
	void play();
	void reverse();
	bool isEnd ();
}
