/*
 * Shows a detail popup for one dock unit, either a mobile suit (MS) or a pilot. The unit is found
 * by the id in PlayerPrefs key "dock_user_unit_id", looked up in the lists cached by
 * DockResponseManager. Start opens the popup and fills the MS or pilot window through MSSetting or
 * PilotSetting, chosen by a per-scene tab preference; ChgPilotDetail and ChgMSDetail switch views
 * by rewriting that key first. SetRebuildUnit fills the MS window from a typed Unit and makes
 * Start skip. Button handlers hide the popup and spawn child popups or load scenes, and closing
 * may post changed priorities to the server and reload the scene.
 */
#pragma warning disable 168
#pragma warning disable 219
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Util;
public class DockDetailPopupScriptV2 : MonoBehaviour
{
	/// <summary>
	/// Id of the unit or pilot being shown. MSSetting and PilotSetting refresh it from
	/// "dock_user_unit_id", so after a switch it holds whichever id was written last; ChgPriority
	/// and the skill popups use it.
	/// </summary>
	public string user_unit_id;

	[SerializeField]
	private UIButton AwakeButton;

	[SerializeField]
	private UIButton SkillDelButton;

	public GameObject msDetailPrefab;

	public GameObject prDetailPrefab;

	public DockMSSellPopupManagerV2 sellDesitionPrefab;

	public DockPRSellPopupManagerV2 prsellDesitionPrefab;

	public DropCheckManagerV2 dropCheckPrefab;

	public DropCheck2ManagerV2 dropCheck2Prefab;

	public SkillDetailPopupScriptV2 skillDetailPrefab;

	public ForceSkillDetailPopupScriptV2 forceSkillDetailPrefab;

	public PilotSkillDetailPopupScriptV2 pilotSkillDetailPrefab;

	public SkillDetailPRPopupScriptV2 skillDetailPRPrefab;

	public ReaderChgManagerV2 readerChgPopPrefab;

	public SkillDelPopScriptV2 skillDelPopPrefab;

	public DockPriorityPopupV2 priorityPopPrefab;

	[SerializeField]
	private GameObject msSkillDelPopupPrefab;

	[SerializeField]
	private GameObject popupObject;

	[SerializeField]
	private GameObject container;

	[SerializeField]
	private DockDetailPopupStatusWindow msStatusWindow;

	[SerializeField]
	private DockDetailPopupStatusWindow pilotStatusWindow;

	/// <summary>
	/// The sliders work on 0..1, while priorities are whole numbers 0..9. MSSetting writes
	/// priority/9, and OnChangedAttackNumber/OnChangedDefenseNumber round value*9 back into the
	/// labels, which OnPressedPartyDetailClose and ChgPriority then parse.
	/// </summary>
	public UISlider attackSlider;

	public UISlider defenseSlider;

	public UILabel attackLabel;

	public UILabel defenseLabel;

	/// <summary>
	/// Set when the shown MS has attack_priority 10, which this code treats as the party leader; a
	/// leader's priority edits are discarded on close instead of being sent.
	/// </summary>
	private bool readerFlog;

	/// <summary>
	/// Priorities as loaded, compared on close with the label values to decide whether a server
	/// update is needed; they stay 0 when the scene is not DockPartySetting.
	/// </summary>
	private int ori_attackNum;

	private int ori_defenseNum;

	/// <summary>
	/// Scene loaded by OnPressedPilotChgBtn with "unity:" prefixed; can be set in the inspector.
	/// </summary>
	public string pilotSelectLevel = "DockPilotSelect";

	/// <summary>
	/// Both lists hold IDictionary entries from DockResponseManager; a unit and a pilot are linked
	/// when the unit's "pilot_id" equals the pilot's "user_unit_id".
	/// </summary>
	private IList units;

	private IList pilots;

	/// <summary>
	/// Tracks which animator trigger Toggle fires next; it starts false, so the first Toggle opens
	/// the popup.
	/// </summary>
	private bool isShowing;

	public Animator animator;

	/// <summary>
	/// Ids of the linked pilot and MS, kept so ChgPilotDetail, ChgMSDetail and the detail buttons
	/// can store them in PlayerPrefs; each is set only when the matching entry is found.
	/// </summary>
	public string pilot_id;

	public string ms_id;

	private int attack_priority;

	private int defense_priority;

	/// <summary>
	/// Frame sprite that marks the leader, applied to the MS or pilot frame unless the scene is
	/// DockTournamentPartySetting.
	/// </summary>
	protected string _defaultLeaderSpriteName = "frm_unitleader_sht";

	/// <summary>
	/// Set when the unit has "special_effects"; Update then blinks ShowSpecialEffetsIcon between
	/// "ico_type_sly" and the range-type sprite for ShowSpecialEffetsType.
	/// </summary>
	private bool showSpecialEffets;

	private GameObject ShowSpecialEffetsIcon;

	private string ShowSpecialEffetsType;

	/// <summary>
	/// Time after which Update may swap the blinking sprite. interval sets the gap in seconds, so
	/// with 1 each sprite shows for about one second.
	/// </summary>
	private float nextTime;

	private float interval = 1f;

	/// <summary>
	/// Set by SetRebuildUnit; when that call comes before Start runs, Start returns at once and
	/// neither toggles the popup nor reloads data over the rebuild values.
	/// </summary>
	private bool isRebuildUnit;

