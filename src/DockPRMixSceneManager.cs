/*
 * Drives the dock screen where a base pilot is combined with a material unit. It shows the base
 * pilot's status panel, fills a scrollable list of candidate icons, and asks the server about the
 * chosen pairing before opening a confirmation popup. Startup runs Awake then Start, and at most
 * one of them calls SetupList, depending on whether unit data must first be fetched from
 * /api/unit/index. The base unit's id travels through the "dock_user_unit_id" PlayerPrefs key,
 * which StatusSetting reads and the icon handlers rewrite. Tapping an icon records it as material,
 * sends SR-grade icons through an extra check prefab, and otherwise posts to /api/unit/mix_pilot,
 * whose reply fills dumy_unit and yeen_cost before the popup opens.
 */
using UnityEngine;
using Evmelio.Common;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmelio.Dock;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;

public class DockPRMixSceneManager : AbstractDockSceneController
{
	/// <summary>
	/// Base unit id, read from the "dock_user_unit_id" PlayerPrefs key in StatusSetting (default
	/// "0") and sent as base_user_unit_id in the mix request.
	/// </summary>
	public string user_unit_id;

	/// <summary>
	/// Set true once setup has run or once the unit list request has answered, even when that
	/// answer carried an error; IsEnd exposes it.
	/// </summary>
	protected bool isEnd = false;

	public GameObject msPilotDetailedPrefab;

	public ArrayList labelSortNameArr = new ArrayList();
	public ArrayList labelInfoNameArr = new ArrayList();

	/// <summary>
	/// Id of the icon last tapped; it is stored before the SR check so that SelectMSIcon_forSR can
	/// send the same material later.
	/// </summary>
	public string material_user_unit_id = string.Empty;

	public GameObject sortPopPRPrefab;

	public GameObject MixCheckPopPrefab;

	/// <summary>
	/// Confirmation popup currently open, or null; the back button and menu handlers use it to
	/// close the popup before leaving.
	/// </summary>
	GameObject mixCheckPop;

	public GameObject srMSChkPrefab;
	public GameObject srChkObj;
	public string ms_unit_id;
	public string base_pilot_cost;
	public int ms_cost;
	public int pilot_cost;
	/// <summary>
	/// Filled from the "pilot" entry of the mix_pilot reply before the confirmation popup is
	/// created.
	/// </summary>
	public IDictionary dumy_unit;
	/// <summary>
	/// The entry of DockResponseManager.pilots whose user_unit_id matches the base unit, set by
	/// StatusSetting.
	/// </summary>
	public IDictionary up_unit;
	/// <summary>
	/// Filled from "yeen_cost" in the mix_pilot reply; the cast requires the parsed value to be a
	/// boxed long.
	/// </summary>
	public long yeen_cost;

	// 複数のエレメントを持つスキル情報
	// 取得（登録）されているスキルの情報となる
	public IList skills;

	public UILabel pageTitle;
	public string title;
	/// <summary>
	/// pageTitle shows confirm while the popup is open and is set back to title when the popup
	/// reports removal.
	/// </summary>
	public string confirm;

	protected override void Update()
	{
		base.Update();
	}

	protected override void OnClickMenu(CommonMenuManager.MenuType type)
	{
		base.OnClickMenu(type);
		// Unity's overloaded bool test is false for a destroyed object as well as for null, so a
		// popup already gone is skipped.
		if (mixCheckPop)
		{
			Destroy(mixCheckPop);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// In standalone mode Awake stops here: no loading overlay, no scene key and no unit
		// request.
		if (appMain.isStandAlone)
		{
			return;
		}

		// The key is built from the scene name, so each scene keeps its own tab value.
		PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);
		SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, false);

		// When no fetch is needed, Start does the setup instead, and this overlay is dismissed
		// there.
		if (!DockResponseManager.needToGetUnitsData)
		{
			return;
		}

		var unitsRequest = CreateCommonRequest(
			GameConfig.ServerDomain + "/api/unit/index",
			ResponseType.Text,
			true);

