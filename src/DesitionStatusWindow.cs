/*
 * Holds Inspector references to the widgets of a unit status window: mobile suit and pilot frames,
 * name, level and experience, limit-break sprites, attack, defense, field type, speed, skill
 * panels, map skill, cost and movement, and a set of slayer bonus markers. There are no methods,
 * so other code must read these fields and fill them in.
 */
using System.Collections.Generic;
using UnityEngine;

public class DesitionStatusWindow : MonoBehaviour
{
	/// <summary>
	/// The mobile suit frame keeps its rarity and type sprites next to it, and the pilot frame
	/// keeps its rarity sprite next to it.
	/// </summary>
	public GameObject msFrame;
	public UISprite msFrameRarity;
	public UISprite msFrameType;

	public GameObject pilot;
	public GameObject pilotFrame;
	public UISprite pilotFrameRarity;

	public UILabel nameLabel;
	/// <summary>
	/// The paired "1" and "2" labels and sprites give two slots for the same stat.
	/// </summary>
	public UILabel level1Label;
	public UILabel level2Label;
	public UILabel nextLevelLabel;
	public UISlider nextLevelBar;
	public List<UISprite> limitSprites;
	public UILabel attack1Label;
	public UILabel attack2Label;
	public UILabel defense1Label;
	public UILabel defense2Label;
	public UISprite fieldTypeType1Sprite;
	public UISprite fieldTypeType2Sprite;
	public UILabel speedLabel;

	public List<DesitionSkillPanel> detailsSkillPanels;

	public GameObject mapSkillPanel;
	public UILabel mapSkillPanelSkill;
	public GameObject mapSkillPanelSkillDetail;

	public UILabel totalCostLabel;
	public UILabel movementLabel;
	public GameObject chgPilot;
	public UILabel prNameLabel;
	public GameObject prDetailBtn;
	public UISprite matchInfoSprite;
	public GameObject slayer;
	public GameObject slayerEventLimited;
	public GameObject slayerFbLimited;
	public GameObject slayerFatkx15;
	public GameObject slayerFatkx2;
	public GameObject slayerFatkx3;
	public GameObject slayerFlatkx5;
    public GameObject slayerAtkx5;
    public GameObject slayerPtx15;
	public GameObject chgMS;
	public	UILabel		msName;
	public	GameObject	msDetailBtn;
	public	UITexture	pilotFrameMSTexture;
	public GameObject priorityWarning;
	public GameObject priorityBtn;
}