	private void Start()
	{
		if (this.isRebuildUnit)
		{
			return;
		}
		// Toggle runs first, so the open animation starts even when the tab value below matches
		// neither branch.
		this.Toggle();
		// The tab value is stored per scene, under the scene name plus "ms_tab". A missing key
		// reads as 0 and shows the MS window, 1 shows the pilot window, and any other value leaves
		// both windows in their prefab state and fills neither.
		if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
		{
			this.msStatusWindow.gameObject.SetActive(true);
			this.pilotStatusWindow.gameObject.SetActive(false);
			this.MSSetting();
		}
		else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1)
		{
			this.msStatusWindow.gameObject.SetActive(false);
			this.pilotStatusWindow.gameObject.SetActive(true);
			this.PilotSetting();
		}
		// Starting the blink clock at the current time lets the first sprite swap happen on the
		// first later frame.
		this.nextTime = Time.time;
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		this.units = DockResponseManager.units;
		// Both buttons start hidden, and only the entry whose user_unit_id matches turns one on;
		// if no unit matches, for example when a pilot id is selected, both stay hidden.
		if (this.AwakeButton != null && this.SkillDelButton != null)
		{
			this.SkillDelButton.gameObject.SetActive(false);
			this.AwakeButton.gameObject.SetActive(false);
			foreach (IDictionary unit in this.units)
			{
				if (unit["user_unit_id"].ToString() == this.user_unit_id)
				{
					// An awakened unit (awake_count above 0) can delete skills only when it has
					// more than one: with 2 skills the delete button shows, with 1 it stays
					// hidden. An unawakened unit shows the awake button only when awake_target is
					// non-zero. Missing keys count as 0.
					int awakeCount = (!unit.Contains("awake_count")) ? 0 : GAWUtils.GetInt(unit, "awake_count");
					if (awakeCount > 0)
					{
						IList skills = unit["skills"] as IList;
						this.SkillDelButton.gameObject.SetActive(skills.Count > 1);
						this.AwakeButton.gameObject.SetActive(false);
					}
					else
					{
						this.SkillDelButton.gameObject.SetActive(false);
						int awakeTarget = (!unit.Contains("awake_target")) ? 0 : GAWUtils.GetInt(unit, "awake_target");
						this.AwakeButton.gameObject.SetActive(awakeTarget != 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Blinks the special-effects icon, swapping its sprite name between "ico_type_sly" and the
	/// unit's range-type sprite once per interval. nextTime advances only while blinking is active,
	/// so the time check keeps passing every frame until then.
	/// </summary>
	private void Update()
	{
		if (Time.time > this.nextTime)
		{
			if (this.showSpecialEffets && this.ShowSpecialEffetsIcon != null)
			{
				if (this.ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
				{
					this.ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(this.ShowSpecialEffetsType);
				}
				else
				{
					this.ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
				}
				this.nextTime = Time.time + this.interval;
			}
		}
	}

	/// <summary>
	/// Fills the MS window for the unit whose user_unit_id matches the stored key. Only the first
	/// match is handled, and the window is left untouched when none is found.
	/// </summary>
	private void MSSetting()
	{
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		this.units = DockResponseManager.units;
		this.pilots = DockResponseManager.pilots;
		// Shared image keys: "pilot_id" is added when the linked pilot is found and "unit_id"
		// after, so the pilot frame gets a dictionary with only the pilot key while the MS frame
		// gets both. Dictionary.Add throws on a repeated key, which the single pass with breaks
		// avoids.
		IDictionary imageData = new Dictionary<string, object>();
		bool isTournament = Application.loadedLevelName == "DockTournamentPartySetting";
		foreach (IDictionary unit in this.units)
		{
			if (unit["user_unit_id"].ToString() == this.user_unit_id)
			{
				this.ms_id = unit["user_unit_id"].ToString();
				int rarity = int.Parse(unit["rarity"].ToString());
				int msType = int.Parse(unit["ms_type"].ToString());
				// Priority 10 marks the leader: the frame becomes the leader frame (except in
				// tournaments), the sale and leader-set buttons are disabled, and in
				// DockPartySetting the priority sliders are replaced by a comment object.
				if (unit["attack_priority"].ToString() == "10")
				{
					this.readerFlog = true;
					if (!isTournament)
					{
						this.msStatusWindow.msFrame.spriteName = this._defaultLeaderSpriteName;
					}
					this.msStatusWindow.saleBtn.isEnabled = false;
					this.msStatusWindow.leaderSetBtn.isEnabled = false;
					if (Application.loadedLevelName == "DockPartySetting")
					{
						this.msStatusWindow.prioritySetBtn.isEnabled = false;
						this.msStatusWindow.sliderZone.SetActive(false);
						this.msStatusWindow.sliderCmt.SetActive(true);
					}
				}
				else if (Application.loadedLevelName == "DockPartySetting")
				{
					// Priorities 0..9 map to slider positions by dividing by 9, so 6 gives about
					// 0.667; ForceUpdate refreshes each slider with its new value.
					this.ori_attackNum = int.Parse(unit["attack_priority"].ToString());
					this.ori_defenseNum = int.Parse(unit["defense_priority"].ToString());
					float attackValue = (float)int.Parse(unit["attack_priority"].ToString()) / 9f;
					this.attackSlider.value = attackValue;
					this.attackSlider.ForceUpdate();
					float defenseValue = (float)int.Parse(unit["defense_priority"].ToString()) / 9f;
					this.defenseSlider.value = defenseValue;
					this.defenseSlider.ForceUpdate();
				}
				// Finds the pilot assigned to this unit. The unit's "pilot_id" holds the pilot's
				// user_unit_id, and "0" means none, in which case no entry matches and no pilot
				// image is set.
				foreach (IDictionary pilot in this.pilots)
				{
					if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
					{
						// In DockMSMix, DockSale and Rebuild the pilot name and image are left
						// out; the same three-scene check repeats below for the pilot detail
						// button, the match star and the pilot rarity.
						if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale" && Application.loadedLevelName != "Rebuild")
						{
							this.msStatusWindow.pilotNameLabel.text = pilot["pilot_name"].ToString();
						}
						imageData.Add("pilot_id", pilot["unit_id"]);
						if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale" && Application.loadedLevelName != "Rebuild")
						{
							GameObject pilotFrameObject = this.msStatusWindow.pilotFrame.gameObject;
							GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageData, pilotFrameObject, DockImage.For.PILOT);
						}
						break;
					}
				}
				imageData.Add("unit_id", unit["unit_id"]);
				GameObject msFrameObject = this.msStatusWindow.msFrame.transform.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageData, msFrameObject, DockImage.For.MS);
				this.msStatusWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
				this.msStatusWindow.typeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(msType);
				// Units with special effects switch on the blinking type icon in Update, using
				// ms_type as the range type to blink back to.
				if (unit.Contains("special_effects"))
				{
					this.showSpecialEffets = true;
					this.ShowSpecialEffetsIcon = this.msStatusWindow.typeSprite.gameObject;
					this.ShowSpecialEffetsType = unit["ms_type"].ToString();
				}
				this.msStatusWindow.nameLabel.text = unit["ms_name"].ToString();
				// ms_type 6 skips the whole stats block (level, exp, stats, field, skills, cost),
				// and further down it also disables the pilot and power-up actions.
				if (msType != 6)
				{
					// exp is read as progress out of 100 within the current level: exp 35 shows 65
					// to the next level and puts the bar at 0.35.
					int nextExp = 100 - int.Parse(unit["exp"].ToString());
					int exp = int.Parse(unit["exp"].ToString());
					this.msStatusWindow.level1Label.text = unit["level"].ToString();
					this.msStatusWindow.level2Label.text = "/" + unit["max_level"].ToString();
					this.msStatusWindow.nextLevelLabel.text = nextExp.ToString();
					this.msStatusWindow.nextLevelBar.value = (float)exp / 100f;
					int limitOver = int.Parse(unit["limitover_part"].ToString());
					// The four limit-break icons fill in order: limitover_part 2 shows v1 and v2
					// and leaves the last two as none, while 4 or more fills all four.
					this.msStatusWindow.limitSprites[0].spriteName = ((limitOver >= 1) ? "ico_limit_v1" : "ico_limit_none");
					this.msStatusWindow.limitSprites[1].spriteName = ((limitOver >= 2) ? "ico_limit_v2" : "ico_limit_none");
					this.msStatusWindow.limitSprites[2].spriteName = ((limitOver >= 3) ? "ico_limit_v3" : "ico_limit_none");
					this.msStatusWindow.limitSprites[3].spriteName = ((limitOver >= 4) ? "ico_limit_v4" : "ico_limit_none");
					this.msStatusWindow.attack1Label.text = unit["attack"].ToString();
					// The "(ms+pilot)" breakdown, for example "(1200+300)", appears only when a
					// pilot adds to the stat; otherwise the second label keeps its prefab text.
					if (unit["pilot_attack"].ToString() != "0")
					{
						this.msStatusWindow.attack2Label.text = string.Concat(new string[]
						{
							"(",
							unit["ms_attack"].ToString(),
							"+",
							unit["pilot_attack"].ToString(),
							")"
						});
					}
					this.msStatusWindow.defense1Label.text = unit["defense"].ToString();
					if (unit["pilot_defense"].ToString() != "0")
					{
						this.msStatusWindow.defense2Label.text = string.Concat(new string[]
						{
							"(",
							unit["ms_defense"].ToString(),
							"+",
							unit["pilot_defense"].ToString(),
							")"
						});
					}
					// field_type "0" shows both field icons with their prefab sprites; any other
					// value shows only the first icon, with its sprite set from the field type.
					if (unit["field_type"].ToString() == "0")
					{
						this.msStatusWindow.fieldType1Sprite.gameObject.SetActive(true);
						this.msStatusWindow.fieldType2Sprite.gameObject.SetActive(true);
					}
					else
					{
						this.msStatusWindow.fieldType1Sprite.gameObject.SetActive(true);
						this.msStatusWindow.fieldType1Sprite.spriteName = ImageUtil.GetSpriteNameByFieldType(unit["field_type"].ToString());
					}
					// Slots from the current skill count up to max_skill are shown as open but
					// empty, with "-" and no detail button; for example 1 skill and max_skill 3
					// marks panels 1 and 2. A missing max_skill counts as 0 and marks none.
					IList skills = unit["skills"] as IList;
					int maxSkill = (!unit.Contains("max_skill")) ? 0 : GAWUtils.GetInt(unit, "max_skill");
					if (skills.Count < maxSkill)
					{
						for (int i = skills.Count; i < maxSkill; i++)
						{
							this.msStatusWindow.skillPanels[i].gameObject.SetActive(true);
							GAWUtils.SetSkillSlotOpenInfo(this.msStatusWindow.skillPanels[i].transform, "-");
							this.msStatusWindow.skillPanels[i].skillDetail.gameObject.SetActive(false);
						}
					}
					// Only units above rarity 2 list their skills, at most three, in panels 0..2;
					// the loop breaks once three are placed.
					if (rarity > 2)
					{
						int skillIndex = 0;
						foreach (IDictionary skill in skills)
						{
							if (skillIndex > 2)
							{
								break;
							}
							SkillPanel skillPanel = this.msStatusWindow.skillPanels[skillIndex];
							string skillName = skill["name"].ToString();
							string skillLevel = skill["level"].ToString();
							string skillExp = skill["exp"].ToString();
							string skillExplain = skill["explain"].ToString();
							skillPanel.gameObject.SetActive(true);
							skillPanel.skillDetail.gameObject.SetActive(true);
							skillPanel.skillLabel.text = skillName + "Lv" + skillLevel;
							// The delegate captures the per-iteration locals, so each panel's
							// detail button opens its own skill. EventDelegate.Set replaces any
							// earlier handler on that button, so repeated fills do not stack
							// clicks.
							EventDelegate.Set(skillPanel.skillDetail.onClick, delegate()
							{
								this.OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain);
							});
							skillIndex++;
						}
					}
					// A non-null force_skill puts its name on the map skill label and shows its
					// detail object.
					if (unit["force_skill"] != null)
					{
						this.msStatusWindow.mapSkillPanel.SetActive(false);
						IDictionary forceSkill = unit["force_skill"] as IDictionary;
						this.msStatusWindow.mapSkillPanelSkillLabel.text = forceSkill["name"].ToString();
						this.msStatusWindow.mapSkillPanelSkillDetail.SetActive(true);
					}
					// When the pilot cost is other than "0", the cost reads as the total followed
					// by the breakdown, for example "25(20+5)"; a null or zero pilot cost shows
					// only total_cost.
					if (unit["pilot_cost"] != null && !unit["pilot_cost"].ToString().Equals("0"))
					{
						this.msStatusWindow.totalCostLabel.text = string.Format("{0}", unit["total_cost"]) + "(" + string.Format("{0}", unit["ms_cost"]) + "+" + string.Format("{0}", unit["pilot_cost"]) + ")";
					}
					else
					{
						this.msStatusWindow.totalCostLabel.text = unit["total_cost"].ToString();
					}
					this.msStatusWindow.movementLabel.text = unit["movement"].ToString();
					// speed is optional; without it the speed label keeps its prefab text.
					if (unit.Contains("speed"))
					{
						this.msStatusWindow.speedLabel.text = unit["speed"].ToString();
					}
				}
				// pilot_id "0" means no pilot: the change button reads as select, the pilot-out
				// button is disabled and the pilot rarity frame is hidden if present.
				if (unit["pilot_id"].ToString() == "0")
				{
					this.msStatusWindow.pilotChgBtnLabel.text = "パイロット選択";
					this.msStatusWindow.pilotOutBtn.isEnabled = false;
					if (this.msStatusWindow.pilotFrameRaritySprite != null)
					{
						this.msStatusWindow.pilotFrameRaritySprite.gameObject.SetActive(false);
					}
				}
				else
				{
					this.msStatusWindow.pilotChgBtnLabel.text = "パイロット変更";
					if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale" && Application.loadedLevelName != "Rebuild")
					{
						this.msStatusWindow.prDetailBtn.SetActive(true);
					}
					// Searches again for the assigned pilot to set the match star, pilot_id and
					// pilot rarity; pilot_id and the enabled pilot-out button are set only when
					// the pilot entry is found.
					foreach (IDictionary matchedPilot in this.pilots)
					{
						if (matchedPilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
						{
							if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale" && Application.loadedLevelName != "Rebuild")
							{
								// Star 1 is the default. The pilot's "pilot_matches" entry for
								// this MS's unit_id turns "0" into star0, "2" into star2 and "3"
								// into star3, while any other value, or no entry, keeps star1.
								// Only the first matching entry is used.
								this.msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star1";
								foreach (IDictionary match in ((IList)matchedPilot["pilot_matches"]))
								{
									if (match["ms_id"].ToString() == unit["unit_id"].ToString())
									{
										string matchValue;
										if ((matchValue = match["match"].ToString()) != null)
										{
											if (!(matchValue == "0"))
											{
												if (!(matchValue == "2"))
												{
													if (matchValue == "3")
													{
														this.msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star3";
													}
												}
												else
												{
													this.msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star2";
												}
											}
											else
											{
												this.msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star0";
											}
										}
										break;
									}
								}
							}
							this.pilot_id = unit["pilot_id"].ToString();
							this.msStatusWindow.pilotOutBtn.isEnabled = true;
							if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale" && Application.loadedLevelName != "Rebuild")
							{
								this.msStatusWindow.pilotFrameRaritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(matchedPilot["rarity"].ToString());
							}
							break;
						}
					}
				}
				// ms_type 6 or a non-zero skill_ms locks the unit: pilot change, power-up, leader
				// and pilot-out are disabled and the match star is hidden. This overrides what was
				// set above, which is why it runs after the pilot block.
				int skillMs = (!unit.Contains("skill_ms")) ? 0 : GAWUtils.GetInt(unit, "skill_ms");
				if (msType == 6 || skillMs != 0)
				{
					this.msStatusWindow.pilotChgBtnLabel.GetComponent<UIButton>().isEnabled = false;
					this.msStatusWindow.powerUpBtn.isEnabled = false;
					this.msStatusWindow.leaderSetBtn.isEnabled = false;
					this.msStatusWindow.pilotOutBtn.isEnabled = false;
					this.msStatusWindow.matchInfoSprite.gameObject.SetActive(false);
				}
				// All effect badges are reset first, then each entry of "special_effects" turns
				// some on. Entries are handled in list order, so a later entry can undo an earlier
				// one.
				if (unit.Contains("special_effects"))
				{
					this.msStatusWindow.slayerObject.SetActive(true);
					this.msStatusWindow.eventLimited.SetActive(false);
					this.msStatusWindow.fbLimited.SetActive(false);
					this.msStatusWindow.fatkx15.SetActive(false);
					this.msStatusWindow.fatkx2.SetActive(false);
					this.msStatusWindow.fatkx3.SetActive(false);
					this.msStatusWindow.flatkx5.SetActive(false);
					this.msStatusWindow.atkx5.SetActive(false);
					this.msStatusWindow.ptx15.SetActive(false);
					IList specialEffects = unit["special_effects"] as IList;
					foreach (IDictionary effect in specialEffects)
					{
						// A "battle" effect always shows the event badge. On "self", a ratio of
						// exactly 5 shows the x5 attack badge; on "party", ratios 1.5, 2 or 3 show
						// the matching party badge. Ratios are compared by exact float equality
						// after parsing, so "1.5" matches, and any other value shows no ratio
						// badge.
						if (effect["type"].ToString().Equals("battle"))
						{
							this.msStatusWindow.eventLimited.SetActive(true);
							if (effect["target"].ToString().Equals("self"))
							{
								if (float.Parse(effect["ratio"].ToString()).Equals(5f))
								{
									this.msStatusWindow.atkx5.SetActive(true);
								}
							}
							if (effect["target"].ToString().Equals("party"))
							{
								if (float.Parse(effect["ratio"].ToString()).Equals(1.5f))
								{
									this.msStatusWindow.fatkx15.SetActive(true);
								}
								else if (float.Parse(effect["ratio"].ToString()).Equals(2f))
								{
									this.msStatusWindow.fatkx2.SetActive(true);
								}
								else if (float.Parse(effect["ratio"].ToString()).Equals(3f))
								{
									this.msStatusWindow.fatkx3.SetActive(true);
								}
							}
						}
						// A "fleet" effect on "self" shows the fleet badge, plus the x5 badge at
						// ratio 5. On "party" it hides the fleet badge and shows the event badge
						// instead, so a fleet-party entry after a fleet-self entry leaves only the
						// event badge.
						if (effect["type"].ToString().Equals("fleet"))
						{
							if (effect["target"].ToString().Equals("self"))
							{
								this.msStatusWindow.fbLimited.SetActive(true);
								if (float.Parse(effect["ratio"].ToString()).Equals(5f))
								{
									this.msStatusWindow.flatkx5.SetActive(true);
								}
							}
							if (effect["target"].ToString().Equals("party"))
							{
								this.msStatusWindow.fbLimited.SetActive(false);
								this.msStatusWindow.eventLimited.SetActive(true);
								if (float.Parse(effect["ratio"].ToString()).Equals(1.5f))
								{
									this.msStatusWindow.fatkx15.SetActive(true);
								}
								else if (float.Parse(effect["ratio"].ToString()).Equals(2f))
								{
									this.msStatusWindow.fatkx2.SetActive(true);
								}
								else if (float.Parse(effect["ratio"].ToString()).Equals(3f))
								{
									this.msStatusWindow.fatkx3.SetActive(true);
								}
							}
						}
						// Any "point" effect shows the point badge, whatever its target or ratio.
						if (effect["type"].ToString().Equals("point"))
						{
							this.msStatusWindow.ptx15.SetActive(true);
						}
					}
				}
				// Stops after the first matching unit, so later duplicates are ignored.
				return;
			}
		}
	}

	/// <summary>
	/// Fills the pilot window for the pilot whose user_unit_id matches the stored key, then looks
	/// for the MS that carries this pilot; only the first matching pilot is used.
	/// </summary>
	private void PilotSetting()
	{
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		this.units = DockResponseManager.units;
		this.pilots = DockResponseManager.pilots;
		bool isTournament = Application.loadedLevelName == "DockTournamentPartySetting";
		foreach (IDictionary pilot in this.pilots)
		{
			if (pilot["user_unit_id"].ToString() == this.user_unit_id)
			{
				this.pilot_id = pilot["user_unit_id"].ToString();
				IDictionary imageData = new Dictionary<string, object>();
				imageData.Add("pilot_id", pilot["unit_id"]);
				GameObject pilotFrameObject = this.pilotStatusWindow.pilotFrame.gameObject;
				this.pilotStatusWindow.nameLabel.text = pilot["pilot_name"].ToString();
				this.pilotStatusWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(pilot["rarity"].ToString());
				// pilot_type "11" skips the stats block and is locked further below.
				if (pilot["pilot_type"].ToString() != "11")
				{
					int nextExp = 100 - int.Parse(pilot["exp"].ToString());
					int exp = int.Parse(pilot["exp"].ToString());
					this.pilotStatusWindow.level1Label.text = pilot["level"].ToString();
					this.pilotStatusWindow.level2Label.text = "/" + pilot["max_level"].ToString();
					this.pilotStatusWindow.nextLevelLabel.text = nextExp.ToString();
					this.pilotStatusWindow.nextLevelBar.value = (float)exp / 100f;
					int limitOver = int.Parse(pilot["limitover_part"].ToString());
					this.pilotStatusWindow.limitSprites[0].spriteName = ((limitOver >= 1) ? "ico_limit_v1" : "ico_limit_none");
					this.pilotStatusWindow.limitSprites[1].spriteName = ((limitOver >= 2) ? "ico_limit_v2" : "ico_limit_none");
					this.pilotStatusWindow.limitSprites[2].spriteName = ((limitOver >= 3) ? "ico_limit_v3" : "ico_limit_none");
					this.pilotStatusWindow.limitSprites[3].spriteName = ((limitOver >= 4) ? "ico_limit_v4" : "ico_limit_none");
					// Pilot attack and defense are shown as percentages.
					this.pilotStatusWindow.attack1Label.text = pilot["attack"].ToString() + "%";
					this.pilotStatusWindow.defense1Label.text = pilot["defense"].ToString() + "%";
					// The skill-delete button starts disabled and is enabled when any listed skill
					// has org_skill 0; a missing org_skill does not enable it.
					this.pilotStatusWindow.skillDelbtn.isEnabled = false;
					int maxSkill = int.Parse(pilot["max_skill"].ToString());
					// Panels 0..2 show for each slot up to max_skill, so max_skill 2 shows panels
					// 0 and 1. Each listed skill then forces its own panel on, up to three skills.
					this.pilotStatusWindow.skillPanels[0].gameObject.SetActive(maxSkill >= 1);
					this.pilotStatusWindow.skillPanels[1].gameObject.SetActive(maxSkill >= 2);
					this.pilotStatusWindow.skillPanels[2].gameObject.SetActive(maxSkill >= 3);
					IList skills = pilot["skills"] as IList;
					int skillIndex = 0;
					foreach (IDictionary skill in skills)
					{
						if (skillIndex > 2)
						{
							break;
						}
						int slot = int.Parse(skill["slot"].ToString());
						int skillId = int.Parse(skill["skill_id"].ToString());
						// A skill with skill_id 0 or less gets an empty label; a positive id shows
						// name plus "Lv" plus level, such as "XLv3".
						string skillText = (skillId <= 0) ? string.Empty : string.Format("{0}Lv{1}", skill["name"].ToString(), skill["level"].ToString());
						if (skill.Contains("org_skill") && GAWUtils.GetInt(skill, "org_skill") == 0)
						{
							this.pilotStatusWindow.skillDelbtn.isEnabled = true;
						}
						this.pilotStatusWindow.skillPanels[skillIndex].gameObject.SetActive(true);
						this.pilotStatusWindow.skillPanels[skillIndex].skillDetail.gameObject.SetActive(true);
						this.pilotStatusWindow.skillPanels[skillIndex].skillLabel.gameObject.SetActive(true);
						this.pilotStatusWindow.skillPanels[skillIndex].skillLabel.text = skillText;
						skillIndex++;
					}
					// Panel 3 is reserved for the pilot skill and is hidden when there is none.
					if (pilot["pilot_skill"] != null)
					{
						IDictionary pilotSkill = pilot["pilot_skill"] as IDictionary;
						this.pilotStatusWindow.skillPanels[3].gameObject.SetActive(true);
						this.pilotStatusWindow.skillPanels[3].skillLabel.text = pilotSkill["name"].ToString();
						this.pilotStatusWindow.skillPanels[3].skillDetail.gameObject.SetActive(true);
					}
					else
					{
						this.pilotStatusWindow.skillPanels[3].gameObject.SetActive(false);
					}
					this.pilotStatusWindow.totalCostLabel.text = pilot["total_cost"].ToString();
				}
				// Resets to the no-MS state before searching; if an MS carries this pilot, these
				// values are overwritten below.
				this.pilotStatusWindow.msChgBtnLabel.text = "MS選択";
				this.pilotStatusWindow.pilotOutBtn.isEnabled = false;
				// Outside DockPilotSale and DockPRMix, the MS rarity icon and MS detail button
				// start hidden and reappear only when an MS is found.
				if (Application.loadedLevelName != "DockPilotSale" && Application.loadedLevelName != "DockPRMix")
				{
					this.pilotStatusWindow.raritySprite.gameObject.SetActive(false);
					this.pilotStatusWindow.msDetailBtn.SetActive(false);
				}
				// DockPRMix never looks up the carrying MS, so there the window keeps the no-MS
				// state.
				if (Application.loadedLevelName != "DockPRMix")
				{
					foreach (IDictionary unit in this.units)
					{
						// A unit carries this pilot when its pilot_id equals the pilot's
						// user_unit_id. unit_id is added to imageData here, so the pilot image
						// call after the loop also receives it.
						if (unit["pilot_id"].ToString() == pilot["user_unit_id"].ToString())
						{
							imageData.Add("unit_id", unit["unit_id"]);
							if (this.pilotStatusWindow.msFrame)
							{
								this.pilotStatusWindow.msName.text = unit["ms_name"].ToString();
								GameObject msFrameObject = this.pilotStatusWindow.msFrame.transform.gameObject;
								GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageData, msFrameObject, DockImage.For.MS);
								this.pilotStatusWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
								this.pilotStatusWindow.raritySprite.gameObject.SetActive(true);
								this.pilotStatusWindow.typeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());
								this.pilotStatusWindow.typeSprite.gameObject.SetActive(true);
							}
							if (this.pilotStatusWindow.matchInfoSprite != null)
							{
								this.pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star1";
								foreach (IDictionary match in ((IList)pilot["pilot_matches"]))
								{
									if (match["ms_id"].ToString() == unit["unit_id"].ToString())
									{
										string matchValue;
										if ((matchValue = match["match"].ToString()) != null)
										{
											if (!(matchValue == "0"))
											{
												if (!(matchValue == "2"))
												{
													if (matchValue == "3")
													{
														this.pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star3";
													}
												}
												else
												{
													this.pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star2";
												}
											}
											else
											{
												this.pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star0";
											}
										}
										break;
									}
								}
							}
							if (this.pilotStatusWindow.msDetailBtn != null)
							{
								this.pilotStatusWindow.msDetailBtn.SetActive(true);
							}
							if (this.pilotStatusWindow.msChgBtnLabel != null)
							{
								this.pilotStatusWindow.msChgBtnLabel.text = "MS変更";
							}
							if (this.pilotStatusWindow.pilotOutBtn != null)
							{
								this.pilotStatusWindow.pilotOutBtn.isEnabled = true;
							}
							// When the carrying MS is the leader (attack priority 10), the pilot
							// frame also gets the leader sprite, except in tournaments.
							if (unit["attack_priority"].ToString() == "10" && !isTournament)
							{
								this.pilotStatusWindow.pilotFrame.spriteName = this._defaultLeaderSpriteName;
							}
							this.ms_id = unit["user_unit_id"].ToString();
							break;
						}
					}
				}
				// Runs after the MS search, so imageData holds "pilot_id" and, when an MS was
				// found, "unit_id".
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageData, pilotFrameObject, DockImage.For.PILOT);
				// pilot_type "11" locks the pilot: MS change, pilot-out, power-up and skill-delete
				// are disabled and panel 3 is hidden, overriding the values set above.
				if (pilot["pilot_type"].ToString() == "11")
				{
					if (this.pilotStatusWindow.matchInfoSprite != null)
					{
						this.pilotStatusWindow.matchInfoSprite.gameObject.SetActive(false);
					}
					this.pilotStatusWindow.msChgBtn.isEnabled = false;
					this.pilotStatusWindow.pilotOutBtn.isEnabled = false;
					this.pilotStatusWindow.powerUpBtn.isEnabled = false;
					this.pilotStatusWindow.skillDelbtn.isEnabled = false;
					this.pilotStatusWindow.skillPanels[3].gameObject.SetActive(false);
				}
				return;
			}
		}
	}

	/// <summary>
	/// The id is written to the shared key before PilotSetting runs, because PilotSetting reads its
	/// target from that key; pilot_id is set by MSSetting only when a linked pilot was found.
	/// </summary>
	public void ChgPilotDetail()
	{
		PlayerPrefs.SetString("dock_user_unit_id", this.pilot_id);
		this.msStatusWindow.gameObject.SetActive(false);
		this.pilotStatusWindow.gameObject.SetActive(true);
		this.PilotSetting();
	}

	/// <summary>
	/// Mirror of ChgPilotDetail: stores ms_id under the shared key and refills the MS window.
	/// </summary>
	public void ChgMSDetail()
	{
		PlayerPrefs.SetString("dock_user_unit_id", this.ms_id);
		this.msStatusWindow.gameObject.SetActive(true);
		this.pilotStatusWindow.gameObject.SetActive(false);
		this.MSSetting();
	}

	/// <summary>
	/// Fills the MS window from a typed Unit rather than the cached dictionaries, and sets
	/// isRebuildUnit so a later Start leaves the window as filled here. Unlike MSSetting, it looks
	/// up no pilot, starts no special-effect blinking and leaves the skill detail buttons hidden.
	/// </summary>
	public void SetRebuildUnit(Unit plant_unit)
	{
		this.msStatusWindow.gameObject.SetActive(true);
		this.pilotStatusWindow.gameObject.SetActive(false);
		IDictionary imageData = new Dictionary<string, object>();
		this.isRebuildUnit = true;
		bool isTournament = Application.loadedLevelName == "DockTournamentPartySetting";
		this.ms_id = plant_unit.user_unit_id.ToString();
		int rarity = plant_unit.rarity;
		int msType = plant_unit.ms_type;
		// attack_priority is compared as text, so the value 10 marks the leader, as in MSSetting.
		if (plant_unit.attack_priority.ToString() == "10")
		{
			this.readerFlog = true;
			if (!isTournament)
			{
				this.msStatusWindow.msFrame.spriteName = this._defaultLeaderSpriteName;
			}
			this.msStatusWindow.saleBtn.isEnabled = false;
			this.msStatusWindow.leaderSetBtn.isEnabled = false;
			if (Application.loadedLevelName == "DockPartySetting")
			{
				this.msStatusWindow.prioritySetBtn.isEnabled = false;
				this.msStatusWindow.sliderZone.SetActive(false);
				this.msStatusWindow.sliderCmt.SetActive(true);
			}
		}
		else if (Application.loadedLevelName == "DockPartySetting")
		{
			// Same mapping as MSSetting: priority p becomes slider value p/9.
			this.ori_attackNum = plant_unit.attack_priority;
			this.ori_defenseNum = plant_unit.defense_priority;
			float attackValue = (float)int.Parse(plant_unit.attack_priority.ToString()) / 9f;
			this.attackSlider.value = attackValue;
			this.attackSlider.ForceUpdate();
			float defenseValue = (float)int.Parse(plant_unit.defense_priority.ToString()) / 9f;
			this.defenseSlider.value = defenseValue;
			this.defenseSlider.ForceUpdate();
		}
		imageData.Add("unit_id", plant_unit.unit_id);
		GameObject msFrameObject = this.msStatusWindow.msFrame.gameObject;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageData, msFrameObject, DockImage.For.MS);
		this.msStatusWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
		GameObject typeSpriteObject = this.msStatusWindow.typeSprite.gameObject;
		typeSpriteObject.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(msType);
		this.msStatusWindow.nameLabel.text = plant_unit.ms_name;
		int nextExp = 100 - plant_unit.exp;
		int exp = plant_unit.exp;
		// Level and maximum share one label here, for example "12/50", instead of the two labels
		// MSSetting uses.
		this.msStatusWindow.level1Label.text = plant_unit.level + "/" + plant_unit.max_level;
		this.msStatusWindow.nextLevelLabel.text = nextExp.ToString();
		this.msStatusWindow.nextLevelBar.value = (float)exp / 100f;
		int limitover_part = plant_unit.limitover_part;
		this.msStatusWindow.limitSprites[0].spriteName = ((limitover_part >= 1) ? "ico_limit_v1" : "ico_limit_none");
		this.msStatusWindow.limitSprites[1].spriteName = ((limitover_part >= 2) ? "ico_limit_v2" : "ico_limit_none");
		this.msStatusWindow.limitSprites[2].spriteName = ((limitover_part >= 3) ? "ico_limit_v3" : "ico_limit_none");
		this.msStatusWindow.limitSprites[3].spriteName = ((limitover_part >= 4) ? "ico_limit_v4" : "ico_limit_none");
		// Shows only the MS's own attack and defense, with no pilot breakdown.
		this.msStatusWindow.attack1Label.text = plant_unit.ms_attack.ToString();
		this.msStatusWindow.defense1Label.text = plant_unit.ms_defense.ToString();
		if (plant_unit.field_type == 0)
		{
			this.msStatusWindow.fieldType1Sprite.gameObject.SetActive(true);
			this.msStatusWindow.fieldType2Sprite.gameObject.SetActive(true);
		}
		else
		{
			this.msStatusWindow.fieldType1Sprite.gameObject.SetActive(true);
			this.msStatusWindow.fieldType1Sprite.spriteName = ImageUtil.GetSpriteNameByFieldType(plant_unit.field_type.ToString());
		}
		// max_skill is a long here; open empty slots are marked from the skill count up to it, as
		// in MSSetting.
		Skills[] skills = plant_unit.skills;
		long maxSkill = plant_unit.max_skill;
		if (skills.Length < maxSkill)
		{
			for (int i = skills.Length; i < maxSkill; i++)
			{
				this.msStatusWindow.skillPanels[i].gameObject.SetActive(true);
				GAWUtils.SetSkillSlotOpenInfo(this.msStatusWindow.skillPanels[i].transform, "-");
				this.msStatusWindow.skillPanels[i].skillDetail.gameObject.SetActive(false);
			}
		}
		// Lists up to three skills for rarity above 2, with the detail buttons hidden, since no
		// click handler is attached here.
		if (rarity > 2)
		{
			int skillIndex = 0;
			for (int j = 0; j < skills.Length; j++)
			{
				if (skillIndex > 2)
				{
					break;
				}
				SkillPanel skillPanel = this.msStatusWindow.skillPanels[skillIndex];
				string skillName = skills[j].name;
				string skillLevel = skills[j].level.ToString();
				skillPanel.gameObject.SetActive(true);
				skillPanel.skillDetail.gameObject.SetActive(false);
				skillPanel.skillLabel.text = skillName + "Lv" + skillLevel;
				skillIndex++;
			}
		}
		// Only the first force skill is shown.
		if (plant_unit.force_skills != null && plant_unit.force_skills.Length > 0)
		{
			this.msStatusWindow.mapSkillPanel.SetActive(false);
			this.msStatusWindow.mapSkillPanelSkillLabel.text = plant_unit.force_skills[0].name;
			this.msStatusWindow.mapSkillPanelSkillDetail.SetActive(true);
		}
		// The cost shows ms_cost alone, without a pilot part.
		this.msStatusWindow.totalCostLabel.text = plant_unit.ms_cost.ToString();
		this.msStatusWindow.movementLabel.text = plant_unit.movement.ToString();
		this.msStatusWindow.speedLabel.text = plant_unit.ms_speed.ToString();
	}

