/*
 * Confirmation popup: Init must supply the limit-break dialog before GoNextAction forwards the
 * item-use request, and closing plays a sound and destroys the popup.
 */
using UnityEngine;


using Evmelio.Common;

public class FinalCheckDialog : MonoBehaviour {

	ItemLimitBreakDialog itemLimitBreakDialog;

	public void Init(ItemLimitBreakDialog _itemLimitBreakDialog){
		this.itemLimitBreakDialog = _itemLimitBreakDialog;
	}

	public void GoNextAction(){

		itemLimitBreakDialog.ItemUseRepuest();

	}
	public void CloseAction(){
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		GameObject.Destroy (this.gameObject);
	}
}
