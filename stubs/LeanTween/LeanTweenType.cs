// Stand-in for LeanTween's LeanTweenType: the eases the game sets.
public enum LeanTweenType
{
	linear,
	easeInOutQuad,
	easeInBack,
	easeInCirc,
}
