// Part of the NGUI stand-in: UISlider, a progress bar that the player can drag.
public class UISlider : UIProgressBar
{
}
