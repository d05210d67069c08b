// Stands in for NGUI: the slider, a progress bar that the user can drag.
public class UISlider : UIProgressBar
{
}
