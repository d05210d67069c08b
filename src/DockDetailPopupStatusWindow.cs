/*
 * Holds Inspector references to the widgets of a unit status window and has no logic of its own.
 * DockPRMixSceneManagerV2 fills part of it from a pilot record: the image frame, name, rarity,
 * level, experience bar, limit-break icons, attack, defense, skill panels and total cost.
 */
using System.Collections.Generic;
using UnityEngine;

public class DockDetailPopupStatusWindow : MonoBehaviour
{
	public UIButton saleBtn;
	public UIButton leaderSetBtn;
	public UIButton prioritySetBtn;
	public GameObject sliderZone;
	public GameObject sliderCmt;
	public UILabel nameLabel;
	public UILabel level1Label;
	public UILabel level2Label;
	public UILabel nextLevelLabel;
	public UISlider nextLevelBar;
	/// <summary>
	/// StatusSetting writes indexes 0 to 3 directly, so this list needs at least four sprites.
	/// </summary>
	public List<UISprite> limitSprites;
	public UILabel attack1Label;
	public UILabel attack2Label;
	public UILabel defense1Label;
	public UILabel defense2Label;
	public UISprite fieldType1Sprite;
	public UISprite fieldType2Sprite;
	/// <summary>
	/// Skill entries are assigned to these panels by their position in the skills list, and panels
	/// past max_skill are hidden.
	/// </summary>
	public List<SkillPanel> skillPanels;
	public GameObject mapSkillPanel;
	public UILabel mapSkillPanelSkillLabel;
	public GameObject mapSkillPanelSkillDetail;
	public UILabel totalCostLabel;
	public UILabel movementLabel;
	public UILabel speedLabel;
	public UISprite matchInfoSprite;
	public UIButton skillDelbtn;
	public GameObject skillPanel;
	public UILabel skillPanelSkillLabel;
	public GameObject skillPanelSkillDetail;
	public UISprite msFrame;
	public UISprite raritySprite;
	public UISprite typeSprite;
	public UITexture msTexture;
	public UISprite pilotFrame;
	public UILabel pilotNameLabel;
	public UILabel pilotChgBtnLabel;
	public UIButton pilotOutBtn;
	public UISprite pilotFrameRaritySprite;
	public GameObject prDetailBtn;
	public UIButton powerUpBtn;
	public GameObject slayerObject;
	public GameObject eventLimited;
	public GameObject fbLimited;
	public GameObject fatkx15;
	public GameObject fatkx2;
	public GameObject fatkx3;
	public GameObject flatkx5;
	public GameObject atkx5;
	public GameObject ptx15;
	public UILabel msName;
	public UIButton msChgBtn;
	public UILabel msChgBtnLabel;
	public GameObject msDetailBtn;
	public UILabel checkText;
	public UIPopupList skillFrame;
	public UILabel skillFrameLabel;
	public UILabel skillExplane;
	public UILabel skillSlot;
	public UIButton decideButton;
}
