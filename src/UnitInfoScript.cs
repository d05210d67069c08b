/*
 * Shows a detail panel for one force of up to five units, filling five tab buttons with unit and
 * pilot images and showing stats for whichever tab is selected. Awake picks the new or old panel
 * layout, OpenUnitInfo stores the force and starts SetUpUnitInfo, and that coroutine places each
 * member in a display slot, loads its textures through LoadTexture, then selects a default tab
 * through ChangeDetail. Display slots, not array order, index unitData, the texture arrays and the
 * load flags, and m_itemIndex holds the selected slot for the load callbacks and the OK callback.
 * The previous and next handlers step m_forceID through the mission response's forces list and
 * wrap at both ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;

public class UnitInfoScript : MonoBehaviour
{
	// スロットの最大数
	private const int UNIT_MAX = 5;

	/// <summary>
	/// Chosen once in Awake: true uses the *_new label and panel, false uses the *_old pair;
	/// ChangeDetail and SetUpUnitInfo also branch on it for which widgets they fill.
	/// </summary>
	public bool m_UseUnitInfo = false;
	private UILabel m_singleLabel = null;
	private UnityEngine.GameObject m_singlePanel = null;
	public UILabel m_singleLabel_new = null;
	public UnityEngine.GameObject m_singlePanel_new = null;
	public UILabel m_singleLabel_old = null;
	public UnityEngine.GameObject m_singlePanel_old = null;

	/// <summary>
	/// Display slot currently shown in detail; LoadTexture's callback compares against it to decide
	/// whether the large images should change too, and OKButtonCB passes it to the select callback.
	/// </summary>
	private int m_itemIndex = 0;
	private string[] m_itemExplainText = null;
	private Action m_okCB = null;
	private Action m_cancelCB = null;
	private Action<int> m_selectCB = null;

	// パーティテクスチャ表示用
	public UnityEngine.Texture2D[] unit_texture = new UnityEngine.Texture2D[UNIT_MAX];
	public UnityEngine.Texture2D[] pilot_texture = new UnityEngine.Texture2D[UNIT_MAX];
	/// <summary>
	/// Set per slot once that slot's texture attempt has finished, whether or not a texture came
	/// back; ChangeDetail requires the flag plus a non-null texture before it builds a material.
	/// </summary>
	public bool[] load_end_unit_texture = new bool[UNIT_MAX];
	public bool[] load_end_pilot_texture = new bool[UNIT_MAX];

	// ゲームユニットのデータ
	private GameUnit gameUnit = null;
	/// <summary>
	/// Members reordered by display slot, with the leader at 0 when one matches, so tab N+1 shows
	/// unitData[N].
	/// </summary>
	private GameUnitData[] unitData = null;

	// スキルの最大数
	private const int m_SkillMax = 4;

	// Use this for initialization
	void Awake ()
	{
		// Both the new and old panel fields must be assigned, since whichever one is not chosen is
		// still deactivated here.
		if (m_UseUnitInfo)
		{
			m_singleLabel = m_singleLabel_new;
			m_singlePanel = m_singlePanel_new;
			m_singlePanel_old.SetActive(false);
		}
		else
		{
			m_singleLabel = m_singleLabel_old;
			m_singlePanel = m_singlePanel_old;
			m_singlePanel_new.SetActive(false);
		}
		
		// The chosen panel starts hidden and is shown only by one of the OpenUnitInfo overloads.
		m_singlePanel.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	// チームユニット画面OPEN
	public void OpenUnitInfo( GameUnit unit, Action okCB )
	{
		// ユニット情報取得
		gameUnit = unit;
		
		// The OK callback is kept until OKButtonCB runs.
		m_okCB = okCB;

		// 部隊情報設定
		StartCoroutine( SetUpUnitInfo() );

		// 単発情報パネルON
		m_singlePanel.SetActive( true );
	}
	
	// チームユニット画面OPEN
	public void OpenUnitInfo()
	{
		// ユニット情報取得
		gameUnit = null;

		// Only sets the title and shows the panel; no units are loaded, so the tabs and detail
		// keep whatever was set before.
		m_singleLabel.text = "ユニット詳細";

		// 単発情報パネルON
		m_singlePanel.SetActive( true );
	}

	// OKボタンコールバック
	public void OKButtonCB()
	{
		// 単発情報パネルOFF
		m_singlePanel.SetActive( false );

		// A select callback takes precedence and receives the selected slot; the plain OK callback
		// runs only when no select callback is set.
		if( m_selectCB != null )
		{
			m_selectCB( m_itemIndex );
		}
		else if( m_okCB != null )
		{
			m_okCB();
		}
	}
	
	// 編成ユニットデータを設定する
	private IEnumerator SetUpUnitInfo()
	{
		int now_hp = 0;
		int max_hp = 0;
		int force_attack = 0;
		int max_force_attack = 0;

		// Sized to the member count, which SetUpUnitInfo expects to be at most UNIT_MAX because it
		// fills only five tabs.
		unitData = new GameUnitData[gameUnit.m_forceUnits.Length];

		// When some member has the leader id, slot 0 is held for the leader and other members
		// count up from 1. Example: ids [7,3,9] with leader 3 put 7 in slot 1, 3 in slot 0 and 9
		// in slot 2.
		int child_no = Array.Exists( gameUnit.m_forceUnits, u => u.m_unit_id == gameUnit.m_leaderID ) ? 1 : 0;
		int leader_no = -1;	// リーダーの番号
		
		for (int loop_count = 0; loop_count < UNIT_MAX; loop_count++)
		{
			// 編成ユニット数がループ回数( ＝ パネル枚数)以下なら
			if( loop_count < gameUnit.m_forceUnits.Length )
			{
				// まだリーダーが求まってない && 隊長ユニットIDとユニットIDが一致するなら
				int no = leader_no < 0 && gameUnit.m_leaderID == gameUnit.m_forceUnits[loop_count].m_unit_id ? 0 : child_no++;	// 画面表示番号取得
				
				// Because leader_no is checked first, only the first member that matches the
				// leader id gets slot 0; a repeated leader id takes the next child number instead.
				if( no == 0 )
				{
					leader_no = loop_count;	// リーダーキャラの番号を保存
				}
				
				// ユニット情報取得
				GameUnitData unit_data = gameUnit.m_forceUnits[loop_count];
				
				// If no member matches the leader id, child numbers start at 0, so the first
				// member takes slot 0.
				unitData[no] = unit_data;

				// HP sums include dead members, so the force bar shows remaining HP over the total
				// maximum of all members.
				now_hp += unit_data.m_life;
				max_hp += unit_data.m_max_life;

				// ユニットのテクスチャ取得
				yield return StartCoroutine( LoadTexture( no, "" + unit_data.m_unit_id, TEX_KIND.TEX_UNIT ) );
				
				// Tabs are named with 1-based numbers, so display slot no maps to "Tab no+1".
				GameObject tabObject = m_singlePanel.transform.Find("SceneSettingButton").transform.Find("button").transform.Find("Tab " + (no + 1)).gameObject;
				
				// Current attack counts only living members, and dead members get the "dead"
				// overlay on their tab.
				if (unit_data.m_life > 0)
				{
					force_attack += unit_data.m_strength;
					tabObject.transform.Find("dead").gameObject.SetActive(false);
				}
				else
				{
					tabObject.transform.Find("dead").gameObject.SetActive(true);
				}
				
				// The maximum attack adds every member's strength whether alive or not.
				max_force_attack += unit_data.m_strength;
				
				// A missing pilot or a pilot id of 0 skips the download but still sets the load
				// flag, so ChangeDetail sees the slot as finished and shows no pilot image.
				if( unit_data.m_pilot != null && unit_data.m_pilot.unit_id != 0 )
				{
					// チームパイロットのテクスチャ取得
					yield return StartCoroutine( LoadTexture( no, "" + unit_data.m_pilot.unit_id, TEX_KIND.TEX_PILOT ) );
				}
				else
				{
					// ロードは完了とする
					load_end_pilot_texture[no] = true;
				}
			}
			else
			{
				// Slots beyond the member count are marked as loaded and their tab buttons are
				// disabled, so only filled slots can be selected.
				load_end_unit_texture[loop_count] = true;

				// ボタンを押せない状態にする
				m_singlePanel.transform.Find("SceneSettingButton").transform.Find("button").transform.Find("Tab "+(loop_count+1)).GetComponent<UIButton>().isEnabled = false;

				// ロードは完了とする
				load_end_pilot_texture[loop_count] = true;
			}
		}

		// 生きている最初のユニットを選択
		var default_no = 0;
		// Walks the slots in display order and turns on the toggle of the first living member.
		for (; default_no<unitData.Length; ++default_no)
		{
			var obj = m_singlePanel.transform.Find("SceneSettingButton").transform.Find("button").transform.Find("Tab " + (default_no + 1)).gameObject;
			if (unitData[default_no].m_life > 0)
			{
				obj.GetComponent<UIToggle>().value = true;
				break;
			}
		}
		// If every member is dead, the loop ends at unitData.Length and slot 0 is shown, though no
		// toggle is switched on.
		ChangeDetail(default_no < unitData.Length ? default_no : 0);
		
		// The bar is 192 wide when full. Example: 300 of 600 HP gives a rate of 0.5 and a width of
		// 96.
		float hp_rate = (float)now_hp / (float)max_hp;
		
		m_singlePanel.transform.Find("info_title").Find("hp_bar_base").transform.Find("hp_bar").GetComponent<UISprite>().width = (int)(192 * hp_rate);
		m_singlePanel.transform.Find("info_title").Find("atk_now").GetComponent<UILabel>().text = "" + force_attack;

		Evmelio.Api.Mission.Main.Index missionMainRes = SceneMissionScript.Instance.m_missionResponse;

		// お試し期間が終了したら新仕様を有効にする
		if( m_UseUnitInfo )
		{
			//部隊ボーナス文字色設定
			UnityEngine.Color myself_color = new UnityEngine.Color( 0xb4 / 255.0f, 0xb4 / 255.0f, 0xb4 / 255.0f );
			UnityEngine.Color other_color = new UnityEngine.Color( 0x51 / 255.0f, 0x8d / 255.0f, 0xff / 255.0f );
			UnityEngine.Color enemy_color = new UnityEngine.Color( 0xff / 255.0f, 0x47 / 255.0f, 0x59 / 255.0f );

			UnityEngine.Color[] skill_text_color_array = new UnityEngine.Color[]{
				myself_color,
				other_color,
				enemy_color,
			};

			UnityEngine.Transform skillTrans = m_singlePanel.transform.Find("Skills");

			// For each of the four bonus entries, the force whose id matches this unit's force
			// supplies the colour and the rate.
			for( int skill_count = 0; skill_count < 4; ++skill_count )
			{
				for( int force_count = 0; force_count < missionMainRes.forces.Length; ++force_count )
				{
					if( missionMainRes.forces[force_count].force_id == gameUnit.m_forceID )
					{
						// effect_symbols picks a colour by index: 0, 1 and 2 select the myself,
						// other and enemy colours in that order.
						UnityEngine.Color colorCode = skill_text_color_array[missionMainRes.forces[force_count].effect_symbols[skill_count]];
						
						skillTrans.Find("Skill0" + (skill_count + 1)).GetComponent<UISprite>().color = colorCode;
						skillTrans.Find("Skill0" + (skill_count + 1)).Find("SkillInfo").GetComponent<UILabel>().color = colorCode;
						skillTrans.Find("Skill0" + (skill_count + 1)).Find("SkillInfo_title").GetComponent<UILabel>().color = colorCode;
						
						int skillRate = 0;
						string skillRateStr = string.Empty;
						string skillRateMark = "±";
						
						// The rate string is parsed as an integer and shown with a separate sign
						// mark. Example: "-15" becomes "－15％", "20" becomes "＋20％" and "0" becomes
						// "±0％".
						skillRate = int.Parse( missionMainRes.forces[force_count].effect_rate[skill_count] );
						
						if( skillRate > 0 )
						{
							skillRateMark = "＋";
						}
						else if( skillRate < 0 )
						{
							skillRate *= -1;
							skillRateMark = "－";
						}
						
						// The third entry, index 2, is shown as a plain number with no percent
						// sign.
						if( skill_count == 2 )
						{
							skillRateStr = "" + skillRate;
						}
						else
						{
							skillRateStr = "" + skillRate + "％";
						}
						
						skillTrans.Find("Skill0" + (skill_count + 1)).Find("SkillInfo").GetComponent<UILabel>().text = skillRateMark + skillRateStr;
					}
				}
			}
			
			// 威力範囲関係
			string[] weaponTargetArray = new string[]{ "", "自部隊のみ", "味方部隊", "敵部隊", "全体" };
			string[] weaponRangeArray = new string[]{ "", "方向指定直線", "方向指定扇", "自機中心", "1マス指定", "着弾地点指定", "着弾地点指定誘導", "全体" };
			
			// スキル情報
			string weaponName = "＜ 無し ＞";
			string weaponCost = "--";
			string weaponRange = "--";
			string weaponType = "--";
			string weaponInfo = "--";
			
			// With no force skill, the defaults "＜ 無し ＞" and "--" stay in the weapon labels.
			if( gameUnit.ForceMain.force_skill != null )
			{
				weaponName = gameUnit.ForceMain.force_skill.name;
				weaponCost = "" + gameUnit.ForceMain.force_skill.cost;
				weaponRange = gameUnit.ForceMain.force_skill.target_type;
				weaponType = gameUnit.ForceMain.force_skill.range_type;
				weaponInfo = gameUnit.ForceMain.force_skill.explain;
			}
			
			UnityEngine.Transform infoTrans = m_singlePanel.transform.Find("MapWeaponInfo");
			infoTrans.Find("WeaponName").GetComponent<UILabel>().text = weaponName;
			infoTrans.Find("WeaponCost").GetComponent<UILabel>().text = weaponCost;
			infoTrans.Find("WeaponRange").GetComponent<UILabel>().text = weaponRange;
			infoTrans.Find("WeaponType").GetComponent<UILabel>().text = weaponType;
			infoTrans.Find("WeaponInfo").GetComponent<UILabel>().text = weaponInfo;
			
			// チームアビリティ関係
			string[] abilityTargetArray = new string[]{ "", "自部隊のみ", "味方部隊", "敵部隊", "全体" };
			
			// アビリティ情報
			string abilityName = "＜ 無し ＞";
			string abilityRange = "--";
			string abilityInfo = "--";
			
			// Uses the first pilot skill whose force id matches; if none matches, the ability
			// labels keep their default text.
			for( int loop_count = 0; loop_count < missionMainRes.pilot_skills.Length; ++loop_count )
			{
				// チームが一致するか
				if( gameUnit.m_forceID == missionMainRes.pilot_skills[loop_count].force_id )
				{
					abilityName = missionMainRes.pilot_skills[loop_count].name;
					abilityRange = missionMainRes.pilot_skills[loop_count].target_type;
					abilityInfo = missionMainRes.pilot_skills[loop_count].explain;
					break;
				}
			}
			
			UnityEngine.Transform abilityTrans = m_singlePanel.transform.Find("PilotSkillInfo");
			abilityTrans.Find("SkillName").GetComponent<UILabel>().text = abilityName;
			abilityTrans.Find("SkillRange").GetComponent<UILabel>().text = abilityRange;
			abilityTrans.Find("SkillInfo").GetComponent<UILabel>().text = abilityInfo;
		}
		
		yield return null;
	}
	
	// テクスチャ読み込み
	private IEnumerator LoadTexture( int i, string texture_name, TEX_KIND tex_kind )
	{
		string asset_url;
		string asset_name;
		
		// Unit and pilot images use different folders but the same file prefix. Example: unit id
		// 123 gives "card/mypage/mypage_123.png".
		if( tex_kind == TEX_KIND.TEX_UNIT )
		{
			// ゲーム下部パーティUI のテクスチャパスを定義します。
			asset_url = "card/mypage/";
			asset_name = "mypage_";
		}
		else
		{
			// ゲーム下部部隊UI のテクスチャパスを定義します。
			asset_url = "card/pilot/mypage/";
			asset_name = "mypage_";
		}
		
		// The callback writes into slot i of the shared arrays, so i must be the display slot and
		// not the member's index in m_forceUnits.
		yield return AssetManager.LoadCacheOrDownLoadObject(asset_url + asset_name + texture_name + ".png", 1, typeof(Texture),
		                                                    (obj, info) =>
		                                                    {
			Texture2D tex = obj as Texture2D;
			
			// A null or non-Texture2D result sets only the load flag, leaving that slot's texture
			// null so ChangeDetail shows no image there.
			if(tex == null)
			{
				if(tex_kind == TEX_KIND.TEX_UNIT)
				{
					load_end_unit_texture[i] = true;
				}
				else
				{
					load_end_pilot_texture[i] = true;
				}
			}
			else
			{
				if( tex_kind == TEX_KIND.TEX_UNIT )
				{
					unit_texture[i] = tex;
					load_end_unit_texture[i] = true;
					
					GameObject tabObject = m_singlePanel.transform.Find("SceneSettingButton").transform.Find("button").transform.Find("Tab " + (i + 1)).gameObject;
					UITexture highlight = tabObject.transform.Find("Highlight").GetComponent<UITexture>();
					UITexture slicedSprite = tabObject.transform.Find("SlicedSprite").GetComponent<UITexture>();
					// A new material is made for each loaded texture and given to both the
					// Highlight and SlicedSprite widgets of the tab.
					Material newMat = new UnityEngine.Material(Shader.Find("Unlit/Transparent Colored"));
					
					newMat.mainTexture = unit_texture[i];
					highlight.material = newMat;
					slicedSprite.material = newMat;
					
					// If this slot is the one on display, the large image is also swapped so the
					// new texture shows without selecting the tab again.
					if(i == m_itemIndex)
					{
						m_singlePanel.transform.Find("unit_tex").GetComponent<UITexture>().material = newMat;
					}
				}
				else
				{
					pilot_texture[i] = tex;
					load_end_pilot_texture[i] = true;
					
					GameObject tabObject = m_singlePanel.transform.Find("SceneSettingButton").transform.Find("button").transform.Find("Tab " + (i + 1)).gameObject;
					UITexture highlight = tabObject.transform.Find("Highlight").transform.Find("pilot").GetComponent<UITexture>();
					UITexture slicedSprite = tabObject.transform.Find("SlicedSprite").transform.Find("pilot").GetComponent<UITexture>();
					Material newMat = new UnityEngine.Material(Shader.Find("Unlit/Transparent Colored"));
					
					newMat.mainTexture = pilot_texture[i];
					highlight.material = newMat;
					slicedSprite.material = newMat;
					
					if(i == m_itemIndex)
					{
						m_singlePanel.transform.Find("pilot_tex").GetComponent<UITexture>().material = newMat;
					}
				}
			}
		}, null, "Image", null);
	}
	
	/// <summary>
	/// One handler per tab, for slots 0 to 4, each showing its slot through ChangeDetail.
	/// </summary>
	public void SetTextureOnClick0()
	{
		ChangeDetail(0);
	}
	
	public void SetTextureOnClick1()
	{
		ChangeDetail(1);
	}
	
	public void SetTextureOnClick2()
	{
		ChangeDetail(2);
	}
	
	public void SetTextureOnClick3()
	{
		ChangeDetail(3);
	}
	
	public void SetTextureOnClick4()
	{
		ChangeDetail(4);
	}
	
	// ユニットの情報を更新する
	private void ChangeDetail( int clickNo )
	{
		// Stored first so that a texture callback for this slot that runs later updates the large
		// images.
		m_itemIndex = clickNo;
		
		var unitName = "";
		var pilotName = "";
		var unitHP = "";
		
		// Both large images are cleared first, so a slot with no texture does not keep showing the
		// image of the slot shown before it.
		m_singlePanel.transform.Find("unit_tex").GetComponent<UITexture>().material = null;
		m_singlePanel.transform.Find("pilot_tex").GetComponent<UITexture>().material = null;
		
		GameUnitData unit_data = unitData[clickNo];
		
		// The unit image appears only when the load has finished and returned a texture; otherwise
		// it stays cleared until the load callback sets it.
		if( load_end_unit_texture[clickNo] && unit_texture[clickNo] != null )
		{
			UnityEngine.Material unitMaterial = new UnityEngine.Material(Shader.Find("Unlit/Transparent Colored"));
			unitMaterial.mainTexture = unit_texture[clickNo];
			m_singlePanel.transform.Find("unit_tex").GetComponent<UITexture>().material = unitMaterial;
		}
		
		unitName = unit_data.m_name;
		
		unitHP = unit_data.m_life + " / " + unit_data.m_max_life;
		
		// パネル差し替え.
		if( load_end_pilot_texture[clickNo] && pilot_texture[clickNo] != null )
		{
			UnityEngine.Material pilotMaterial = new UnityEngine.Material(Shader.Find("Unlit/Transparent Colored"));
			pilotMaterial.mainTexture = pilot_texture[clickNo];
			m_singlePanel.transform.Find("pilot_tex").GetComponent<UITexture>().material = pilotMaterial;
		}
		
		if( unit_data.m_pilot != null )
		{
			pilotName =  unit_data.m_pilot.name;
		}

		// お試し期間が終了したら新仕様を有効にする
		if( m_UseUnitInfo )
		{
			UnityEngine.Transform infoTrans = m_singlePanel.transform.Find("UnitInfo");
			infoTrans.Find("UnitName").GetComponent<UILabel>().text = unitName;
			infoTrans.Find("PilotName").GetComponent<UILabel>().text = pilotName;
			infoTrans.Find("UnitHP").GetComponent<UILabel>().text = unitHP;
		}
		else
		{
			// The old layout puts name, pilot and HP in one label, separated by blank lines.
			m_singlePanel.transform.Find("Label_info").GetComponent<UILabel>().text = unitName + "\n\n" + pilotName + "\n\n" + unitHP;
		}
		
		// Same 192-wide bar as the force total, but for the selected member's own life over max
		// life.
		float hp_rate = (float)unit_data.m_life / (float)unit_data.m_max_life;
		UnityEngine.Transform trans = m_singlePanel.transform.Find("unit_info_title");
		
		trans.transform.Find("hp_bar_base").transform.Find("hp_bar").GetComponent<UISprite>().width = (int)(192 * hp_rate);
	}
	
	/// <summary>
	/// Changes only m_forceID, moving to the previous entry of the mission's forces list and
	/// wrapping from the first to the last. Example: with ids [10,20,30] and the current id 10, the
	/// id becomes 30.
	/// </summary>
	public void PrevInfoButtonCB()
	{
		UnityEngine.Debug.Log("PrevInfoButtonCB!!!");
		
		Evmelio.Api.Mission.Main.Index missionMainRes = SceneMissionScript.Instance.m_missionResponse;
		var pilotSkillsLength = missionMainRes.forces.Length;
		
		for( int loop_count = 0; loop_count < pilotSkillsLength; ++loop_count )
		{
			if( missionMainRes.forces[ loop_count ].force_id == gameUnit.m_forceID )
			{
				// Wrap-around is needed here because index loop_count - 1 would be -1 for the
				// first force.
				if (loop_count > 0)
				{
					UnityEngine.Debug.Log("now_id = " + gameUnit.m_forceID + "___prev_id = " + missionMainRes.forces[ loop_count - 1 ].force_id);

					// ひとつ前の部隊を開く
					gameUnit.m_forceID = missionMainRes.forces[ loop_count - 1 ].force_id;
				}
				else
				{
					UnityEngine.Debug.Log("now_id = " + gameUnit.m_forceID + "___prev_id = " + missionMainRes.forces[ pilotSkillsLength-1 ].force_id);

					// 最後の部隊を開く
					gameUnit.m_forceID = missionMainRes.forces[ pilotSkillsLength-1 ].force_id;
				}
				
				// 終了
				break;
			}
		}
	}
	
	/// <summary>
	/// Changes only m_forceID, moving to the next entry of the forces list and wrapping from the
	/// last to the first. Example: with ids [10,20,30] and the current id 30, the id becomes 10. An
	/// id that matches no force leaves it unchanged.
	/// </summary>
	public void NextInfoButtonCB()
	{
		UnityEngine.Debug.Log("NextInfoButtonCB!!!");
		
		Evmelio.Api.Mission.Main.Index missionMainRes = SceneMissionScript.Instance.m_missionResponse;
		var forcesLength = missionMainRes.forces.Length;
		
		for( int loop_count = 0; loop_count < forcesLength; ++loop_count )
		{
			if( missionMainRes.forces[ loop_count ].force_id == gameUnit.m_forceID )
			{
				// Wrap-around is needed here because index loop_count + 1 would go past the end of
				// the list for the last force.
				if (loop_count < forcesLength-1)
				{
					UnityEngine.Debug.Log("now_id = " + gameUnit.m_forceID + "   next_id = " + missionMainRes.forces[ loop_count + 1 ].force_id);

					// ひとつ後の部隊を開く
					gameUnit.m_forceID = missionMainRes.forces[ loop_count + 1 ].force_id;
				}
				else
				{
					UnityEngine.Debug.Log("now_id = " + gameUnit.m_forceID + "   next_id = " + missionMainRes.forces[ 0 ].force_id);

					// 最初の部隊を開く
					gameUnit.m_forceID = missionMainRes.forces[ 0 ].force_id;
				}
				
				// 終了
				break;
			}
		}
		
	}
}
