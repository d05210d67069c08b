/*
 * Shows one owned unit's details in the shared status window when its icon is tapped, and opens a
 * detail popup on a long press. Timing uses ChkPress, Update and ChkRelease with a 0.4 second
 * threshold. SelectMSIcon finds the unit in DockResponseManager.units by the icon's user_unit_id
 * label. It then fills the labels under DockRoot/StatusWindow, adding base_pilot_cost from
 * DockMSSelectSceneManager to the unit's ms_cost.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;
using System;

public class MSPopScript : MonoBehaviour {

	public GameObject msPilotDetailedPrefab;

	private float mTime;
	private bool press;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// The timer advances only between ChkPress and ChkRelease.
		if (press) {
			mTime += Time.deltaTime;
		}
	}

	public void SelectMSIcon() {
		string user_unit_id = this.gameObject.transform.Find ("user_unit_id").GetComponent<UILabel> ().text;
		string base_pilot_cost = GameObject.Find("DockMSSelectSceneScript").GetComponent<DockMSSelectSceneManager> ().base_pilot_cost;

		// Stops at the first unit with a matching id; if none matches, the status window is left
		// unchanged.
		foreach (System.Collections.IDictionary unit in DockResponseManager.units) {
			if (unit ["user_unit_id"].ToString() == user_unit_id) {
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Scroll View/Image").GetComponent<UISprite> ().spriteName = unit ["unit_id"].ToString ();
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Name").GetComponent<UILabel> ().text = unit ["ms_name"].ToString ();

				var rarity = "";
				// Rarity values outside "1" to "10" leave the label empty.
				switch (unit ["rarity"].ToString ()) {
				case "1":
					rarity = "N";
					break;
				case "2":
					rarity = "N+";
					break;
				case "3":
					rarity = "R";
					break;
				case "4":
					rarity = "R";
					break;
				case "5":
				case "6":
				case "7":
					rarity = "R+";
					break;
				case "8":
					rarity = "SR";
					break;
				case "9":
					rarity = "SR";
					break;
				case "10":
					rarity = "SR+";
					break;
				}
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Rarity").GetComponent<UILabel> ().text = rarity;

				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Level").GetComponent<UILabel> ().text = "level: " + string.Format ("{0}", unit ["level"]) + "/" + string.Format ("{0}", unit ["max_level"]);
				// 次のLVまで
				var nextLvExp = 100 - int.Parse (unit ["exp"].ToString ());
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/NextLevel").GetComponent<UILabel> ().text = "(次のLvまで" + nextLvExp.ToString () + ")";

				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/limitover_part").GetComponent<UILabel> ().text = "限界突破値: " + unit ["limitover_part"].ToString ();

				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Attack").GetComponent<UILabel> ().text = "攻撃力: XXXXXXX";
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Defense").GetComponent<UILabel> ().text = "耐久力: XXXXXXX";

				// A field_type other than "0", "1" or "2" leaves the previous FieldType text.
				switch (unit ["field_type"].ToString ()) {
				case "0":
					GameObject.Find ("DockRoot").transform.Find ("StatusWindow/FieldType").GetComponent<UILabel> ().text = "地形適性: 宇宙 / 地上";
					break;
				case "1":
					GameObject.Find ("DockRoot").transform.Find ("StatusWindow/FieldType").GetComponent<UILabel> ().text = "地形適性: 地上";
					break;
				case "2":
					GameObject.Find ("DockRoot").transform.Find ("StatusWindow/FieldType").GetComponent<UILabel> ().text = "地形適性: 宇宙";
					break;
				}
				// スキル表示
				System.Collections.IList skills = unit["skills"] as System.Collections.IList;
				if (skills.Count == 0) {
					GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Skill").GetComponent<UILabel> ().text = "スキル: ";
				} else {
					// The break at the end of the loop body means only the first skill is
					// displayed.
					foreach (System.Collections.IDictionary skill in skills) {
						GameObject.Find ("DockRoot").transform.Find ("StatusWindow/Skill").GetComponent<UILabel> ().text = "スキル: " + skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
						// NextSkill is updated only when the skill has an exp entry; otherwise it
						// keeps its previous text.
						if (skill ["exp"] != null) {
							// The threshold is level squared times 10 plus 1: level 3 with exp 50
							// gives 91 - 50 = 41.
							double nextSkillExp = System.Math.Pow ((double)int.Parse(skill ["level"].ToString()), 2d) * 10d + 1d;
							nextSkillExp -= int.Parse (skill ["exp"].ToString ());
							GameObject.Find ("DockRoot").transform.Find ("StatusWindow/NextSkill").GetComponent<UILabel> ().text = "スキルEXP: " + skill ["exp"].ToString () + "(次のLvまで" + nextSkillExp + ")";
						}
						break;
					}
				}
				// トータル表示
				int total = int.Parse (unit ["ms_cost"].ToString ()) + int.Parse (base_pilot_cost);
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/TotalCost").GetComponent<UILabel> ().text = "必要指揮力: " + string.Format ("{0}", total) + "(" + string.Format ("{0}", unit ["ms_cost"]) + "[0080ff]+" + string.Format ("{0}", base_pilot_cost) + "[-])";

				// マッチ表示
				GameObject.Find ("DockRoot").transform.Find ("StatusWindow/MatchImage").GetComponent<UISprite> ().spriteName = this.gameObject.transform.Find ("MatchInfo").GetComponent<UISprite> ().spriteName;

				break;
			}
		}
	}

	public void OnPressedIconButton() {
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		string user_unit_id = this.gameObject.transform.Find ("user_unit_id").GetComponent<UILabel> ().text;

		// Stored before Instantiate, so the popup's Awake already sees this unit's id.
		PlayerPrefs.SetString ("dock_user_unit_id", user_unit_id);

		GameObject popup = Instantiate (msPilotDetailedPrefab) as GameObject;
	}

	public void ChkPress() {
		press = true;
		mTime = 0;
	}

	public void ChkRelease() {
		press = false;
		// Holds longer than 0.4 seconds open the popup; shorter presses update the status window.
		if (mTime > 0.4f) {
			OnPressedIconButton ();
		} else {
			SelectMSIcon ();
		}
	}
}
