/*
 * A popup built on AbstractPopup. Both animation-finished callbacks pass straight to the base
 * class, and the button handlers, including close, run no code of their own.
 */
using UnityEngine;


public class MSPilotDetailPopup : AbstractPopup
{
	public void OnPressedRideOnPilotButton()
	{
	}
	public void OnPressedRideOffPilotButton()
	{
	}
	public void OnPressedShowDetailedButton()
	{
	}
	public void OnPressedEnhanceButton()
	{
	}
	public override void OnPressedCloseButton()
	{
	}
	public override void OnOpenAnimationFinished()
	{
		base.OnOpenAnimationFinished();
	}
	public override void OnCloseAnimationFinished()
	{
		base.OnCloseAnimationFinished();
	}
}
