/*
 * Drives a confirmation popup for strengthening a unit in the dock. It fills a state window with a
 * before-and-after preview for one of four cases: MS mixing, MS skill-part mixing, pilot mixing or
 * MS awakening. It then posts the chosen action to the server. PopInit must run first: it stores
 * the scene manager and the objects to hide, picks the layout from the loaded scene name and a
 * PlayerPrefs tab value, and calls the matching setting method. The setting methods fill
 * materialUnitSkillMap and the popup list together, OnSkillSelected turns a list pick into slotId,
 * and ExecuteMixing reads that slot both to ask for confirmation and to choose move_skill_slot. On
 * success, shared DockResponseManager data is updated and an animation scene is loaded.
 */
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Util;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MixCheckPopScriptV2 : MonoBehaviour
{
	/// <summary>
	/// Raised by removeMenu after the popup has moved off screen and the hidden objects are
	/// restored; listeners are optional because the call is guarded by a null check.
	/// </summary>
	public delegate void OnRemove();
	public event MixCheckPopScriptV2.OnRemove onRemove;

	public string user_unit_id;
	public GameObject msDetailPrefab;
	public GameObject prDetailPrefab;
	public GameObject confirmSkillInheritPrefab;
	IList units;
	IList pilots;
	bool isShowing = false;
	public Animator animator;

	int attack_priority = 0;
	int defense_priority = 0;

	string baseUnitId;
	string materialUnitId;
	/// <summary>
	/// Index into materialUnitSkillMap. While a setting method fills the map it serves as the
	/// running key, so it ends one past the last stored skill; afterwards OnSkillSelected sets it
	/// to the picked list position, and ExecuteMixing reads it.
	/// </summary>
	int slotId = 0;

	/// <summary>
	/// Maps popup list positions to material skill dictionaries. It is used through the non-generic
	/// IDictionary, whose indexer returns null for a missing key, so a position with no skill reads
	/// as null rather than throwing. An example is the trailing no-inherit option. Null for the map
	/// itself means no skill list was built.
	/// </summary>
	IDictionary materialUnitSkillMap = null;

	/// <summary>
	/// Objects hidden while the popup is open; it is set only by PopInit, so SetDisableTargetActive
	/// and removeMenu need PopInit to have run first.
	/// </summary>
	GameObject[] disableTarget;

	/// <summary>
	/// Instantiates a copy of this whole GameObject and returns the MixCheckPopScript component
	/// found on the copy, or null if the copy has none.
	/// </summary>
	public MixCheckPopScript Clone()
	{
		GameObject obj = Object.Instantiate(gameObject) as GameObject;
		return obj.GetComponent<MixCheckPopScript>();
	}

	/// <summary>
	/// Blink state for the base and material type icons. Each set holds a flag enabling the blink,
	/// the sprite object to flip and the range type whose sprite is restored on alternate ticks.
	/// MSSetting and MSMaterialSetting fill them when the unit has special_effects.
	/// </summary>
	bool baseShowSpecialEffets = false;
	GameObject baseShowSpecialEffetsIcon = null;
	string baseShowSpecialEffetsType = null;
	bool materialShowSpecialEffets = false;
	GameObject materialShowSpecialEffetsIcon = null;
	string materialShowSpecialEffetsType = null;

	/// <summary>
	/// Time.time value after which Update may flip an icon; interval keeps the flips one second
	/// apart.
	/// </summary>
	float nextTime = 0f;
	float interval = 1.0f;

	[SerializeField] DockMSMixSceneManagerV2 dockMSMixSceneManagerV2;
	[SerializeField] MixCheckStateWindow msMixCheckStateWindow;
	[SerializeField] MixCheckStateWindow pilotMixCheckStateWindow;
	[SerializeField] Transform container;
	[SerializeField] GameObject mixCheckPopPrefabV2;

	[SerializeField] UIButton desitionBtn;
	private UILabel desitionBtnLabel;

	/// <summary>
	/// The result comes from the awake parts panel, which PopInit initialises with the awake items
	/// before reading this property.
	/// </summary>
	public bool IsAwakeItemEnough
	{
		get {
			IDictionary unit = this.dockMSMixSceneManagerV2.awaked_unit;
			return this.msMixCheckStateWindow.awakePartsPanel.IsAwakeItemEnough;
		}
	}

	/// <summary>
	/// Linear search of DockResponseManager.units for the entry whose user_unit_id string equals
	/// the manager's material id; returns the first match, or null when none matches or the list is
	/// empty.
	/// </summary>
	private IDictionary GetDockMaterialUnit() {
		IList units = DockResponseManager.units;
		foreach(IDictionary unit in units) {
			if(unit["user_unit_id"].ToString() == dockMSMixSceneManagerV2.material_user_unit_id) {
				return unit;
			}
		}

		return null;
	}

	/// <summary>
	/// Entry point to call right after the popup is created. The button label is fetched first
	/// because later steps dim it whenever the decision button is disabled. The targets are hidden
	/// and the open animation triggered before any content is filled.
	/// </summary>
	public void PopInit(DockMSMixSceneManagerV2 _dockMSMixSceneManagerV2, List<GameObject> _disableTarget)
	{
		this.dockMSMixSceneManagerV2 = _dockMSMixSceneManagerV2;
		this.desitionBtnLabel = desitionBtn.GetComponentInChildren<UILabel>();
		this.disableTarget = _disableTarget.ToArray();
		SetDisableTargetActive(false);
		Toggle();
		// The awake scene shows only the base MS preview and the awake items; the decision button
		// is hidden and the awake button takes its place.
		if (Application.loadedLevelName == "DockMSAwake")
		{
			// MS覚醒の場合
			msMixCheckStateWindow.msMixPanel.SetActive(false);
			msMixCheckStateWindow.msSkillPartsPanel.SetActive(false);
			this.desitionBtn.gameObject.SetActive(false);

			MSSetting(this.dockMSMixSceneManagerV2.awaked_unit);
			GameObject awakePartsPanelObj = this.msMixCheckStateWindow.awakePartsPanel.gameObject;
			awakePartsPanelObj.SetActive(true);
			// The parts panel is initialised before the awake button state is set, since
			// IsAwakeItemEnough reads from that panel.
			awakePartsPanelObj.GetComponent<AwakePartsPanel>().Initialize(dockMSMixSceneManagerV2.awake_items);

			// Awakening is enabled only when awake_executable is positive and the items are
			// enough; when it is not executable, the manager's awake_message is shown in the error
			// label.
			bool isExecutable = this.dockMSMixSceneManagerV2.awake_executable > 0;
			msMixCheckStateWindow.awakeBtn.isEnabled = (IsAwakeItemEnough && isExecutable);

			msMixCheckStateWindow.awakeErrorLabel.gameObject.SetActive(!isExecutable);
			if(!isExecutable) {
				msMixCheckStateWindow.awakeErrorLabel.text = dockMSMixSceneManagerV2.awake_message;
			}
		}
		else
		{
			// MS合成の場合
			this.msMixCheckStateWindow.cationText.SetActive(true);
			msMixCheckStateWindow.awakeErrorLabel.gameObject.SetActive(false);
			this.msMixCheckStateWindow.awakeItemsPanel.SetActive(false);
			this.desitionBtn.gameObject.SetActive(true);

			// The tab is stored per scene under the scene name plus ms_tab: 0 shows an MS
			// material, 1 shows a pilot material, and any other value leaves both windows as they
			// were.
			if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
			{
				IDictionary unit = GetDockMaterialUnit();

				int msType = GAWUtils.GetInt (unit, "ms_type");
				// A non-zero skill_ms marks the material as a skill part, which uses the skill
				// panel layout instead of the normal material panel; a missing key counts as 0.
				int skill_ms = unit.Contains ("skill_ms") ? GAWUtils.GetInt (unit, "skill_ms") : 0;
				
				
				if (skill_ms == 0) {
					msMixCheckStateWindow.msMixPanel.SetActive (true);
					msMixCheckStateWindow.gameObject.SetActive (true);
					pilotMixCheckStateWindow.gameObject.SetActive (false);
					MSSetting (null);
					MSMaterialSetting ();
				} else {
					msMixCheckStateWindow.cationText.gameObject.SetActive (false);
					msMixCheckStateWindow.msSkillPartsPanel.SetActive (true);
					msMixCheckStateWindow.msMixPanel.SetActive (false);
					msMixCheckStateWindow.gameObject.SetActive (true);
					pilotMixCheckStateWindow.gameObject.SetActive (false);
					MSSetting (null);
					// Same search as GetDockMaterialUnit, stopping at the first match; if none
					// matches, no skill-part panel is filled.
					IList skill_parts = DockResponseManager.units;
					foreach (IDictionary skill_part in skill_parts) {
						if (skill_part ["user_unit_id"].ToString () == dockMSMixSceneManagerV2.material_user_unit_id) {
							MSSkillPartsSetting (skill_part);
							break;
						}
					}
				}
			}
			else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1)
			{
				// The pilot tab hides the MS window and fills the pilot window from the pilot mix
				// manager.
				msMixCheckStateWindow.gameObject.SetActive(false);
				pilotMixCheckStateWindow.gameObject.SetActive(true);
				PilotSetting();
			}
		}

		// Starts the blink clock at the current time, so the first icon flip happens once Update
		// sees Time.time pass this value.
		this.nextTime = Time.time ;
	}

	/// <summary>
	/// [覚醒]ボタンクリック処理
	/// 
	/// </summary>
	public void OnClickAwakeButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		this.ExecuteAwake();
	}

	/// <summary>
	/// Alternates each blinking icon between the sly sprite and its normal range-type sprite once
	/// per interval. Both blocks share nextTime, so a flip by the base block pushes the deadline
	/// forward before the material block checks it in the same frame.
	/// </summary>
	void Update()
	{
		if(Time.time > nextTime && baseShowSpecialEffets && baseShowSpecialEffetsIcon != null) {
			if (baseShowSpecialEffetsIcon.GetComponent<UISprite> ().spriteName == "ico_type_sly") {
				baseShowSpecialEffetsIcon.GetComponent<UISprite> ().spriteName = ImageUtil.GetSpriteNameByRangeType (baseShowSpecialEffetsType);
			} else {
				baseShowSpecialEffetsIcon.GetComponent<UISprite> ().spriteName = "ico_type_sly";
			}
	
			nextTime = Time.time + interval;
		}

		if(Time.time > nextTime && materialShowSpecialEffets && materialShowSpecialEffetsIcon != null) {
			if (materialShowSpecialEffetsIcon.GetComponent<UISprite> ().spriteName == "ico_type_sly") {
				materialShowSpecialEffetsIcon.GetComponent<UISprite> ().spriteName = ImageUtil.GetSpriteNameByRangeType (materialShowSpecialEffetsType);
			} else {
				materialShowSpecialEffetsIcon.GetComponent<UISprite> ().spriteName = "ico_type_sly";
			}
			
			nextTime = Time.time + interval;
		}
	}

	/// <summary>
	/// Fills the skill-part layout: the material's image, name and rarity, a popup list of its
	/// skills keyed into materialUnitSkillMap, and the cost text. It disables the decision button
	/// when there is nothing to choose or the funds are short.
	/// </summary>
	void MSSkillPartsSetting(IDictionary skill_part)
	{
		IList pilots = DockResponseManager.pilots;
		IDictionary up_unit = dockMSMixSceneManagerV2.dumy_unit;
		IList base_skills = up_unit["skills"] as IList;


		materialUnitId = skill_part ["unit_id"].ToString ();


		IDictionary map = new Dictionary<string, object>();
		map.Add("unit_id", skill_part["unit_id"]);
		GameObject image = msMixCheckStateWindow.msSkillPanelmsFrame;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(map, image, DockImage.For.MS);

		msMixCheckStateWindow.msSkillPanelNameLabel.text = skill_part["ms_name"].ToString();
		msMixCheckStateWindow.msSkillPanelRaritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(skill_part["rarity"].ToString());

		IList skills = skill_part["skills"] as IList;

		if(skills.Count > 0)
		{
			List<string> items = msMixCheckStateWindow.msSkillPanelSkillList.items;
			// Keys continue from the current slotId, which starts at 0, so each key matches the
			// list position of the item added with it while the list starts empty. Example: two
			// skills give keys 0 and 1 and leave slotId at 2, a position with no entry.
			materialUnitSkillMap = new Dictionary<int, IDictionary>();

			bool inheritSkillFlag = true;
			IList dumySkills = up_unit["skills"] as IList;

			foreach(IDictionary skill in skills)
			{
				int slot = System.Convert.ToInt32(skill["slot"]);
				string item = string.Format("{0}. {1} Lv{2}", skill["slot"].ToString(), skill["name"].ToString(), skill["level"].ToString());
				items.Add(item);
				materialUnitSkillMap[this.slotId] = skill;
				this.slotId++;
			}

			// When nothing was added, the list is hidden, its label shows the message, and the
			// decision button is disabled and dimmed to half alpha.
			if(items.Count <= 0 || !inheritSkillFlag){
					string msg = "[ff0000]継承可能なスキルがありません。";
					if(!inheritSkillFlag){
						msg = "[ff0000]これ以上スキルを追加できません。";
					}
					msMixCheckStateWindow.msSkillPanelSkillLabel.text = msg;
					msMixCheckStateWindow.msSkillPanelSkillList.gameObject.SetActive(false);

				desitionBtn.isEnabled = false;
				desitionBtnLabel.alpha = 0.5f;
			}
		}
		else
		{
			// A material with no skills hides the skill panel and creates no map, so ExecuteMixing
			// neither asks for confirmation nor sends a skill slot.
			msMixCheckStateWindow.msSkillPanelSkillPanel.SetActive(false);
		}

		// calcYeen recovers the undiscounted price by dividing the charged cost by one minus the
		// discount rate; with a rate of 0.2, a cost of 800 gives 1000. When the two differ, the
		// text shows the old price struck through beside the charged one.
		long curYeen = this.dockMSMixSceneManagerV2.yeen_cost;
		long calcYeen = System.Convert.ToInt64(this.dockMSMixSceneManagerV2.yeen_cost / (1 - DockResponseManager.mixed_discount_rate));

		// The (long) casts need the user's yeen to be a boxed long, as MiniJSON produces for
		// integers. yeen2 is the balance after paying: 5,000 held and 800 charged gives 4,200, and
		// a negative result switches to the shortfall text.
		long yeen2 = ((long)DockResponseManager.user["yeen"]) - curYeen;
		long currentYeen = ((long)DockResponseManager.user["yeen"]);
		bool discount = (curYeen != calcYeen);
		if(yeen2 >= 0)
		{
			// The text uses NGUI inline tags: [rrggbb] sets a colour, [-] ends it and [s] strikes
			// through; {0:#,0} adds group separators, so 12345 shows as 12,345.
			msMixCheckStateWindow.cationTextLabel.text = "強化資金 " 
				+ ((discount)? string.Format("[ffffff][s]{0:#,0}[/s][-] → ", calcYeen) + string.Format("[ffff00]{0:#,0}[-]", curYeen) : string.Format("{0:#,0}", curYeen))
					+ "\n資金 " + string.Format("{0:#,0}", currentYeen)+ " → " + string.Format("[ff0000]{0:#,0}[-]", yeen2)
					+ "\n[ff0000]※利用したMSはいなくなります。[-]";
		}
		else{
			msMixCheckStateWindow.cationTextLabel.text = "[ff0000]※強化資金が不足しています。[-]\n所持資金 : "+ string.Format("{0:#,0}", currentYeen)
				+ ((discount)? "\n強化資金 " + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", calcYeen) + string.Format("[ffff00]{0:#,0}[-]", curYeen)
					: "\n強化資金 : " + string.Format("{0:#,0}", curYeen));

			desitionBtn.isEnabled = false;
			desitionBtnLabel.alpha = 0.5f;
		}
	}

	/// <summary>
	/// Fills the normal material panel from the DockResponseManager.units entry matching the
	/// material id, showing image, name, rarity, type, level and up to three skills. It then writes
	/// the same cost text as the skill-part layout.
	/// </summary>
	void MSMaterialSetting()
	{
		IList units = DockResponseManager.units;
		string material_user_unit_id = dockMSMixSceneManagerV2.material_user_unit_id;

		foreach (IDictionary unit in units) 
		{
			if(unit["user_unit_id"].ToString() == material_user_unit_id)
			{
				IDictionary map = new Dictionary<string, object>();
				map.Add("unit_id", unit["unit_id"]);

				// materialUnitId is later handed to MixAnimationManager by ExecuteMixing.
				materialUnitId = unit["unit_id"].ToString();
				GameObject image = msMixCheckStateWindow.msMixPanelMSFrame;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(map, image, DockImage.For.MS);

				msMixCheckStateWindow.msMixPanelNameLabel.text = unit["ms_name"].ToString();
				msMixCheckStateWindow.msMixPanelRaritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
				msMixCheckStateWindow.msMixPanelTypeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

				// Only the presence of the special_effects key matters; its value is not read, and
				// Update then alternates the type sprite.
				if(unit.Contains("special_effects")) {
					materialShowSpecialEffets = true;
					materialShowSpecialEffetsIcon = msMixCheckStateWindow.msMixPanelTypeSprite.gameObject;
					materialShowSpecialEffetsType = unit["ms_type"].ToString();
				}

				//レアリティE　LV非表示
				if (unit ["ms_type"].ToString ()!="6")
				{
					msMixCheckStateWindow.msMixPanelLevelLavel.text = "Lv." + unit ["level"].ToString () + "/" +
					unit ["max_level"].ToString ();
				}

				// Panels 0 to 2 are filled in list order; skills past the third are ignored.
				IList skills = unit["skills"] as IList;
				int index = 0;
				foreach (IDictionary skill in skills)
				{
					if(index > 2)
					{
						break;
					}

					msMixCheckStateWindow.skillPanels[index].gameObject.SetActive(true);
					msMixCheckStateWindow.skillPanels[index].skillLabel.text = skill["name"].ToString() + "Lv" + skill["level"].ToString();
					msMixCheckStateWindow.skillPanels[index].skillExplainLabel.text = skill["explain"].ToString();

					index++;
				}
				break;
			}
		}

		long curYeen = this.dockMSMixSceneManagerV2.yeen_cost;
		long calcYeen = System.Convert.ToInt64(this.dockMSMixSceneManagerV2.yeen_cost / (1 - DockResponseManager.mixed_discount_rate));

		long yeen2 = ((long)DockResponseManager.user["yeen"]) - curYeen;
		long currentYeen = ((long)DockResponseManager.user["yeen"]);
		bool discount = (curYeen != calcYeen);
		if(yeen2 >= 0)
		{
			msMixCheckStateWindow.cationTextLabel.text = "強化資金 " 
				+ ((discount)? string.Format("[ffffff][s]{0:#,0}[/s][-] → ", calcYeen) + string.Format("[ffff00]{0:#,0}[-]", curYeen) : string.Format("{0:#,0}", curYeen))
					+ "\n資金 " + string.Format("{0:#,0}", currentYeen)+ " → " + string.Format("[ff0000]{0:#,0}[-]", yeen2)
					+ "\n[ff0000]※素材に使用したMSはいなくなります。";
		}
		else{
			msMixCheckStateWindow.cationTextLabel.text = "[ff0000]※強化資金が不足しています。[-]\n所持資金 : "+ string.Format("{0:#,0}", currentYeen)
				+ ((discount)? "\n強化資金 " + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", calcYeen) + string.Format("[ffff00]{0:#,0}[-]", curYeen)
					: "\n強化資金 : " + string.Format("{0:#,0}", curYeen));

			desitionBtn.isEnabled = false;
			desitionBtnLabel.alpha = 0.5f;
		}
	}

	/// <summary>
	/// Shows the base MS after the change, taken from dumy_unit, and compares each value with
	/// up_unit, marking increases in cyan. PopInit passes awaked_unit in the awake scene and null
	/// elsewhere; null falls back to the manager's up_unit.
	/// </summary>
	void MSSetting(IDictionary up_unit = null)
	{
		//強化ベースユニットを取得
		IDictionary unit = dockMSMixSceneManagerV2.dumy_unit;

		IDictionary map = new Dictionary<string, object>();
		map.Add("unit_id", unit["unit_id"]);

        // baseUnitId is later handed to MixAnimationManager by ExecuteMixing.
        baseUnitId = unit["unit_id"].ToString();
		GameObject image = msMixCheckStateWindow.msFrame;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(map, image, DockImage.For.MS);


		if(up_unit == null) {
			up_unit = dockMSMixSceneManagerV2.up_unit;
		}

		msMixCheckStateWindow.nameLabel.text = unit["ms_name"].ToString();
		msMixCheckStateWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
		msMixCheckStateWindow.typeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

		if(unit.Contains("special_effects")) {
			baseShowSpecialEffets = true;
			baseShowSpecialEffetsIcon = msMixCheckStateWindow.typeSprite.gameObject;
			baseShowSpecialEffetsType = unit["ms_type"].ToString();
		}

		// Experience is treated as a percentage of one level: exp 35 gives 65 left to the next
		// level and a bar value of 0.35.
		int nextLevelValue = 100 - int.Parse(unit["exp"].ToString());
		int nextLevelBarValue =int.Parse(unit["exp"].ToString());

		// A level gain colours both the level and remaining-exp labels; with no level gain, only
		// the remaining exp is coloured, and only when exp rose.
		if(int.Parse(unit["level"].ToString()) > int.Parse(up_unit["level"].ToString()))
		{
			msMixCheckStateWindow.levelLabel.text = "[00ffff]" + unit["level"].ToString() +"/"+ unit["max_level"].ToString();
			msMixCheckStateWindow.nextLevelLabel.text = "[00ffff]" + nextLevelValue.ToString();
		}
		else
		{	
			msMixCheckStateWindow.levelLabel.text = unit["level"].ToString()+"/"+unit["max_level"].ToString();
			if(int.Parse(unit["exp"].ToString()) > int.Parse(up_unit["exp"].ToString()))
			{
				msMixCheckStateWindow.nextLevelLabel.text = "[00ffff]" + nextLevelValue.ToString();
			}
			else
			{
				msMixCheckStateWindow.nextLevelLabel.text = nextLevelValue.ToString();
			}
		}

		msMixCheckStateWindow.nextLevelBar.value = nextLevelBarValue/100.0f;

		int limitCount = int.Parse(unit["limitover_part"].ToString());
		int limitTick = 1;
		// Each limit sprite gets its 1-based position together with the unit's limitover_part
		// count, and ImageUtil.GetSpriteNameByLimitCountAndTick picks the sprite from that pair.
		foreach(UISprite sprite in msMixCheckStateWindow.limitSprites)
		{
			sprite.spriteName = ImageUtil.GetSpriteNameByLimitCountAndTick(limitCount, limitTick);
			limitTick++;
		}

		// Attack and defence show old -> new only when the preview value is higher; otherwise they
		// show just the preview value.
		if(int.Parse(unit["ms_attack"].ToString()) > int.Parse(up_unit["ms_attack"].ToString()))
		{
			msMixCheckStateWindow.attackLabel.text = up_unit["ms_attack"].ToString() +" [00ffff] -> " + unit["ms_attack"].ToString();
		}
		else
		{
			msMixCheckStateWindow.attackLabel.text = unit["ms_attack"].ToString();
		}

		if(int.Parse(unit["ms_defense"].ToString()) > int.Parse(up_unit["ms_defense"].ToString()))
		{
			msMixCheckStateWindow.defenceLabel.text = up_unit["ms_defense"].ToString() +" [00ffff] -> " + unit["ms_defense"].ToString();
		}
		else
		{
			msMixCheckStateWindow.defenceLabel.text = unit["ms_defense"].ToString();
		}

		// field_type 0 shows both type icons with their current sprites, while 1 and 2 show only
		// the first icon, set to ground or space; other values change nothing.
		switch(unit["field_type"].ToString())
		{
		case "0":
			msMixCheckStateWindow.type1Sprite.gameObject.SetActive(true);
			msMixCheckStateWindow.type2Sprite.gameObject.SetActive(true);
			break;
		case "1":
			msMixCheckStateWindow.type1Sprite.gameObject.SetActive(true);
			msMixCheckStateWindow.type1Sprite.spriteName = "ico_rand_ground_s";
			break;
		case "2":
			msMixCheckStateWindow.type1Sprite.gameObject.SetActive(true);
			msMixCheckStateWindow.type1Sprite.spriteName = "ico_rand_space_s";
			break;
		}

		IList skills = unit["skills"] as IList;
		// Slots from the current skill count up to max_skill are marked as open; for example, 1
		// skill and max_skill 3 marks panels 1 and 2. A missing max_skill counts as 0, so no slot
		// is marked, and only the awake scene adds a notice text.
		int maxSkill = unit.Contains ("max_skill") ? GAWUtils.GetInt (unit, "max_skill") : 0;
		if (skills.Count < maxSkill)
		{
			for (int i = skills.Count; i < maxSkill; i++)
			{
				SkillPanel panel = msMixCheckStateWindow.skillPanels[i];
				panel.gameObject.SetActive(true);

				int slot = i;
				string notices = Application.loadedLevelName == "DockMSAwake" ? "[00ffff]スキル枠開放" : string.Empty;
				GAWUtils.SetSkillSlotOpenInfo (panel.transform, notices);
			}
		}

		// Existing skills take panels 0 up to count-1, below the open slots, with at most three
		// shown.
		if(skills.Count > 0)
		{
			int index = 0;
			bool isExecutableAwake = dockMSMixSceneManagerV2.awake_executable > 0;
			foreach (IDictionary skill in skills)
			{
				if(index > 2)
				{
					break;
				}
				SkillPanel skillPanel = msMixCheckStateWindow.skillPanels[index];

				skillPanel.gameObject.SetActive(true);

				int skillSlot = int.Parse(skill["slot"].ToString());
				string skillName = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());
				if (Application.loadedLevelName == "DockMSAwake" && isExecutableAwake) {
					skillName +=	" [00ffff]Lv上限+5";
				}

				skillPanel.skilltextObject.SetActive (true);
				skillPanel.skillLabel.gameObject.SetActive(true) ;
				skillPanel.skillLabel.text = skillName;

				if (skill["exp"] != null)
				{
					skillPanel.nextleveltextObject.SetActive (true);
					skillPanel.skillNextLevelBar.gameObject.SetActive(true);
					skillPanel.nextLevelLabel.gameObject.SetActive(true);

					// The exp needed for the next skill level is level squared times 10 plus 1:
					// level 3 needs 91, so exp 40 leaves 51 and fills the bar to 40/91, about
					// 0.44.
					double nextPoint = (System.Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1);
					double nextLevel = nextPoint - int.Parse(skill["exp"].ToString());
					int skillNextLevelBarValue = int.Parse(skill["exp"].ToString());

					skillPanel.skillNextLevelBar.value = (float)((float)skillNextLevelBarValue/(float)nextPoint);
					skillPanel.nextLevelLabel.text = nextLevel.ToString();

					// The same skill in the comparison unit is found by name; a different level
					// turns the name cyan, and a different remaining exp turns the remaining label
					// cyan.
					IList upSkills = up_unit["skills"] as IList;
					foreach(IDictionary upSkill in upSkills)
					{
						if((skill["name"].ToString()).Equals(upSkill["name"].ToString()))
						{
							if(!skill["level"].ToString().Equals(upSkill["level"].ToString()))
							{
								skillName = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());
								skillPanel.skillLabel.text = "[00ffff]" + skillName;
							}
							double temp = (Mathf.Pow(int.Parse(upSkill["level"].ToString()), 2) * 10 + 1);
							double temp2 = temp - int.Parse(upSkill["exp"].ToString());
							if(nextLevel != temp2)
							{
								skillPanel.nextLevelLabel.text = "[00ffff]" + nextLevel.ToString();
							}
						}
					}
				}

				index++;
			}
		}

		// Cost, movement, and speed when both units have it, follow the same rule: a higher
		// preview value is highlighted. Cost shows old -> new, while movement and speed change
		// colour only.
		if(int.Parse(unit["ms_cost"].ToString()) > int.Parse(up_unit["ms_cost"].ToString()))
		{
			msMixCheckStateWindow.totalCostLabel.text = up_unit["ms_cost"].ToString() +" [ffcc82] -> " + unit["ms_cost"].ToString();
		}
		else
		{
			msMixCheckStateWindow.totalCostLabel.text = unit["ms_cost"].ToString();
		}

		if(float.Parse(unit["movement"].ToString()) > float.Parse(up_unit["movement"].ToString()))
		{
			msMixCheckStateWindow.movementLabel.text = "[00ffff]" + unit["movement"].ToString();
		}
		else
		{
			msMixCheckStateWindow.movementLabel.text = unit["movement"].ToString();
		}

		if(unit.Contains("speed") && up_unit.Contains("speed")) {
			if(int.Parse(unit["speed"].ToString()) > int.Parse(up_unit["speed"].ToString()))
			{
				msMixCheckStateWindow.speedLabel.text = "[00ffff]" + unit["speed"].ToString();
			}
			else
			{
				msMixCheckStateWindow.speedLabel.text = unit["speed"].ToString();
			}
		}
	}

	/// <summary>
	/// Pilot counterpart of MSSetting, plus the material section. It reads the pilot mix manager
	/// found by object name: up_unit holds that manager's dumy_unit, the preview, and base_unit
	/// holds its up_unit, the pilot before mixing.
	/// </summary>
	void PilotSetting()
	{
		DockPRMixSceneManager mixManager = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>();
		IDictionary up_unit = mixManager.dumy_unit;
		IDictionary base_unit = mixManager.up_unit;
		string material_user_unit_id = mixManager.material_user_unit_id;

		// Cost values are read here, but the text is written at the end, after the material
		// section.
		long curYeen = mixManager.yeen_cost;
		long calcYeen = System.Convert.ToInt64(mixManager.yeen_cost / (1 - DockResponseManager.mixed_discount_rate));

		IDictionary map = new Dictionary<string, object>();
		// Pilot images are looked up by pilot_id, filled from the preview's unit_id.
		map.Add ("pilot_id", up_unit["unit_id"]);
		baseUnitId = up_unit ["unit_id"].ToString ();
		GameObject image = pilotMixCheckStateWindow.msFrame.transform.gameObject;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(map, image, DockImage.For.PILOT);

		pilotMixCheckStateWindow.nameLabel.text = up_unit["pilot_name"].ToString();
		pilotMixCheckStateWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(up_unit["rarity"].ToString());

		int nextLevelValue = 100 - int.Parse(up_unit["exp"].ToString());
		int nextLevelBarValue =int.Parse(up_unit["exp"].ToString());

		if(int.Parse(up_unit["level"].ToString()) > int.Parse(base_unit["level"].ToString()))
		{
			pilotMixCheckStateWindow.levelLabel.text = "[00ffff]" + up_unit["level"].ToString() +"/"+ up_unit["max_level"].ToString();
			pilotMixCheckStateWindow.nextLevelLabel.text = "[00ffff]" + nextLevelValue.ToString();
		}
		else
		{
			pilotMixCheckStateWindow.levelLabel.text = up_unit["level"].ToString()+"/"+up_unit["max_level"].ToString();
			if(int.Parse(up_unit["exp"].ToString()) > int.Parse(base_unit["exp"].ToString()))
			{
				pilotMixCheckStateWindow.nextLevelLabel.text = "[00ffff]" + nextLevelValue.ToString();
			}
			else
			{
				pilotMixCheckStateWindow.nextLevelLabel.text = nextLevelValue.ToString();
			}
		}

		pilotMixCheckStateWindow.nextLevelBar.value = nextLevelBarValue/100.0f;

		int limitCount = int.Parse(up_unit["limitover_part"].ToString());
		int limitTick = 1;
		foreach(UISprite sprite in pilotMixCheckStateWindow.limitSprites)
		{
			sprite.spriteName = ImageUtil.GetSpriteNameByLimitCountAndTick(limitCount, limitTick);
			limitTick ++;
		}

		// Pilot attack and defence are percentages compared as floats, so fractional values such
		// as 12.5 compare correctly.
		if(float.Parse(up_unit["attack"].ToString()) > float.Parse(base_unit["attack"].ToString()))
		{
			pilotMixCheckStateWindow.attackLabel.text = base_unit["attack"].ToString()+"% [00ffff] -> " + up_unit["attack"].ToString()+"%";
		}
		else
		{
			pilotMixCheckStateWindow.attackLabel.text = up_unit["attack"].ToString()+"%";
		}

		if(float.Parse(up_unit["defense"].ToString()) > float.Parse(base_unit["defense"].ToString()))
		{
			pilotMixCheckStateWindow.defenceLabel.text = base_unit["defense"].ToString()+"% [00ffff] -> " + up_unit["defense"].ToString()+"%";
		}
		else
		{
			pilotMixCheckStateWindow.defenceLabel.text = up_unit["defense"].ToString()+"%";
		}
		//材料スキル情報
		int skill_max = int.Parse(up_unit["max_skill"].ToString());
		// max_skill decides how many of the three panels show; 2 shows panels 0 and 1 and hides
		// panel 2. Every panel is first reset to a dash with its level details hidden, so a slot
		// without a skill keeps the dash.
		bool showSkillPanel = (skill_max >= 1);
		bool showSkillPanel2 = (skill_max >= 2);
		bool showSkillPanel3 = (skill_max >= 3);

		//Hide All
		foreach(SkillPanel panel in pilotMixCheckStateWindow.skillPanels) {
			panel.skillLabel.text = "-";
			panel.nextleveltextObject.SetActive (false);
			panel.skillNextLevelBar.gameObject.SetActive (false);
			panel.nextLevelLabel.gameObject.SetActive (false);
		}
		//Set slot count as max_skill
		pilotMixCheckStateWindow.skillPanels[0].gameObject.SetActive(showSkillPanel);
		pilotMixCheckStateWindow.skillPanels[1].gameObject.SetActive(showSkillPanel2);
		pilotMixCheckStateWindow.skillPanels[2].gameObject.SetActive(showSkillPanel3);
		//Set slot
		IList skills = up_unit["skills"] as IList;
		// Skills are placed by their slot number, 1 to 3, not by list order; other slot numbers
		// are not shown.
		foreach (IDictionary skill in skills)
		{
			int skillSlot = int.Parse(skill["slot"].ToString());
			if(skillSlot == 1)
			{
				SetSkillPanel(pilotMixCheckStateWindow.skillPanels[0], skill, base_unit);
			}
			else if(skillSlot == 2)
			{
				SetSkillPanel(pilotMixCheckStateWindow.skillPanels[1], skill, base_unit);
			}
			else if(skillSlot == 3)
			{
				SetSkillPanel(pilotMixCheckStateWindow.skillPanels[2], skill, base_unit);
			}
		}

		//コスト（当初の予定は継承時にマイナスされる予定だったが固定値になった）

		if(int.Parse(up_unit["total_cost"].ToString()) > int.Parse(base_unit["total_cost"].ToString()))
		{
			pilotMixCheckStateWindow.totalCostLabel.text = base_unit["total_cost"].ToString() +" [ffcc82] -> " + up_unit["total_cost"].ToString();
		}
		else
		{
			pilotMixCheckStateWindow.totalCostLabel.text = up_unit["total_cost"].ToString();
		}


		// The material pilot is found in DockResponseManager.pilots by user_unit_id; only the
		// first match is used.
		IList units = DockResponseManager.pilots;
		foreach (IDictionary unit in units) 
		{
			if(unit["user_unit_id"].ToString() == material_user_unit_id)
			{
				//マテリアルベース
				IDictionary m = new Dictionary<string, object> ();
				m.Add ("pilot_id", unit ["unit_id"]);
				materialUnitId = unit["unit_id"].ToString();
				GameObject d = pilotMixCheckStateWindow.m_MSFrame ;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(m, d, DockImage.For.PILOT);

				pilotMixCheckStateWindow.m_NameLabel.text = unit["pilot_name"].ToString();
				pilotMixCheckStateWindow.m_RaritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());

				//レアリティE　LV非表示
				if (unit ["pilot_type"].ToString ()!="11") {
					pilotMixCheckStateWindow.m_LevelLabel.text = "Lv." + unit ["level"].ToString () + "/" +
					unit ["max_level"].ToString ();
				}

				//マテリアルベース
				IList mtskills = unit["skills"] as IList;	// pilot_skills
				if(mtskills.Count > 0)
				{
					List<string> items = pilotMixCheckStateWindow.m_SkillList.items;
					materialUnitSkillMap = new Dictionary<int, IDictionary>();

					bool inheritSkillFlag = true;
					// If the preview already fills max_skill, nothing can be inherited. Otherwise
					// every material skill whose name is not on the preview becomes a list item
					// and a map entry. Example: with a preview holding A and a material holding A
					// and B, only B is listed, at position 0.
					if((int.Parse(up_unit["max_skill"].ToString())) == (skills.Count))
					{
						inheritSkillFlag = false;
					} else {
						
						foreach(IDictionary skill in mtskills)
						{
							bool containsFlg = false;
							foreach(IDictionary skill_skill in skills)
							{
								// string.Equals(object) is true only when the other value is a
								// string with the same characters.
								if(skill["name"].ToString().Equals(skill_skill["name"]))
								{
									containsFlg = true;
									break;
								}
							}
							if(!containsFlg)
							{
								int slot = System.Convert.ToInt32(skill["slot"]);
								string item = string.Format("{0}. {1} Lv{2}", skill["slot"].ToString(), skill["name"].ToString(), skill["level"].ToString());
								
								items.Add(item);
								materialUnitSkillMap[this.slotId] = skill;
								this.slotId++;
							}
						}
					}

					// A trailing no-inherit option is added after the skills; it has no map entry,
					// so picking it makes the lookup read null and the mix sends no skill. With no
					// candidates or a full preview, the list is hidden and a message shown
					// instead.
					if(items.Count > 0 && inheritSkillFlag)
					{
						items.Add("継承しない");
					}
					else
					{
						string msg = "[ff0000]継承可能なスキルがありません。";
						if(!inheritSkillFlag){
							msg = "[ff0000]これ以上スキルを継承できません。";
						}
						pilotMixCheckStateWindow.m_SkillPanelSkill.text = msg;
						pilotMixCheckStateWindow.m_SkillPanelSkillList.SetActive(false);
					}
				}
				else
				{
					pilotMixCheckStateWindow.m_SkillPanel.SetActive(false);
				}

				break;
			}
		   
		}

		// Same cost text as the MS layouts, worded for a consumed pilot; a shortfall disables and
		// dims the decision button.
		long yeen2 = ((long)DockResponseManager.user["yeen"]) - curYeen;
		long currentYeen = ((long)DockResponseManager.user["yeen"]);
		bool discount = (curYeen != calcYeen);
		if(yeen2 >= 0)
		{
			pilotMixCheckStateWindow.cationTextLabel.text = "強化資金 " 
				+ ((discount)? string.Format("[ffffff][s]{0:#,0}[/s][-] → ", calcYeen) + string.Format("[ffff00]{0:#,0}[-]", curYeen) : string.Format("{0:#,0}", curYeen))
					+ "\n資金 " + string.Format("{0:#,0}", currentYeen)+ " → " + string.Format("[ff0000]{0:#,0}[-]", yeen2)
					+ "\n[ff0000]※利用したパイロットはいなくなります。[-]";
		}
		else{
			pilotMixCheckStateWindow.cationTextLabel.text = "[ff0000]※強化資金が不足しています。[-]\n所持資金 : "+ string.Format("{0:#,0}", currentYeen)
				+ ((discount)? "\n強化資金 " + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", calcYeen) + string.Format("[ffff00]{0:#,0}[-]", curYeen)
					: "\n強化資金 : " + string.Format("{0:#,0}", curYeen));

			desitionBtn.isEnabled = false;
			desitionBtnLabel.alpha = 0.5f;
		}
	}
	
	/// <summary>
	/// スキルパネルにスキル情報を表示する
	/// </summary>
	/// <param name="skillPanel">Skill panel.</param>
	/// <param name="skill">Skill.</param>
	/// <param name="up_unit">Up unit.</param>
	void SetSkillPanel(SkillPanel skillPanel, IDictionary skill, IDictionary up_unit)
	{
		string skillName = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());
		skillPanel.skillLabel.gameObject.SetActive(true);
		skillPanel.skillLabel.text = skillName;

		if (skill["exp"] != null)
		{
			skillPanel.nextleveltextObject.gameObject.SetActive (true);
			skillPanel.skillNextLevelBar.gameObject.SetActive(true);
			skillPanel.nextLevelLabel.gameObject.SetActive(true);

			// Level 2 needs 2*2*10+1 = 41 exp; with exp 30, the label shows 11 and the bar 30/41.
			double nextPoint = (System.Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1);
			double nextLevel = nextPoint - int.Parse(skill["exp"].ToString());
			int nextLevelBarValue = int.Parse(skill["exp"].ToString());

			skillPanel.skillNextLevelBar.value = (float)((float)nextLevelBarValue/(float)nextPoint);
			skillPanel.nextLevelLabel.text = nextLevel.ToString();

			IList skills = up_unit["skills"] as IList;

			//スキルの使用済みの比較（継承させたら経験値がどうなるか）
			foreach(IDictionary skill2 in skills)
			{
				if((skill["name"].ToString()).Equals(skill2["name"].ToString()))
				{
					if(!skill["level"].ToString().Equals(skill2["level"].ToString()))
					{
						skillName = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());
						skillPanel.skillLabel.text = "[00ffff]" + skillName;
					}
					double temp = (Mathf.Pow(int.Parse(skill2["level"].ToString()), 2) * 10 + 1);
					double temp2 = temp - int.Parse(skill2["exp"].ToString());
					if(nextLevel != temp2)
					{
						skillPanel.nextLevelLabel.text = "[00ffff]" + nextLevel.ToString();
					}
				}
			}
		}
	}

	/// <summary>
	/// [決定]ボタンクリック処理
	/// 
	/// </summary>
		public void OnPressedDecisionBtn()
		{
			// The button is disabled before anything else, so repeated presses do not start a
			// second confirmation or request.
			desitionBtn.isEnabled = false;
	
			ExecuteMixing();
		}

	/// <summary>
	/// 覚醒処理を行う
	/// </summary>
	private void ExecuteAwake() {
		// Sends the awake request for the base unit and, on success, updates DockResponseManager,
		// hands the base id and item ids to the awake animation, and loads that scene.
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        string apiString = "/api/unit/awake";

        // ユニット情報を送る
        IDictionary up_unit = this.dockMSMixSceneManagerV2.awaked_unit;
        // The pre-awake unit is stored under ms_up_unit before the request is sent, whatever its
        // outcome.
        SingletonMonoBehaviour<ProvisionalData>.Instance.SetData("ms_up_unit", up_unit);
		
        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiString, ResponseType.Text, 0, 30f, true);
        request.SuccessRequestEvent += (ServerRequestJson req, IDictionary jsonResponse) =>
        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            IDictionary error = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];
            
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code + " error_message : " + DockResponseManager.m_response.error.error_message);
            
            // An error is shown only when the code is non-zero and the message is non-empty; any
            // other combination is handled as success. The (int)(long) cast needs error_code to be
            // a boxed long.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
            }
            else
            {
				//　Responseを更新
				DockResponseManager.SetData(jsonResponse);
				DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
				DockResponseManager.mixResultResponse = jsonResponse;
				MixAnimationManager.isValid = true;

				// 覚醒アニメーションマネージャに向けた必要情報を渡す
				IDictionary up_unit_dict = this.dockMSMixSceneManagerV2.awaked_unit;
				// The animation scene receives, through static fields set before the load, the
				// base unit id and the item_id of each awake item in list order.
				AwakeAnimationManager.baseUnitId = up_unit_dict["unit_id"].ToString();

				IList items = this.dockMSMixSceneManagerV2.awake_items;
				AwakeAnimationManager.items = new int[items.Count];
				for (int i = 0; i < items.Count; i++)
				{
					IDictionary item = items[i] as IDictionary;
					AwakeAnimationManager.items[i] = GAWUtils.GetInt (item, "item_id");
				}

				LoadTargetControl.LoadTarget("unity:AwakeAnimation", false, true, true);
            }
        };

        request.FailRequestEvent += (IServerRequest loginRequest, string reason) =>
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        // ネットワーク処理
		IDictionary inputDic = new Dictionary<string, object>() { };

		// awake_count is sent as the stored count plus one; a unit without the key counts as 0 and
		// sends 1.
		int awake_count = up_unit.Contains("awake_count") ? GAWUtils.GetInt(up_unit, "awake_count") : 0;

		// true:強化 false:保存済み ※ 強化は実行系の機能なのでモデルにはないので常に true を入れておく
		inputDic["execute"] = true;

		// ユーザーユニットID
		string user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		
		inputDic["user_unit_id"] = user_unit_id;

        inputDic["awake_count"] = awake_count + 1;

        string jsonString = Json.Serialize (inputDic);
        WWWForm postData = new WWWForm();
        // The form carries the API nonce and the JSON input; the coroutine runs on this component,
        // so Unity stops it if this object is destroyed first.
        postData.AddField("post_nonce", ApiManager.Nonce);
        postData.AddField("input", jsonString);
        StartCoroutine(request.Request(postData));
	}

    /// <summary>
    /// MS合成実行前に合成スキルの確認ポップアップを表示する。
    /// </summary>
    public void ExecuteMixing(bool confirmedSkillInherit = false)
    {
		// Works in two stages. Unless confirmedSkillInherit is true, a picked material skill first
		// opens the confirmation popup and returns without sending. Otherwise the mix request is
		// built for the current tab and posted.
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

	    //このポップは
	    //継承OKの場合 or  継承確認ポップをだすとき・・・は通す
	    //継承済み・2回目ポップ後は通らない（3回目確認なし）
	    if(!confirmedSkillInherit && materialUnitSkillMap != null && materialUnitSkillMap[slotId] != null)
	    {
			// A non-null entry at slotId means a real skill is picked; the no-inherit option and a
			// missing map skip this popup. Example: slotId 1 holding skill B shows B's name and
			// explanation.
			IDictionary skill = materialUnitSkillMap[slotId] as IDictionary;
		    
		    GameObject window = Object.Instantiate(confirmSkillInheritPrefab) as GameObject;
		    SkillInheritChkPopupV2 backWindow = window.GetComponentInChildren<SkillInheritChkPopupV2>();
		    backWindow.PopInit(mixCheckPopPrefabV2);
		    backWindow.skillName.text = skill["name"].ToString();
		    backWindow.skillExplain.text = skill["explain"].ToString();
		 	backWindow.parentScript = this;
		    
		    return;
	    }

		// The success handler captures mixMS and material_user_unit_id as variables, so the id
		// assigned further down, before the request starts, is the one used when the response
		// arrives.
		bool mixMS = true;
        string apiString = string.Empty;
        string material_user_unit_id = string.Empty;

		//ms_tab
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab") == 1) {
			mixMS = false;
			apiString = "/api/unit/mix_pilot";

            // ユニット情報を送る
            IDictionary up_unit = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().up_unit;
            SingletonMonoBehaviour<ProvisionalData>.Instance.SetData("pr_up_unit", up_unit);
		} else {
            apiString = "/api/unit/mix_ms";

            // ユニット情報を送る
            IDictionary up_unit = this.dockMSMixSceneManagerV2.up_unit;
            SingletonMonoBehaviour<ProvisionalData>.Instance.SetData("ms_up_unit", up_unit);
		}

        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiString, ResponseType.Text, 0, 30f, true);
        request.SuccessRequestEvent += (ServerRequestJson req, IDictionary jsonResponse) =>
        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            IDictionary error = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];
            
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code + " error_message : " + DockResponseManager.m_response.error.error_message);
            
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
            }
            else
            {
				//　Responseを更新
				DockResponseManager.SetData(jsonResponse);
				//  MSの場合は、ユニット削除、パイロットの場合はパイロット削除
				if (mixMS) {
					// The consumed material is removed from its list by user_unit_id, and the base
					// returned in the response updates the stored data.
					DockResponseManager.RemoveUnit(material_user_unit_id);
					DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
				} else {
					DockResponseManager.RemovePilot(material_user_unit_id);
					DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);
				}
				DockResponseManager.mixResultResponse = jsonResponse;
				MixAnimationManager.isValid = true;
				
				//　MixAnimationのUnityシーンへロード
				LoadTargetControl.LoadTarget ("unity:MixAnimation", false, true, true);

				// User data is refreshed after the load call: it is replaced when the response has
				// user, otherwise the charged yeen_cost is subtracted, so 5,000 minus 800 leaves
				// 4,200.
				if (jsonResponse.Contains ("user")) {
					DockResponseManager.user = jsonResponse["user"] as IDictionary;
				} else {
					long curYeen = (long)(jsonResponse["yeen_cost"]);
					DockResponseManager.user["yeen"] = -curYeen + ((long)DockResponseManager.user["yeen"]);
				}
            }
        };
        
        request.FailRequestEvent += (IServerRequest loginRequest, string reason) =>
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        // ネットワーク処理
        IDictionary inputDic = new Dictionary<string, object>() { };
        
        // true:強化 false:保存済み ※ 強化は実行系の機能なのでモデルにはないので常に true を入れておきます
        inputDic["execute"] = true;

        // ユーザーユニットID
		string user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		
		inputDic["base_user_unit_id"] = user_unit_id;

		// These ids come from whichever setting methods ran in PopInit: MSSetting or PilotSetting
		// for the base, and the material setting method for the material.
		MixAnimationManager.baseUnitId = baseUnitId;
		MixAnimationManager.materialUnitId = materialUnitId;

		// The two tab checks are separate ifs; a tab value other than 0 or 1 sends no material id
		// and leaves mixType unchanged.
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab") == 0) {
			material_user_unit_id = dockMSMixSceneManagerV2.material_user_unit_id;
			inputDic["material_user_unit_id"] = material_user_unit_id;
			MixAnimationManager.mixType = DockConfig.MixType.MIX_TYPE_MS;
		}

		if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab") == 1) {
			material_user_unit_id = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().material_user_unit_id;
			inputDic["material_user_unit_id"] = material_user_unit_id;
			MixAnimationManager.mixType = DockConfig.MixType.MIX_TYPE_PILOT;
		}

        // move_skill_slot defaults to 0 and is replaced only by the picked skill's own slot
        // number.
        inputDic["move_skill_slot"] = 0;
        bool check = false ;
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1) {
			check = false;
		} else
		{
			IDictionary dumyUnit = this.dockMSMixSceneManagerV2.dumy_unit;
			IList base_skills = dumyUnit["skills"] as IList;	// pilot_skills
			// A base MS whose skills already fill max_skill sends a skill slot only when the picked
			// skill shares a name with one it has. The pilot tab never sends one.
			check = GAWUtils.GetInt(dumyUnit, "max_skill") == base_skills.Count ? true : false;
			IDictionary pickedSkill = materialUnitSkillMap != null ? materialUnitSkillMap[slotId] as IDictionary : null;
			if(check && pickedSkill != null)
			{
				foreach(IDictionary b_skill in base_skills)
				{
					if(((object)b_skill["name"].ToString()).Equals(pickedSkill["name"]))
					{
						check = false;
						break;
					}
				}
			}
		}
		
		// Example: a picked skill with slot 2 and check false sends 2, while the no-inherit option
		// reads null at slotId and keeps 0.
		if(materialUnitSkillMap!=null && !check)
		{
			IDictionary skill = materialUnitSkillMap[slotId] as IDictionary;
			if(skill != null)
			{
				inputDic["move_skill_slot"] = System.Convert.ToInt32(skill["slot"]);
			}
		}
		
		// Json文字列化
        string jsonString = Json.Serialize (inputDic);
        Debug.Log ("--- Execute Input Json:" + jsonString);
        
        WWWForm postData = new WWWForm();
        postData.AddField("post_nonce", ApiManager.Nonce);
        postData.AddField("input", jsonString);        
        StartCoroutine(request.Request(postData));
    }

    /// <summary>
    /// [表示||非表示]
    /// </summary>
    public void Toggle()
    {
        // Flips between open and closed on each call. Opening moves the popup to its parent's
        // origin before triggering the animation; closing only triggers the animation. PopInit
        // calls it once, so that first call opens.
        if (!isShowing)
        {
            //表示
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            animator.SetTrigger("open");
            isShowing = true;
        }
        else
        {
            //非表示
            animator.SetTrigger("close");
            isShowing = false;
        }
    }

    /// <summary>
    /// クリックするとウィンドウ(prefab)が閉じる
    /// </summary> 
    public void removeMenu()
    {
		// Plays the close sound, restores the hidden objects, moves the popup to local x 1000 and
		// destroys the object referenced by mixCheckPopPrefabV2, then raises onRemove.
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.SetDisableTargetActive(true);
        gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(mixCheckPopPrefabV2);
        if (this.onRemove != null)
        {
            this.onRemove();
        }
    }

	/// <summary>
	/// Sets each stored target active or inactive; it needs disableTarget set by PopInit.
	/// </summary>
	private void SetDisableTargetActive(bool enable)
	{
		foreach(GameObject target in this.disableTarget)
		{
			target.SetActive(enable);
		}
	}

	/// <summary>
	/// Handler for the skill popup list. It turns the picked text back into a list position, which
	/// is also the key into materialUnitSkillMap, and updates the explanation. In the MS skill-part
	/// layout it also re-checks whether the base can take the skill.
	/// </summary>
	public void OnSkillSelected()
	{
		if(UIPopupList.current != null)
		{
			// When the list is localised, the value goes through Localization.Get before the
			// search; IndexOf returns -1 for text it cannot find, and -1 has no map entry, so the
			// lookup reads null.
			string item = UIPopupList.current.isLocalized ? Localization.Get(UIPopupList.current.value) : UIPopupList.current.value;
			// Example: with the items 1. A Lv3, 2. B Lv1 and the no-inherit option, picking the
			// second sets slotId 1 and reads skill B, while picking the last sets 2 and reads
			// null.
			this.slotId = UIPopupList.current.items.IndexOf(item);
			IDictionary skill = materialUnitSkillMap[this.slotId] as IDictionary;

			GameObject msTabPanel = msMixCheckStateWindow.msSkillPartsPanel;
			// An inactive skill-part panel is treated as the pilot layout, and only the pilot
			// explanation is updated.
			if(!msTabPanel.activeSelf)
			{
				if(skill != null)
				{
					Debug.Log("slotId : " + slotId + " : " + skill["explain"].ToString());
					pilotMixCheckStateWindow.m_SkillPanelSkillExplain.text = skill["explain"].ToString();
				}
				else
				{
					pilotMixCheckStateWindow.m_SkillPanelSkillExplain.text = string.Empty;
				}
			}
			else
			{
				if(skill != null)
				{
					IDictionary base_unit = dockMSMixSceneManagerV2.dumy_unit;
					IList base_skills = base_unit["skills"] as IList;
					bool inheritSkillFlag = true;
					// A base with free slots accepts any skill; a full base accepts only a skill
					// whose name it already has. The decision button is enabled at full alpha or
					// disabled and dimmed to match, and the feedback label shows the message or is
					// cleared.
					if(int.Parse(base_unit["max_skill"].ToString()) == base_skills.Count)
					{
						inheritSkillFlag = false;
						foreach(IDictionary b_skill in base_skills)
						{
							if(((object)b_skill["name"].ToString()).Equals(skill["name"]))
							{
								inheritSkillFlag = true;
								break;
							}
						}
					}
					if(inheritSkillFlag == false)
					{
						msMixCheckStateWindow.msSkillPanelSkillFeedback.text = "[ff0000]これ以上スキルを追加できません。";
						desitionBtn.isEnabled = false;
						desitionBtnLabel.alpha  = 0.5f;
					}
					else
					{
						msMixCheckStateWindow.msSkillPanelSkillFeedback.text = string.Empty;
						desitionBtn.isEnabled = true;
						desitionBtnLabel.alpha = 1f;
					}
					
					msMixCheckStateWindow.msSkillPanelSkillExplain.text = skill["explain"].ToString();
				}
				else
				{
					msMixCheckStateWindow.msSkillPanelSkillExplain.text = string.Empty;
				}
			}
		}
	}

}
