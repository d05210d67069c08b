/*
 * Holds only inspector-assigned NGUI references for a unit status window, grouped by the screen
 * that uses them: remodel, shared status, skill, mix and enhance. There are no methods here, so
 * other code must read these fields and fill the labels, sprites, sliders and popup lists itself.
 * Each reference stays null unless it is set in the scene or prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class MixCheckStateWindow : MonoBehaviour
{
    // 改造画面用
    public AwakePartsPanel awakePartsPanel;
    public UIButton awakeBtn;
    public UILabel awakeErrorLabel;
	public GameObject cationText;
	public GameObject awakeItemsPanel;
	public UILabel cationTextLabel;
    public List<SkillPanel> skillPanels;

    // 共通
    public GameObject msFrame;
    public UILabel nameLabel;
    public UISprite raritySprite;
	public UISprite typeSprite;
    public UILabel levelLabel;
    public UILabel nextLevelLabel;
    public UISlider nextLevelBar;
    public List<UISprite> limitSprites;
    public UILabel attackLabel;
    public UILabel defenceLabel;
	public UISprite type1Sprite;
	public UISprite type2Sprite;
    public UILabel totalCostLabel;
	public UILabel movementLabel;
	public UILabel speedLabel;

    // スキル画面
    public GameObject msSkillPartsPanel;
    public GameObject msSkillPanelmsFrame;
    public UILabel msSkillPanelNameLabel;
    public UISprite msSkillPanelRaritySprite;
    public UIPopupList msSkillPanelSkillList;
    public UILabel msSkillPanelSkillLabel;
    public GameObject msSkillPanelSkillPanel;
    public UILabel msSkillPanelSkillExplain;
	public UILabel msSkillPanelSkillFeedback;

    // 合成画面
    public GameObject msMixPanel;
    public GameObject msMixPanelMSFrame;
    public UILabel msMixPanelNameLabel;
    public UISprite msMixPanelRaritySprite;
	public UISprite msMixPanelTypeSprite;
    public UILabel msMixPanelLevelLavel;

    // 強化用
    public GameObject m_MSFrame;
    public UILabel m_NameLabel;
    public UISprite m_RaritySprite;
    public UILabel m_LevelLabel;
    public UIPopupList m_SkillList;
    public GameObject m_SkillPanel;
    public UILabel m_SkillPanelSkill;
    public GameObject m_SkillPanelSkillList;
    public UILabel m_SkillPanelSkillExplain;
}