		unitsRequest.SuccessRequestEvent += (ServerRequestJson req, IDictionary response) =>
		{
			// The handler reads the shared DockResponseManager.m_response rather than the response
			// argument; the error is shown only when the code is nonzero and the message
			// non-empty, otherwise the list is built.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
					DockResponseManager.m_response.error.error_code,
					DockResponseManager.m_response.error.error_message);
			}
			else
			{
				SetupList();
			}

			isEnd = true;
		};

		AddCommonEvent(unitsRequest);
		StartCoroutine(unitsRequest.Request());
	}

	void Start()
	{
		// Mirrors Awake: only when no unit data must be fetched is the list built here, so the two
		// paths do not both run SetupList.
		if (!DockResponseManager.needToGetUnitsData)
		{
			SetupList();
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			isEnd = true;
		}
	}

	void SetupList()
	{
		// The status panel is filled first, which sets user_unit_id and up_unit from the stored
		// base id.
		StatusSetting();

		GameObject listManagerObj = GameObject.Find("ListManager");
		UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();

		IconManager listMgr = listManagerObj.GetComponent<IconManager>();
		SortManager sortMgr = listManagerObj.GetComponent<SortManager>();

		listMgr.onSelect = OnPressedIconButton;
		listMgr.onLongSelect = OnLongPressedIconButton;

		// The sort data is copied into a list once; the scroll view callbacks index into this
		// snapshot.
		List<IDictionary> units_sorting_data = listMgr.GetUnitSortData().ToList();

		// Init receives the item count, an empty callback, a per-item callback and a final
		// callback; the per-item one ignores indexes outside 0..Count-1 before building an icon.
		scrollView.Init(units_sorting_data.Count(), (item, index) => { }, (item, index) =>
		{
			if (0 > index || units_sorting_data.Count() <= index)
			{
				return;
			}

			listMgr.CreateMSIcon(units_sorting_data, item.Target, index);
		}, () =>
		{
			scrollView.ResetPosition();

			sortMgr.SetLabelSort();
			// The pilot info mode is reset to 0 before SetLabelInfo reads the labels, so the info
			// label starts from the first mode each time the list is built.
			PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
			sortMgr.SetLabelInfo();
		});
	}

	void StatusSetting()
	{
		Transform trf = GameObject.Find("DockRoot/StatusWindow").transform;
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		// ステータス設定
		foreach (IDictionary item in DockResponseManager.pilots)
		{
			if (item["user_unit_id"].ToString() == user_unit_id)
			{
				up_unit = item;

				IDictionary dic = new Dictionary<string, object>();
				dic.Add("pilot_id", item["unit_id"]);
				GameObject pilotFrame = GameObject.Find("DockRoot/StatusWindow/MSFrame").transform.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(dic, pilotFrame, DockImage.For.PILOT);

				// 名前
				GameObject.Find("StatusWindow/Name").GetComponent<UILabel>().text = item["pilot_name"].ToString();

				// レアリティ
				switch (item["rarity"].ToString())
				{
					case "1":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
						break;

					case "2":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
						break;

					case "3":
					case "4":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
						break;

					case "5":
					case "6":
					case "7":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
						break;

					case "8":
					case "9":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
						break;

					case "10":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
						break;

					case "13":
						GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
						break;
				}

				// レベル
				GameObject.Find("DockRoot/StatusWindow/Level").GetComponent<UILabel>().text = string.Format("{0}", item["level"]) + "/" + string.Format("{0}", item["max_level"]);

				// EXP
				int next = 100 - int.Parse(item["exp"].ToString());
				int pilotExp = int.Parse(item["exp"].ToString());
				GameObject.Find("DockRoot/StatusWindow/NextLevel").GetComponent<UILabel>().text = next.ToString();
				GameObject.Find("DockRoot/StatusWindow/NextLevelBar").GetComponent<UISlider>().value = pilotExp / 100.0f;

				// 限界突破
				if (int.Parse(item["limitover_part"].ToString()) == 1)
				{
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
				}
				else if (int.Parse(item["limitover_part"].ToString()) == 2)
				{
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
				}
				else if (int.Parse(item["limitover_part"].ToString()) == 3)
				{
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
				}
				else if (int.Parse(item["limitover_part"].ToString()) == 4)
				{
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
				}

				// 攻撃力
				GameObject.Find("DockRoot/StatusWindow/Attack").GetComponent<UILabel>().text = string.Format("{0}", item["attack"]) + "%";

				// 防御力
				GameObject.Find("DockRoot/StatusWindow/Defense").GetComponent<UILabel>().text = string.Format("{0}", item["defense"]) + "%";

				// 強化合成時　開放スキル数
				int max_skill = int.Parse(item["max_skill"].ToString());

				// スキル情報用のTransform : 1つ
				Transform trfSkill1 = trf.Find("SkillPanel1");

				// スキル情報用のTransform : 2つ
				Transform trfSkill2 = trf.Find("SkillPanel2");

				// スキル情報用のTransform : 3つ
				Transform trfSkill3 = trf.Find("SkillPanel3");

				// スキル表示フラグをmax_skill数に合わせて初期化
				bool flgSkill1 = max_skill >= 1 ? true : false;
				bool flgSkill2 = max_skill >= 2 ? true : false;
				bool flgSkill3 = max_skill >= 3 ? true : false;

				// スキル名
				trfSkill1.Find("Skill").GetComponent<UILabel>().text = "-";
				trfSkill2.Find("Skill").GetComponent<UILabel>().text = "-";
				trfSkill3.Find("Skill").GetComponent<UILabel>().text = "-";

				// スキルの次のレベルまでのExp(文字)
				trfSkill1.Find("nextleveltext").gameObject.SetActive(false);
				// スキルの次のレベルまでのExp(ゲージ)
				trfSkill1.Find("SkillNextLevelBar").gameObject.SetActive(false);
				// スキルの次のレベルまでのExp(値)
				trfSkill1.Find("NextSkill").gameObject.SetActive(false);

				// スキルの次のレベルまでのExp(文字)
				trfSkill2.Find("nextleveltext").gameObject.SetActive(false);
				// スキルの次のレベルまでのExp(ゲージ)
				trfSkill2.Find("SkillNextLevelBar").gameObject.SetActive(false);
				// スキルの次のレベルまでのExp(値)
				trfSkill2.Find("NextSkill").gameObject.SetActive(false);

				// スキルの次のレベルまでのExp(文字)
				trfSkill3.Find("nextleveltext").gameObject.SetActive(false);
				// スキルの次のレベルまでのExp(ゲージ)
				trfSkill3.Find("SkillNextLevelBar").gameObject.SetActive(false);
				// スキルの次のレベルまでのExp(値)
				trfSkill3.Find("NextSkill").gameObject.SetActive(false);

				// max_skill数に合わせて表示を切り替え
				trfSkill1.gameObject.SetActive(flgSkill1);
				trfSkill2.gameObject.SetActive(flgSkill2);
				trfSkill3.gameObject.SetActive(flgSkill3);

				IList skill_list = item["skills"] as IList;
				// Each skill fills the panel named by its slot; slots other than 1, 2 or 3 are
				// ignored, and a slot absent from the list keeps the "-" label.
				foreach (IDictionary skill_data in skill_list)
				{
					// スロット位置を取得
					int slot = int.Parse(skill_data["slot"].ToString());

					// スキル名に紐づくレベル値付きの文字を生成
					string skillInfo = string.Format("{0} Lv{1}", skill_data["name"].ToString(), skill_data["level"].ToString());

					if (slot == 1)
					{
						// スキル固有のレベル
						trfSkill1.Find("Skill").gameObject.SetActive(true);
						trfSkill1.Find("Skill").GetComponent<UILabel>().text = skillInfo;

						// The EXP widgets appear only when the skill carries an exp value;
						// otherwise just the name and level are shown.
						if (skill_data["exp"] != null)
						{
							// スキルのexp 上段
							trfSkill1.Find("nextleveltext").gameObject.SetActive(true);
							// スキルのexp 下段
							trfSkill1.Find("SkillNextLevelBar").gameObject.SetActive(true);
							// スキルのexp 下段
							trfSkill1.Find("NextSkill").gameObject.SetActive(true);

							// The EXP needed for the next skill level is level squared times 10
							// plus 1: level 3 gives 91, so exp 40 shows a bar of 40/91 ≈ 0.44 and
							// a label of 51. The division mixes int and double, so it is not
							// truncated.
							double dbllevel = (System.Math.Pow((int.Parse(skill_data["level"].ToString())), 2)) * 10 + 1;
							double nextLv;
							int exp;

							nextLv = dbllevel - (int.Parse(skill_data["exp"].ToString()));
							exp = int.Parse(skill_data["exp"].ToString());

							trfSkill1.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(exp / dbllevel);
							trfSkill1.Find("NextSkill").GetComponent<UILabel>().text = nextLv.ToString();
						}
					}
					else if (slot == 2)
					{
						trfSkill2.Find("Skill").gameObject.SetActive(true);
						trfSkill2.Find("Skill").GetComponent<UILabel>().text = skillInfo;

						if (skill_data["exp"] != null)
						{
							// スキルのexp 上段
							trfSkill2.Find("nextleveltext").gameObject.SetActive(true);
							// スキルのexp 下段
							trfSkill2.Find("SkillNextLevelBar").gameObject.SetActive(true);
							// スキルのexp 下段
							trfSkill2.Find("NextSkill").gameObject.SetActive(true);

							double dbllevel = (System.Math.Pow((int.Parse(skill_data["level"].ToString())), 2)) * 10 + 1;
							double nextLv;
							int exp;

							nextLv = dbllevel - (int.Parse(skill_data["exp"].ToString()));
							exp = int.Parse(skill_data["exp"].ToString());

							trfSkill2.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(exp / dbllevel);
							trfSkill2.Find("NextSkill").GetComponent<UILabel>().text = nextLv.ToString();
						}
					}
					else if (slot == 3)
					{
						trfSkill3.Find("Skill").gameObject.SetActive(true);
						trfSkill3.Find("Skill").GetComponent<UILabel>().text = skillInfo;

						if (skill_data["exp"] != null)
						{
							// スキルのexp 上段
							trfSkill3.Find("nextleveltext").gameObject.SetActive(true);
							// スキルのexp 下段
							trfSkill3.Find("SkillNextLevelBar").gameObject.SetActive(true);
							// スキルのexp 下段
							trfSkill3.Find("NextSkill").gameObject.SetActive(true);

							double dbllevel = (System.Math.Pow((int.Parse(skill_data["level"].ToString())), 2)) * 10 + 1;
							double nextLv;
							int exp;

							nextLv = dbllevel - (int.Parse(skill_data["exp"].ToString()));
							exp = int.Parse(skill_data["exp"].ToString());

							trfSkill3.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(exp / dbllevel);
							trfSkill3.Find("NextSkill").GetComponent<UILabel>().text = nextLv.ToString();
						}
					}
				}

				// The whole skill list of the matched pilot is kept, not only the slots shown.
				skills = skill_list;

				// 消費OC
				GameObject.Find("DockRoot/StatusWindow/TotalCost").GetComponent<UILabel>().text = string.Format("{0}", item["total_cost"]);
				break;
			}
		}
	}

	/// <summary>
	/// Lets other components wait until the list setup path has finished.
	/// </summary>
	public bool IsEnd()
	{
		return isEnd;
	}

	#region ==== SR 素材指定 ====
	/// <summary>
	/// Opens the SR check prefab; continuing past it goes through SelectMSIcon_forSR.
	/// </summary>
	public void ChkSR()
	{
		Instantiate(srMSChkPrefab);
	}

	#endregion

	#region ==== ボタン押されたときに呼ばれる ====
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// The title is switched before the popup is created, and onRemove switches it back when
		// the popup is removed.
		pageTitle.text = confirm;
		mixCheckPop = Instantiate(MixCheckPopPrefab) as GameObject;
		mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScript>().onRemove += delegate { pageTitle.text = title; };
	}

	public void OnPressedSortTabButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		Instantiate(sortPopPRPrefab);
	}

	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// While a confirmation popup is open, back closes the popup through its own removeMenu;
		// otherwise it pops the shared back-button stack.
		if (mixCheckPop != null)
		{
			mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScript>().removeMenu();
		}
		else
		{
			SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
		}
	}

	public void OnLongPressedIconButton(GameObject obj)
	{
		// SEを再生する
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// A long press writes the pressed icon's id into "dock_user_unit_id" before the detail
		// prefab is created, so the detail view reads that unit rather than the base.
		string index = obj.GetComponent<DockUnitIcon>().userUnitId;
		PlayerPrefs.SetString("dock_user_unit_id", index);
		Instantiate(msPilotDetailedPrefab);
	}

	public void OnPressedIconButton(GameObject obj)
	{
		DockUnitIcon dui = obj.GetComponent<DockUnitIcon>();
		// Icons whose block overlay is active in the hierarchy cannot be picked.
		if (dui.block.activeInHierarchy)
		{
			return;
		}

		material_user_unit_id = dui.userUnitId;
		// The SR, SR+ and UR sprites mark icons that need the extra check; all other rarities go
		// straight to the request.
		if (dui.raritySprite.spriteName == "ico_rearity_sr" || 
			dui.raritySprite.spriteName == "ico_rearity_srp" ||
			dui.raritySprite.spriteName == "ico_rearity_ur")
		{
			// 素材にSRは選択できないよ
			ChkSR();
		}
		else
		{
			// The base id is written back first because a long press may have replaced
			// "dock_user_unit_id" with another unit's id.
			PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
			RequestSelectingPilotIcon();
		}
	}

	// SR 素材指定
	public void SelectMSIcon_forSR()
	{
		// Same as the non-SR branch of OnPressedIconButton, reached after the SR check using the
		// material id already stored.
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		RequestSelectingPilotIcon();
	}
	#endregion

	#region ==== サーバと通信する関数 ====
	void RequestSelectingPilotIcon()
	{
		string url = "/api/unit/mix_pilot";

		ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text);
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			// A fresh response object replaces the shared one, so the error fields come only from
			// this request's req.Error.
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();

			// エラー処理
			IDictionary error = req.Error;
			// The error code arrives as a boxed long and is narrowed to int.
			DockResponseManager.m_response.error.error_code = (int)((long)error["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)error["error_message"];

			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// On success the shared dock data is updated before the pilot and cost are read
				// and the confirmation popup opens.
				DockResponseManager.SetData(jsonResponse);

				this.dumy_unit = jsonResponse["pilot"] as IDictionary;
				yeen_cost = (long)jsonResponse["yeen_cost"];

				OnPressedDesitionBtn();
			}

			// The loading overlay is dismissed whether the reply held an error or not, and also in
			// the failure handler below.
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};

		request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};

		// execute is false, and move_skill_slot is 0; the ids come from user_unit_id and
		// material_user_unit_id.
		IDictionary data = new Dictionary<string, object>() { 
			{"execute", false }, 
			{"base_user_unit_id", user_unit_id }, 
			{"material_user_unit_id", material_user_unit_id }, 
			{"move_skill_slot", 0 }
		};

		// The parameters travel as one JSON string in the "input" form field, next to the nonce
		// field.
		string json = MiniJSON.Json.Serialize(data);

		// WWWFormの初期化
		WWWForm form = new WWWForm();

		// リクエストに含めるpost_nonceを、nonceの値もしくは前回のリクエスト成功時のnonceに
		form.AddField("post_nonce", ApiManager.Nonce);

		// ゲーム進行するための「input」情報を格納
		form.AddField("input", json);

		// Unlike in Awake, this overlay is shown with a timeout argument of 60.
		SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, false, 60);
		StartCoroutine(request.Request(form));
	}
	#endregion
}
