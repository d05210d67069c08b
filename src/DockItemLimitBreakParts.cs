/*
 * Holds inspector references to the MS status window widgets that DockItemLimitBreakManager fills
 * from the training item response.
 */
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;

public class DockItemLimitBreakParts : MonoBehaviour {
	public GameObject msFrame;
	public UILabel nameLabel;
	
	public UISprite	msFrameRarity;
	
	public UILabel levelLabel;
	public UILabel nextLevelLabel;
	public UISlider nextLevelBar;
	
	
	public UILabel attackLabel;
	public UILabel defenseLabel;
	
	public UILabel speedLabel;
	
	/// <summary>
	/// Needs at least four sprites, because four are reset to none before the limit markers are
	/// lit.
	/// </summary>
	public List<UISprite> limitList;
	
	public UISprite	msFrameType;
	
	public UISprite fieldTypeSprite1;
	public UISprite fieldTypeSprite2;
	
	public List<SkillPanel> skillPanels;
	
	public UILabel	totalCost;
	
	public UILabel	movementLabel;
	
	public GameObject	msMixPanel;


}
