/*
 * Drives the sort and info-column labels of a unit list screen, keeping every choice in
 * PlayerPrefs under keys prefixed with the current scene name, so each scene remembers its own
 * state. The suffix "ms_tab" selects the MS tab (0) or the pilot tab (1). Awake and the tab
 * buttons fill two label lists for that tab, and the stored sort index and info index are
 * positions in those lists. SetLabelSort shows the chosen sort name with a direction arrow, picks
 * the info column that matches it, and then calls SetLabelInfo, which enables only the tagged
 * labels for that column. The tab buttons rewrite "ms_tab" and both lists before rebuilding the
 * scroll view, whose completion callback refreshes the labels, so the lists must be filled before
 * any label method indexes them.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Evmelio.Common;

public class SortManager : MonoBehaviour {
	/// <summary>
	/// Popup prefabs for the MS tab; OnPressedSortTabButton picks one by scene name, with
	/// sortPopPrefab as the fallback for any scene it does not list.
	/// </summary>
	public GameObject sortPopPrefab;
	public GameObject sortPopPrefab2;
	public GameObject sortPopPrefab3;
	public GameObject sortPopPrefab4;
	public GameObject sortPopPrefab5;
	/// <summary>
	/// Popup prefabs for the pilot tab, chosen the same way, with sortPopPRPrefab as the fallback.
	/// </summary>
	public GameObject sortPopPRPrefab;
	public GameObject sortPopPRPrefab2;
	public GameObject sortPopPRPrefab3;
	public GameObject sortPopPRPrefab4;

	/// <summary>
	/// Optional tab toggles; BuildLabelArray switches on the one that matches the stored tab and
	/// skips either one when it is not assigned.
	/// </summary>
	[SerializeField] private UIToggle TabMS;
	[SerializeField] private UIToggle TabPR;
	/// <summary>
	/// When set, the MS-tab popup in the base-selection and party scenes comes from
	/// sortPopPrefab4Pvp and is flagged as a PvP popup.
	/// </summary>
	public bool pvpFlag;
	public MSLimitPvpSort sortPopPrefab4Pvp;

	/// <summary>
	/// Sort names for the current tab; the stored MsSortInt or PilotSortInt is a position in this
	/// list, so reordering it changes what a saved index selects.
	/// </summary>
	public ArrayList labelSortNameArr = new ArrayList();
	/// <summary>
	/// Info column names for the current tab and scene; entries 0 to 8 select labels tagged with
	/// the EInfoTag of the same value, and entries past 8 are handled per scene in SetLabelInfo.
	/// </summary>
	public ArrayList labelInfoNameArr = new ArrayList();

	/// <summary>
	/// Each member name is also a GameObject tag, and its integer value is the info index that
	/// enables those labels, so the order has to stay in line with the info lists.
	/// </summary>
	protected enum EInfoTag {
		LvLabel,
		AttackLabel,
		DefenseLabel,
		FieldTypeLabel,
		TotalCostLabel,
		MatchInfo,
		LankLabel,
		MovementLabel,
		SpeedLabel,
		Attack_priorityLabel,
		Defense_priorityLabel,
	};

	/// <summary>
	/// An override that does not call this leaves both label lists empty until a tab button fills
	/// them.
	/// </summary>
	protected virtual void Awake()
	{
		BuildLabelArray();
	}

	/// <summary>
	/// Refills both lists from the stored tab and scene, ticks the matching toggle and sets the
	/// page title. A stored tab other than 0 or 1 leaves both lists empty. The MS branch lists the
	/// same names as OnPressedMSChgBtn and the pilot branch the same names as OnPressedPRChgBtn, so
	/// a change to one set needs the same change in the other.
	/// </summary>
	void BuildLabelArray() {
		labelSortNameArr.Clear();
		labelInfoNameArr.Clear();
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			labelSortNameArr.Add("攻撃力");
			labelSortNameArr.Add("耐久力");
			labelSortNameArr.Add("必指揮");
			labelSortNameArr.Add("レア度");
			labelSortNameArr.Add("ランク");
			labelSortNameArr.Add("入手");
			labelSortNameArr.Add("レベル");
			labelSortNameArr.Add("移動力");
			labelSortNameArr.Add("攻撃優先");
			labelSortNameArr.Add("防衛優先");
			labelSortNameArr.Add("スピード");

			if(TabMS!=null)
			{
				TabMS.value = true;
			}

			SetTitleLabel(0);
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			labelSortNameArr.Add("レア度");
			labelSortNameArr.Add("レベル");
			labelSortNameArr.Add("ランク");
			labelSortNameArr.Add("必指揮");
			labelSortNameArr.Add("攻撃補正");
			labelSortNameArr.Add("耐久補正");
			labelSortNameArr.Add("入手");

			if(TabPR!=null)
			{
				TabPR.value = true;
			}
			SetTitleLabel(1);
		}

		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{

			// Only DockPartySetting adds the two priority columns at 9 and 10, and only DockMSMix
			// adds a skill column at 9; SetLabelInfo checks the same scene names for those extra
			// indices.
			if (Application.loadedLevelName == "DockPartySetting") {
				labelInfoNameArr.Add("レベル");
				labelInfoNameArr.Add("攻撃力");
				labelInfoNameArr.Add("耐久力");
				labelInfoNameArr.Add("地形適性");
				labelInfoNameArr.Add("指揮力");
				labelInfoNameArr.Add("MS適性");
				labelInfoNameArr.Add("ランク");
				labelInfoNameArr.Add("移動力");
				labelInfoNameArr.Add("スピード");
				labelInfoNameArr.Add("攻撃優先");
				labelInfoNameArr.Add("防衛優先");
				
			} else if (Application.loadedLevelName == "DockMSMix") {
				labelInfoNameArr.Add("レベル");
				labelInfoNameArr.Add("攻撃力");
				labelInfoNameArr.Add("耐久力");
				labelInfoNameArr.Add("地形適性");
				labelInfoNameArr.Add("指揮力");
				labelInfoNameArr.Add("MS適性");
				labelInfoNameArr.Add("ランク");
				labelInfoNameArr.Add("移動力");
				labelInfoNameArr.Add("スピード");
				labelInfoNameArr.Add("スキル強化");				
	
			} else {			
                labelInfoNameArr.Add("レベル");
                labelInfoNameArr.Add("攻撃力");
                labelInfoNameArr.Add("耐久力");
                labelInfoNameArr.Add("地形適性");
                labelInfoNameArr.Add("指揮力");
                labelInfoNameArr.Add("MS適性");
                labelInfoNameArr.Add("ランク");
                labelInfoNameArr.Add("移動力");
                labelInfoNameArr.Add("スピード");
			}
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			// DockPRMix adds a skill column at index 8, which SetLabelInfo maps to MixChkLabel
			// labels instead of SpeedLabel.
			if (Application.loadedLevelName == "DockPRMix") {
				labelInfoNameArr.Add("レベル");
				labelInfoNameArr.Add("攻撃補正");
				labelInfoNameArr.Add("耐久補正");		
				labelInfoNameArr.Add("地形適性");
				labelInfoNameArr.Add("指揮力");
				labelInfoNameArr.Add("MS適性");
				labelInfoNameArr.Add("ランク");
				labelInfoNameArr.Add("移動力");
				labelInfoNameArr.Add("スキル強化");				
			} else {
                labelInfoNameArr.Add("レベル");
                labelInfoNameArr.Add("攻撃補正");
                labelInfoNameArr.Add("耐久補正");		
                labelInfoNameArr.Add("地形適性");
                labelInfoNameArr.Add("指揮力");
                labelInfoNameArr.Add("MS適性");
                labelInfoNameArr.Add("ランク");
                labelInfoNameArr.Add("移動力");
			}
		}
	}

	/// <summary>
	/// SortPopUpから呼ばれる
	/// </summary>
	public void SetLabelSort()
	{

		// Emptying the list first makes the following check rebuild both lists from the stored
		// tab, so a list changed elsewhere is restored before it is indexed.
		labelSortNameArr.Clear();
		//リストをクリアしてpartylistとか呼んだ場合ここで戻す
		if (labelSortNameArr.Count == 0) {
			BuildLabelArray();
		}

		// num is the saved sort position and desAndAsc the saved direction, which defaults to 1;
		// both are read for the current tab.
		int num = 0;
		int desAndAsc = 1;
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			num = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortInt", 0);	
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			num = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortInt", 0);	
		}
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			desAndAsc = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortChgInt",1);	
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			desAndAsc = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortChgInt",1);	
		}		
		// Needs an object tagged LabelSort with a UILabel. Direction 0 appends an up arrow and 1 a
		// down arrow; any other value leaves the text unchanged.
		UILabel sortLabel = GameObject.FindGameObjectWithTag("LabelSort").GetComponent<UILabel>();
		if(desAndAsc == 0)
		{
			sortLabel.text = labelSortNameArr[num].ToString() + "↑";
		}
		else if(desAndAsc == 1)
		{
			sortLabel.text = labelSortNameArr[num].ToString() + "↓";
		}

		//MSの初期表示を指定
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			// Points the info column at the stat being sorted on, using EInfoTag values; for
			// example, sorting by "ランク" stores 6, which enables LankLabel. The priority sorts map
			// to columns 9 and 10 only in DockPartySetting, the one scene whose list has them;
			// elsewhere, like names with no column, they fall back to 0, the level column.
			if(labelSortNameArr[num].ToString() == "攻撃力")
			{
				// 攻撃力
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 1);
			}
			else if(labelSortNameArr[num].ToString() == "耐久力")
			{
				// 耐久力
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 2);
			}
			else if(labelSortNameArr[num].ToString() == "必指揮")
			{
				// 指揮力
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 4);
			}
			else if(labelSortNameArr[num].ToString() == "ランク")
			{
				// ランク
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 6);
			}
			else if(labelSortNameArr[num].ToString() == "レベル")
			{
				// レベル
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 0);
			} 
			else if (labelSortNameArr[num].ToString() == "移動力") 
			{
				// 移動力
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 7);
			} 
			else if (labelSortNameArr[num].ToString() == "スピード") 
			{
				// スピード
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 8);
			} 
			else if (labelSortNameArr[num].ToString() == "攻撃優先") 
			{
				// 攻撃優先
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", Application.loadedLevelName == "DockPartySetting" ? 9 : 0);
			} 
			else if (labelSortNameArr[num].ToString() == "防衛優先") 
			{
				// 防衛優先
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", Application.loadedLevelName == "DockPartySetting" ? 10 : 0);
			}
			else
			{
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 0);	
			}
		}
		//PLの初期表示を指定
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			// Pilot sorts map the same way: "攻撃補正" and "耐久補正" reuse the attack and defense columns
			// 1 and 2, while "レア度", "入手" and any unknown name fall back to level at 0.
			if(labelSortNameArr[num].ToString() == "レア度")
			{
				// レア度
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
			}
			else if(labelSortNameArr[num].ToString() == "レベル")
			{
				// レベル
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
			} 
			else if(labelSortNameArr[num].ToString() == "ランク")
			{
				// ランク
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 6);
			} 
			else if(labelSortNameArr[num].ToString() == "必指揮")
			{
				// 指揮
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 4);
			} 
			else if(labelSortNameArr[num].ToString() == "攻撃補正")
			{
				// 攻撃補正
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 1);
			}
			else if(labelSortNameArr[num].ToString() == "耐久補正")
			{
				// 耐久補正
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 2);
			}
			else if(labelSortNameArr[num].ToString() == "入手")
			{
				// 入手
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
			} 
			else
			{
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
			}
		}
		
		// 情報ラベルを更新
		SetLabelInfo();
		
	}
	
	/// <summary>
	/// Shows the name at the stored info index and enables only that column's labels. It walks
	/// indices 0 to 8 by EInfoTag tag and then handles the scene-specific indices past 8. Needs an
	/// object tagged LabelInfo with a UILabel.
	/// </summary>
	public void SetLabelInfo()
	{
		int num = 0;
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			num = PlayerPrefs.GetInt(Application.loadedLevelName + "MsInfoInt", 0);
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			num = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotInfoInt", 0);
		}

		UILabel infoLabel = GameObject.FindGameObjectWithTag("LabelInfo").GetComponent<UILabel>();
		infoLabel.text = labelInfoNameArr[num].ToString();
		
		// Only the tags for values 0 to 8 are walked here; 9 and 10 are handled below, and only
		// for DockPartySetting.
		for(int i=0;i<=8;i++)
		{
			GameObject[] ObjArr = GameObject.FindGameObjectsWithTag(((EInfoTag)i).ToString());
			// In DockPRMix index 8 is the skill column, so MixChkLabel labels stand in for
			// SpeedLabel there.
			if (Application.loadedLevelName == "DockPRMix" && i == 8) {
				ObjArr = GameObject.FindGameObjectsWithTag("MixChkLabel");
			}
			foreach(GameObject obj in ObjArr)
			{
				// 相性を見る
				if(i == 5)
				{
					// MatchInfo objects carry a sprite and a child named Label, and both are
					// toggled together.
					UISprite toggleSprite = obj.GetComponent<UISprite>();
					toggleSprite.enabled = (num == i);
					UILabel labelEl = obj.transform.Find("Label").GetComponent<UILabel>();
					labelEl.enabled = (num == i);
				}
				else
				{
                    // Speed text is filled from the DockIconUnitData on the label's parent before
                    // the label is shown or hidden. A unit with MSType 6 gets empty text, and a
                    // parent without that component keeps its current text.
                    if (i == 8 && Application.loadedLevelName != "DockPRMix")
                    {
                        DockIconUnitData selfData = obj.transform.parent.GetComponent<DockIconUnitData>();

                        if (selfData != null)
                        {
                            if (selfData.MSType == 6)
                            {
                                obj.GetComponent<UILabel>().text = string.Empty;
                            }
                            else
                            {
                                obj.GetComponent<UILabel>().text = selfData.Spd.ToString();
                            }
                        }
                    }
					UILabel label = obj.GetComponent<UILabel>();
					label.enabled = (num == i);
				}
			}
		}

		// Priority labels exist only in DockPartySetting, where indices 9 and 10 select them.
		if (Application.loadedLevelName == "DockPartySetting") {

			GameObject[] ATKpriorityObjArr = GameObject.FindGameObjectsWithTag("Attack_priorityLabel");
			GameObject[] DEFpriorityObjArr = GameObject.FindGameObjectsWithTag("Defense_priorityLabel");
			
			foreach(GameObject obj in ATKpriorityObjArr)
			{
				UILabel label = obj.GetComponent<UILabel>();
				label.enabled = (num == (int)EInfoTag.Attack_priorityLabel);
			}
			
			foreach(GameObject obj in DEFpriorityObjArr)
			{
				UILabel label = obj.GetComponent<UILabel>();
				label.enabled = (num == (int)EInfoTag.Defense_priorityLabel);
			}
			
		}

		// The skill column is index 9 in DockMSMix and 8 in DockPRMix, which matches where each
		// scene's info list places "スキル強化".
		if (Application.loadedLevelName == "DockMSMix") {
			
			GameObject[] MixObjArr = GameObject.FindGameObjectsWithTag("MixChkLabel");
			foreach(GameObject obj in MixObjArr)
			{
				UILabel label = obj.GetComponent<UILabel>();
				label.enabled = (num == 9);
			}
			
				
		} else if (Application.loadedLevelName == "DockPRMix") {
			GameObject[] MixObjArr = GameObject.FindGameObjectsWithTag("MixChkLabel");
			foreach(GameObject obj in MixObjArr)
			{
				UILabel label = obj.GetComponent<UILabel>();
				label.enabled = (num == 8);
			}
		}
	}
	
	/// <summary>
	/// 表示するラベルの情報を切り替え
	/// </summary>
	public void OnPressedLabelInfo()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		// Advances the stored info index for the current tab by one, wrapping to 0 after the last
		// entry.
		int num = 0;
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			num = PlayerPrefs.GetInt(Application.loadedLevelName + "MsInfoInt", 0);
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			num = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotInfoInt", 0);
		}

		if(num+1 == labelInfoNameArr.Count)
		{
			num = 0;
		}
		else
		{
			num = num+1;
		}

		// The pilot tab skips "地形適性": stepping from 2 lands on 3 and moves on to 4.
		if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1 && labelInfoNameArr[num] == "地形適性") 
		{
			num = num+1;
		}
		// On the pilot tab "移動力" is skipped as well. DockPRMix moves from 7 on to the skill column
		// at 8, while other scenes, whose list ends at 7, wrap back to 0; for example, pressing on
		// ランク at 6 gives 7 and then 0.
		if (Application.loadedLevelName == "DockPRMix") {
			if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1 && labelInfoNameArr[num] == "移動力") 
			{
				num = num+1;
			}
		} else {
			if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1 && labelInfoNameArr[num] == "移動力") 
			{
				num = 0;
			}
		}

		// The new index is saved before SetLabelInfo runs, because SetLabelInfo reads it back from
		// PlayerPrefs.
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", num);	
		}
		else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1)
		{
			PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", num);
		}

		SetLabelInfo();
	}

	/// <summary>
	/// 並び順を変えるポップアップを表示
	/// </summary>
	public void OnPressedSortTabButton()
	{
		// Picks the sort popup prefab from the tab and scene; each press instantiates a new popup,
		// and nothing here keeps a reference to it.
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			if(Application.loadedLevelName == "DockPartySetting")
			{
				// パーティ編成
				Instantiate(sortPopPrefab2);
			}
			else if(Application.loadedLevelName == "DockMSMixList" || Application.loadedLevelName == "DockDominatePartySetting" || Application.loadedLevelName == "DockMissionPartySetting" || Application.loadedLevelName == "DockPvpPartySetting")
			{
				// MSベース選択
				if(pvpFlag)
				{
					// Instantiating the component clones its whole GameObject and returns the
					// copy's MSLimitPvpSort, whose popup is then flagged for PvP.
					MSLimitPvpSort sortPopup = Instantiate(sortPopPrefab4Pvp) as MSLimitPvpSort;
					sortPopup.pvpPopUp.pvpFlag = true;	
				}
				else
				{
					Instantiate(sortPopPrefab4);
				}
			}
			else if(Application.loadedLevelName == "DockMSMix")
			{
				// MS強化
				Instantiate(sortPopPrefab5);
			}
			else if(Application.loadedLevelName == "DockMSSelect")
			{
				// MS選択
				Instantiate(sortPopPrefab3);
			}
			else 
			{
				// MS一覧
				Instantiate(sortPopPrefab);
			}
		}
		else 
		{
	
			// Any stored tab other than 0 takes this pilot branch, unlike the label methods, which
			// act only on 0 or 1.
			if(Application.loadedLevelName == "DockPilotSelect")
			{
				// パイロット一括登録(パーティ編成)
				Instantiate(sortPopPRPrefab2);
			}
			else if(Application.loadedLevelName == "DockPRMix")
			{
				Instantiate(sortPopPRPrefab3);
			}
			else if(Application.loadedLevelName == "DockMSMixList")
			{
				// パイロットベース選択
				Instantiate(sortPopPRPrefab4);
			}
			else 
			{	
				// パイロット一覧
				Instantiate(sortPopPRPrefab);
			}	
		}
	}
	
	//MSパイロットタグ切り替え(MS)
	public void OnPressedMSChgBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		int msTab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0);

		// Does nothing when the MS tab is already stored, so a second press does not rebuild the
		// list.
		if(msTab != 0)
		{
			// The tab is saved first because SetLabelSort and SetLabelInfo, run from the scroll
			// view callback, read it back from PlayerPrefs.
			PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 0);
			// ラベルの配列をセット
			labelSortNameArr.Clear();
			labelSortNameArr.Add("攻撃力");
			labelSortNameArr.Add("耐久力");
			labelSortNameArr.Add("必指揮");
			labelSortNameArr.Add("レア度");
			labelSortNameArr.Add("ランク");
			labelSortNameArr.Add("入手");
			labelSortNameArr.Add("レベル");
			labelSortNameArr.Add("移動力");
			labelSortNameArr.Add("攻撃優先");
			labelSortNameArr.Add("防衛優先");
			labelSortNameArr.Add("スピード");

			// ラベルの配列をセット
			labelInfoNameArr.Clear();
			if (Application.loadedLevelName == "DockPartySetting") {
				labelInfoNameArr.Add("レベル");
				labelInfoNameArr.Add("攻撃力");
				labelInfoNameArr.Add("耐久力");
				labelInfoNameArr.Add("地形適性");
				labelInfoNameArr.Add("指揮力");
				labelInfoNameArr.Add("MS適性");
				labelInfoNameArr.Add("ランク");
				labelInfoNameArr.Add("移動力");
				labelInfoNameArr.Add("スピード");
				labelInfoNameArr.Add("攻撃優先");
				labelInfoNameArr.Add("防衛優先");
				
			} else if (Application.loadedLevelName == "DockMSMix") {
				labelInfoNameArr.Add("レベル");
				labelInfoNameArr.Add("攻撃力");
				labelInfoNameArr.Add("耐久力");
				labelInfoNameArr.Add("地形適性");
				labelInfoNameArr.Add("指揮力");
				labelInfoNameArr.Add("MS適性");
				labelInfoNameArr.Add("ランク");
				labelInfoNameArr.Add("移動力");
				labelInfoNameArr.Add("スピード");
				labelInfoNameArr.Add("スキル強化");				
	
			} else {			
                labelInfoNameArr.Add("レベル");
                labelInfoNameArr.Add("攻撃力");
                labelInfoNameArr.Add("耐久力");
                labelInfoNameArr.Add("地形適性");
                labelInfoNameArr.Add("指揮力");
                labelInfoNameArr.Add("MS適性");
                labelInfoNameArr.Add("ランク");
                labelInfoNameArr.Add("移動力");
                labelInfoNameArr.Add("スピード");
			}

			SetTitleLabel(0);


			// Needs an object named ListManager carrying IconManager and SortManager, and an
			// object named UnitScrollView with a UIDraggablePanel2; the label refresh runs on the
			// SortManager found on ListManager.
			GameObject listManager = GameObject.Find("ListManager");
			UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
			IconManager iconManager = listManager.GetComponent<IconManager>();
			SortManager sortManager = listManager.GetComponent<SortManager>();

			// The sort data is copied into a list once, so the item callback indexes a fixed
			// snapshot.
			var units_sorting_data = iconManager.GetUnitSortData().ToList();

			// The scroll view is sized to the unit count. The first callback does nothing, the
			// second builds an MS icon into each item as it moves and ignores indices outside the
			// list, and the last resets the position and refreshes the sort label, info labels and
			// icon count.
			scrollView.Init(
				units_sorting_data.Count(),
				delegate(UIListItem item, int index) {
			},
				//リストアイテム移動時
				delegate(UIListItem item, int index) {
				if (0 > index || units_sorting_data.Count() <= index)
				{
					return;
				}
				iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
			},
				() => {
				scrollView.ResetPosition();
				sortManager.SetLabelSort();
				sortManager.SetLabelInfo();
				SetIconCountLabel(0);
			        }
			);
		}
	}
	
	
	//MSパイロットタグ切り替え(PR)
	public void OnPressedPRChgBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		int msTab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0);

		// Mirrors OnPressedMSChgBtn for the pilot tab: it acts only when the stored tab is not
		// already 1, saves the tab before rebuilding, and fills the lists with the same pilot
		// names as BuildLabelArray.
		if(msTab != 1)
		{
			PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);
			// ラベルの配列をセット
			labelSortNameArr.Clear();
			labelSortNameArr.Add("レア度");
			labelSortNameArr.Add("レベル");
			labelSortNameArr.Add("ランク");
			labelSortNameArr.Add("必指揮");
			labelSortNameArr.Add("攻撃補正");
			labelSortNameArr.Add("耐久補正");
			labelSortNameArr.Add("入手");
			
			// ラベルの配列をセット
			labelInfoNameArr.Clear();
			if (Application.loadedLevelName == "DockPRMix") {
				labelInfoNameArr.Add("レベル");
				labelInfoNameArr.Add("攻撃補正");
				labelInfoNameArr.Add("耐久補正");		
				labelInfoNameArr.Add("地形適性");
				labelInfoNameArr.Add("指揮力");
				labelInfoNameArr.Add("MS適性");
				labelInfoNameArr.Add("ランク");
				labelInfoNameArr.Add("移動力");
				labelInfoNameArr.Add("スキル強化");
				
			} else {
                labelInfoNameArr.Add("レベル");
                labelInfoNameArr.Add("攻撃補正");
                labelInfoNameArr.Add("耐久補正");		
                labelInfoNameArr.Add("地形適性");
                labelInfoNameArr.Add("指揮力");
                labelInfoNameArr.Add("MS適性");
                labelInfoNameArr.Add("ランク");
                labelInfoNameArr.Add("移動力");
			}

			SetTitleLabel(1);
			GameObject listManager = GameObject.Find("ListManager");
			UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
			IconManager iconManager = listManager.GetComponent<IconManager>();
			SortManager sortManager = listManager.GetComponent<SortManager>();

			// The list is rebuilt the same way as on the MS tab, with SetIconCountLabel given 1 so
			// that MSList shows the pilot count.
			var units_sorting_data = iconManager.GetUnitSortData().ToList();

			scrollView.Init(
				units_sorting_data.Count(),
				delegate(UIListItem item, int index) {
			},
				//リストアイテム移動時
				delegate(UIListItem item, int index) {
				if (0 > index || units_sorting_data.Count() <= index)
				{
					return;
				}
				iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
			},
				() => {
				scrollView.ResetPosition();
				sortManager.SetLabelSort();
				sortManager.SetLabelInfo();
				SetIconCountLabel(1);
			        }
			);
		}
	}

	/// <summary>
	/// タイトルの名前を変更
	/// </summary>
	private void SetTitleLabel(int msTab){
		// Needs PageTitle/Title. Only MSList and DockMSMixList change the title, MSList also
		// changes PageTitle/GetMS, and a tab value other than 0 or 1 leaves the text as it is.
		UILabel title = GameObject.Find("PageTitle/Title").GetComponent<UILabel>();
		if(Application.loadedLevelName == "MSList"){
			UILabel getMs = GameObject.Find("PageTitle/GetMS").GetComponent<UILabel>();
			switch(msTab){
			case 0:
				title.text = "MS一覧";
				getMs.text = "所持MS";
				break;
			case 1:
				title.text = "パイロット一覧　　";
				getMs.text = "所持パイロット";
				break;
			}		
		} else if(Application.loadedLevelName == "DockMSMixList"){
			switch(msTab){
			case 0:
				title.text = "ベースMS選択";
				break;
			case 1:
				title.text = "ベースパイロット選択";
				break;
			}	
		}
	}

	/// <summary>
	/// 表示しているアイコンの数をセット
	/// </summary>
	private void SetIconCountLabel(int msTab){
		// Only MSList shows a count: DockResponseManager.units for tab 0, or
		// DockResponseManager.pilots for tab 1.
		if(Application.loadedLevelName == "MSList"){
			UILabel getMsData = GameObject.Find("PageTitle/GetMS_data").GetComponent<UILabel>();
			switch(msTab){
			case 0:
				getMsData.text = DockResponseManager.units.Count.ToString();
				break;
			case 1:
				getMsData.text = DockResponseManager.pilots.Count.ToString();
				break;
			}	
		}
	}
}
