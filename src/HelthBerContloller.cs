/*
 * Controls a health slider whose value is _nowHP / 100. SetStatus adds an amount at once, while
 * SetStatusAnimation moves the bar toward a target by 0.05 every 0.01 seconds through repeating
 * invokes of SliderMinus or SliderPlus, which stop once the value passes the target.
 */
using UnityEngine;

public class HelthBerContloller : MonoBehaviour {
	public UISlider _slider;
	private float _divTarget;
	private float _nowHP;
	private readonly float MOVE_BAR_SPEED = 0.05f;
	private readonly float MOVE_BAR_PITCH = 0.01f;
	private readonly string SLIDER_MINUS_METHOD_NAME = "SliderMinus";
	private readonly string SLIDER_PLUS_METHOD_NAME = "SliderPlus";

	void Start () {
		_nowHP = 100;
		_slider.value = 1f;
	}

	// ロード時に初期化
	public void InitStatus()
	{
		_nowHP = 100;
		_slider.value = 1f;
	}

	/// <summary>
	/// Negative damage lowers the bar: _nowHP 100 plus -25 gives value 0.75. _nowHP is not clamped,
	/// and the animated path never updates it.
	/// </summary>
	public void SetStatus( float damage)
	{
		if(_slider != null)
		{
			_nowHP += damage;
			_slider.value = _nowHP * 0.01f;
		}
		else
		{
			Debug.LogError("Slider for null");
		}
	}
	
	// アニメーション
	public void SetStatusAnimation(float div)
	{
		// An equal value starts nothing. Any running animation is cancelled before a new one, so
		// only one direction runs at a time.
		if(this._slider.value > div)
		{
			_divTarget = div;
			if(IsInvoking(SLIDER_MINUS_METHOD_NAME) || IsInvoking(SLIDER_PLUS_METHOD_NAME)) {
				CancelInvoke();
			}
			InvokeRepeating(SLIDER_MINUS_METHOD_NAME, 0f, MOVE_BAR_PITCH);
		}
		else if(_slider.value < div)
		{
			_divTarget = div;
			if(IsInvoking(SLIDER_MINUS_METHOD_NAME) || IsInvoking(SLIDER_PLUS_METHOD_NAME)) {
				CancelInvoke();
			}
			InvokeRepeating(SLIDER_PLUS_METHOD_NAME, 0f, MOVE_BAR_PITCH);
		}
	}
	
	public void SliderMinus()
	{
		_slider.value -= MOVE_BAR_SPEED;
		// Stops only after passing the target: animating from 1.0 to 0.72 ends at 0.70.
		if(_slider.value < _divTarget) {
			CancelInvoke();
		}
	}

	public void SliderPlus()
	{
		_slider.value += MOVE_BAR_SPEED;
		if(_slider.value > _divTarget) {
			CancelInvoke();
		}
	}

}
