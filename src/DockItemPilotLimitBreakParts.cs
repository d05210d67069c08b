/*
 * Holds inspector references to the pilot status window widgets that the manager's pilot path
 * fills; limitList needs four sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class DockItemPilotLimitBreakParts : MonoBehaviour {

	public UISprite raritySprite;
	
	public UISprite pilotFrame;
	public UILabel nameLabel;
	
	
	
	public UILabel levelLabel;
	public UILabel nextLevelLabel;
	public UISlider nextLevelBar;
	
	public List<UISprite> limitList;
	
	public UILabel attackLabel;
	public UILabel defenseLabel;
	
	
	public List<SkillPanel> skillPanels;
	
	public UILabel	totalCostLabel;

}
