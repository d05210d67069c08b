/*
 * Drives a multi-step enhancement screen by switching which UI panels are active: the unit list
 * and its buttons, a base-unit detail popup, a material picker with its status, a confirmation
 * view and a result view. Each public method is one step of that flow and sets only the panels
 * that the step changes. The screen therefore stays consistent only when the methods are called in
 * flow order: show and select a base, select a material, confirm, then either start the next
 * enhancement or cancel back. ToBack returns the starting list from any step.
 */
using UnityEngine;

public class MixPopManagerScript_m : MonoBehaviour {

	public bool isMS;
	public GameObject baseMSPopupObj;
	public GameObject basePilotPopupObj;
	public GameObject uiButtonObj;
	public GameObject uiUnitPanelObj;
	public GameObject uiMaterialButtonObj;
	public GameObject uiMaterialUnitPanelObj;
	public GameObject uiMaterialStatusObj;
	public GameObject uiConfirmStatusBaseObj;
	public GameObject uiConfirmStatusMaterialObj;
	public GameObject uiConfirmResultPanelObj;
	public GameObject uiResultStatusObj;
	public GameObject uiResultResultPanelObj;
	
	public void tabChange() {
		
		// The flag is inverted before the call, so exchangeUnitList receives the newly chosen tab.
		isMS = !isMS;
		
		exchangeUnitList(isMS);
	}
	
	
	private void exchangeUnitList(bool isMS) {
		
	}
	
	/// <summary>
	/// Sets all eleven panels explicitly, so unlike the other transitions it does not depend on
	/// which step came before.
	/// </summary>
	public void ToBack() {
		uiButtonObj.SetActive(true);
		uiUnitPanelObj.SetActive(true);
		baseMSPopupObj.SetActive(false);
		uiMaterialButtonObj.SetActive(false);   
		uiMaterialUnitPanelObj.SetActive(false);
		uiMaterialStatusObj.SetActive(false);
		uiConfirmStatusBaseObj.SetActive(false);
		uiConfirmStatusMaterialObj.SetActive(false);
		uiConfirmResultPanelObj.SetActive(false);
		uiResultStatusObj.SetActive(false);
		uiResultResultPanelObj.SetActive(false);
	}
	
	public void ShowBaseDetail() {
		baseMSPopupObj.SetActive(true);
	}
	
	public void CloseBaseDetail() {
		baseMSPopupObj.SetActive(false);
	}
	
	public void SelectBase() {
		baseMSPopupObj.SetActive(false);
		uiButtonObj.SetActive(false);
		uiUnitPanelObj.SetActive(false);
		uiMaterialButtonObj.SetActive(true);   
		uiMaterialUnitPanelObj.SetActive(true);
		uiMaterialStatusObj.SetActive(true);
	}
	
	/// <summary>
	/// Undoes SelectBase and also reopens the base detail popup, giving the state that
	/// ShowBaseDetail leaves.
	/// </summary>
	public void CancelBase() {
		baseMSPopupObj.SetActive(true);
		uiButtonObj.SetActive(true);
		uiUnitPanelObj.SetActive(true);
		uiMaterialButtonObj.SetActive(false);   
		uiMaterialUnitPanelObj.SetActive(false);
		uiMaterialStatusObj.SetActive(false);
	}
	
	/// <summary>
	/// Hides the material picker and shows both confirmation status panels and the confirmation
	/// result panel.
	/// </summary>
	public void SelectMaterial() {
		uiMaterialButtonObj.SetActive(false);   
		uiMaterialUnitPanelObj.SetActive(false);
		uiMaterialStatusObj.SetActive(false);
		uiConfirmStatusBaseObj.SetActive(true);
		uiConfirmStatusMaterialObj.SetActive(true);
		uiConfirmResultPanelObj.SetActive(true);
	}
	
	public void CancelMaterial() {
		uiMaterialButtonObj.SetActive(true);   
		uiMaterialUnitPanelObj.SetActive(true);
		uiMaterialStatusObj.SetActive(true);
		uiConfirmStatusBaseObj.SetActive(false);
		uiConfirmStatusMaterialObj.SetActive(false);
		uiConfirmResultPanelObj.SetActive(false);
	}
	
	public void EnhancementConfirm() {
		uiConfirmStatusBaseObj.SetActive(false);
		uiConfirmStatusMaterialObj.SetActive(false);
		uiConfirmResultPanelObj.SetActive(false);
		uiResultStatusObj.SetActive(true);
		uiResultResultPanelObj.SetActive(true);
	}
	
	/// <summary>
	/// Goes from the result view back to the material picker rather than to the unit list, so
	/// another material can be chosen next.
	/// </summary>
	public void NextEnhancement() {
		uiMaterialButtonObj.SetActive(true);
		uiMaterialUnitPanelObj.SetActive(true);
		uiMaterialStatusObj.SetActive(true);
		uiResultStatusObj.SetActive(false);
		uiResultResultPanelObj.SetActive(false);
	}

}
