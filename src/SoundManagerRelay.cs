/*
 * Forwards UI events to SoundManagerScript's singleton; OnClick plays the inner-menu sound only
 * when playSoundOnClick is set.
 */
using UnityEngine;
using Evmelio.Common;

public class SoundManagerRelay : MonoBehaviour {

	public bool playSoundOnClick = false;
	
	public void PlayInnerMenuButtonSound(){
		SoundManagerScript.Instance.PlaySEonPushInnerMenuButton();
	}
	
	public void PlayLevelUpSound(){
		SoundManagerScript.Instance.PlaySEonUpgradedUnitLevelsUp();
	}
	
	public void OnClick(){
		if(playSoundOnClick){
			PlayInnerMenuButtonSound();
		}
	}
}