	/// <summary>
	/// Each navigation handler plays the button sound and loads a scene by name with the "unity:"
	/// prefix.
	/// </summary>
	public void OnPressedPilotChgBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget("unity:" + this.pilotSelectLevel, false, true, true);
	}

	public void OnPressedPowerUpBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget("unity:DockMSMix", false, true, true);
	}

	public void OnPressedPRPowerUpBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget("unity:DockPRMix", false, true, true);
	}

	public void OnPressedMSChgBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget("unity:DockMSSelect", false, true, true);
	}

	/// <summary>
	/// Flips between the open and close animations; opening also resets the popup to the local
	/// origin.
	/// </summary>
	public void Toggle()
	{
		if (!this.isShowing)
		{
			this.popupObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.animator.SetTrigger("start");
			this.isShowing = true;
		}
		else
		{
			this.animator.SetTrigger("close");
			this.isShowing = false;
		}
	}

	/// <summary>
	/// On close, a changed attack or defense value is sent through ChgPriority unless the unit is
	/// the leader; unchanged values, or a leader, just close. The popup is not removed after
	/// ChgPriority, and on success the reloaded scene replaces it.
	/// </summary>
	public void OnPressedPartyDetailClose()
	{
		// The labels are parsed as integers, so they must hold whole numbers such as those written
		// by OnChangedAttackNumber and OnChangedDefenseNumber.
		if (this.ori_attackNum != int.Parse(this.attackLabel.text) || this.ori_defenseNum != int.Parse(this.defenseLabel.text))
		{
			if (!this.readerFlog)
			{
				this.ChgPriority();
			}
			else
			{
				this.removeMenu();
			}
		}
		else
		{
			this.removeMenu();
		}
	}

	/// <summary>
	/// Moves the popup to x 1000 and destroys this component's whole GameObject, so all state held
	/// here is lost.
	/// </summary>
	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Posts the new priorities for user_unit_id to "/api/unit/priority". The values are read from
	/// the labels once, before the request, and captured by the success callback.
	/// </summary>
	public void ChgPriority()
	{
		string url = "/api/unit/priority";
		int attack_priority = int.Parse(this.attackLabel.text);
		int defense_priority = int.Parse(this.defenseLabel.text);
		ServerRequestJson serverRequestJson = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text, 0, 30f, true);
		serverRequestJson.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			// A fresh DockResponse replaces the cached one and holds only the error from this
			// reply.
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary error = jsonResponse["error"] as IDictionary;
			DockResponseManager.m_response.error.error_code = (int)((long)error["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)error["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			// Treated as success when the error code is 0 or the message is empty; the cached unit
			// in DockResponseManager is then updated and the current scene reloads to show it.
			// Other responses stop after the error is stored in DockResponseManager.m_response.
			if (DockResponseManager.m_response.error.error_code == 0 || !(DockResponseManager.m_response.error.error_message != string.Empty))
			{
				DockResponseManager.ChangeUnitPriority(this.user_unit_id, attack_priority, defense_priority);
				Application.LoadLevel(Application.loadedLevel);
			}
		};
		// Request failures go to ErrorManager along with the failure reason.
		serverRequestJson.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};
		// The payload is JSON placed in the "input" form field next to a nonce from ApiManager;
		// user_unit_id is sent as a number, so it must parse as a long.
		string input = MiniJSON.Json.Serialize(new Dictionary<string, object>
		{
			{
				"user_unit_id",
				long.Parse(this.user_unit_id)
			},
			{
				"attack_priority",
				attack_priority
			},
			{
				"defense_priority",
				defense_priority
			}
		});
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("post_nonce", ApiManager.Nonce);
		wwwform.AddField("input", input);
		base.StartCoroutine(serverRequestJson.Request(wwwform));
	}

	/// <summary>
	/// Detail handlers hide this popup without destroying it and store the id the new popup reads
	/// under its own key.
	/// </summary>
	public void OnPressedMSDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("detail_dock_user_unit_id", this.ms_id);
		UnityEngine.Object.Instantiate<GameObject>(this.msDetailPrefab);
	}

	public void OnPressedPRDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", this.pilot_id);
		UnityEngine.Object.Instantiate<GameObject>(this.prDetailPrefab);
	}

	/// <summary>
	/// Behaves the same as OnPressedPRDetailBtn.
	/// </summary>
	public void OnPressedPRDetailBtn2()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", this.pilot_id);
		UnityEngine.Object.Instantiate<GameObject>(this.prDetailPrefab);
	}

	/// <summary>
	/// The sell and drop dialogs receive this GameObject and the hidden popupObject through
	/// PopInit.
	/// </summary>
	public void OnPressedMSSellBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		DockMSSellPopupManagerV2 sellPopup = UnityEngine.Object.Instantiate<DockMSSellPopupManagerV2>(this.sellDesitionPrefab);
		sellPopup.PopInit(base.gameObject, this.popupObject);
	}

	public void OnPressedPRSellBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		DockPRSellPopupManagerV2 prSellPopup = UnityEngine.Object.Instantiate<DockPRSellPopupManagerV2>(this.prsellDesitionPrefab);
		prSellPopup.PopInit(base.gameObject, this.popupObject);
	}

	/// <summary>
	/// Opens the priority dialog without a button sound, passing only the hidden popup.
	/// </summary>
	public void SetPriorityPop()
	{
		this.popupObject.SetActive(false);
		DockPriorityPopupV2 priorityPopup = UnityEngine.Object.Instantiate<DockPriorityPopupV2>(this.priorityPopPrefab);
		priorityPopup.PopInit(this.popupObject);
	}

	public void OnPressedPilotOutBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		DropCheckManagerV2 dropCheck = UnityEngine.Object.Instantiate<DropCheckManagerV2>(this.dropCheckPrefab);
		dropCheck.PopInit(base.gameObject, this.popupObject);
	}

	/// <summary>
	/// Unlike the pilot-out dialog, this one receives only this GameObject.
	/// </summary>
	public void OnPressedMSOutBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		DropCheck2ManagerV2 dropCheck2 = UnityEngine.Object.Instantiate<DropCheck2ManagerV2>(this.dropCheck2Prefab);
		dropCheck2.PopInit(base.gameObject);
	}

	public void OnPressedReaderChgBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		ReaderChgManagerV2 readerChgPopup = UnityEngine.Object.Instantiate<ReaderChgManagerV2>(this.readerChgPopPrefab);
		readerChgPopup.PopInit(base.gameObject, this.popupObject);
	}

	/// <summary>
	/// Called from the skill panel delegates set in MSSetting, with that skill's text values; the
	/// shared key is set to user_unit_id before the popup is created.
	/// </summary>
	public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		SkillDetailPopupScriptV2 skillDetailPopup = UnityEngine.Object.Instantiate<SkillDetailPopupScriptV2>(this.skillDetailPrefab);
		skillDetailPopup.PopInit(this.popupObject);
		skillDetailPopup.SetSkillData(skillName, skillLevel, skillExp, skillExplain);
	}

	public void OnPressedForceSkillDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		ForceSkillDetailPopupScriptV2 forceSkillDetailPopup = UnityEngine.Object.Instantiate<ForceSkillDetailPopupScriptV2>(this.forceSkillDetailPrefab);
		forceSkillDetailPopup.PopInit(this.popupObject);
	}

	public void OnPressedPilotSkillDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		PilotSkillDetailPopupScriptV2 pilotSkillDetailPopup = UnityEngine.Object.Instantiate<PilotSkillDetailPopupScriptV2>(this.pilotSkillDetailPrefab);
		pilotSkillDetailPopup.PopInit(this.popupObject);
	}

	/// <summary>
	/// Also passes the container transform, along with this GameObject and the hidden popup.
	/// </summary>
	public void OnPressedSkillDelBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		SkillDelPopScriptV2 skillDelPopup = UnityEngine.Object.Instantiate<SkillDelPopScriptV2>(this.skillDelPopPrefab);
		skillDelPopup.PopInit(this.container.transform, base.gameObject, this.popupObject);
	}

	public void OnPressedSkillDetailPRBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		SkillDetailPRPopupScriptV2 skillDetailPRPopup = UnityEngine.Object.Instantiate<SkillDetailPRPopupScriptV2>(this.skillDetailPRPrefab);
		skillDetailPRPopup.PopInit(this.popupObject);
	}

	/// <summary>
	/// Converts the slider value 0..1 back to a priority 0..9; for example 0.62 * 9 = 5.58, which
	/// rounds to 6.
	/// </summary>
	public void OnChangedAttackNumber()
	{
		this.attackLabel.text = Mathf.Round(this.attackSlider.value * 9f).ToString();
	}

	public void OnChangedDefenseNumber()
	{
		this.defenseLabel.text = Mathf.Round(this.defenseSlider.value * 9f).ToString();
	}

	/// <summary>
	/// The current scene name is stored under "awake_from" alongside the load request.
	/// </summary>
	public void OnPressedAwakeButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget("unity:DockMSAwake", false, true, true);
		PlayerPrefs.SetString("awake_from", Application.loadedLevelName);
	}

	/// <summary>
	/// Spawns the MS skill-delete prefab as a plain GameObject after storing the unit id under the
	/// shared key.
	/// </summary>
	public void OnDeleteMSSkillButtonClicked()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		this.popupObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		UnityEngine.Object.Instantiate<GameObject>(this.msSkillDelPopupPrefab);
	}
}
