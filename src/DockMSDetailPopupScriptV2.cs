/*
 * Shows one unit's detail popup. SetData can supply the unit; when it doesn't, MSSetting finds it
 * in DockResponseManager.units through a saved user unit id. InitData plays the open animation and
 * then fills labels, sprites, bars, series text and the skill panel from the unit dictionary. For
 * non-dummy units it also fetches history text from the server, and that result turns the history
 * button on or off. The popup closes by moving off screen and destroying the dock state
 * controller's object.
 */
using System;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Controller.Common;
using Evmelio.DockV2;
using Evmelio.Dock;
using Evmelio.Util;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;
using System.Collections;

public class DockMSDetailPopupScriptV2 : AbstractDetailPopupController 
{

	public string user_unit_id;
	public HistoryPopManagerV2 historyPrefab;
	public MSPilotManager msPilotManager;
	/// <summary>
	/// Set only for non-dummy units; the 3D button passes it to the viewer.
	/// </summary>
	public IDictionary selectedUnit;
	public Animator animator;

	[SerializeField] UILabel lbSeries;
	[SerializeField] GameObject _go3D;
	IList units;
	/// <summary>
	/// Toggle flips this flag to pick the open or the close animation trigger.
	/// </summary>
	private bool isShowing =false;
	protected IDictionary _unit;
	private string history_text;
	[SerializeField] DockState130Controller dockState130Controller;
	[SerializeField] GameObject statusTab2;
	[SerializeField] GameObject skillPanel;
	[SerializeField] UILabel skillName;
	[SerializeField] UILabel nextSkill;
	[SerializeField] UISlider skillNextLevelBar;
	[SerializeField] UILabel skillExplian;
	[SerializeField] UITexture unitTexture;
	[SerializeField] UILabel totalCost;
	[SerializeField] UILabel movement;
	[SerializeField] UILabel speed;
	[SerializeField] UILabel nameLabel;
	[SerializeField] UISprite raritySprite;
	[SerializeField] UISprite typeSprite;
	[SerializeField] UILabel levelLabel;
	[SerializeField] UILabel nextLevelLabel;
	[SerializeField] UISlider nextLevelBar;
	[SerializeField] List<UISprite> limitSprite ;
	[SerializeField] UILabel attackLabel;
	[SerializeField] UILabel defenseLabel;
	[SerializeField] List<UISprite> typeSpriteList ;
	[SerializeField] List<UIToggle> stateToggles ;

	void Start(){
		// Makes the first state tab start selected.
		stateToggles [0].startsActive = true;
	}

	/// <summary>
	/// Optional; call it before InitData to skip the PlayerPrefs lookup in MSSetting.
	/// </summary>
	public void SetData(IDictionary unit_){
		_unit = unit_;
	}

	public void InitData(){
		Toggle ();
		MSSetting ();
	}

	private void HistorySet(string unit_id)
	{
		string url = "/api/user/index";
		url = "/api/unit/text/" + unit_id;

		// The response is read as text, and the success handler reads "text" from the parsed
		// dictionary.
		ServerRequestJson req = ServerRequest.NewJsonRequest(
			GameConfig.ServerDomain + url,
			ResponseType.Text);

		req.SuccessRequestEvent +=
			(ServerRequestJson jsonRequest, IDictionary jsonResponse) => {

			DockResponse rs = new DockResponse();
			rs.error = new Error(); //将来性を考慮して、エラーレスポンスクラスを作成
			// The success handler takes error_code and error_message from the request's error
			// dictionary, not from the response body.
			IDictionary dictError = jsonRequest.Error;
			// The boxed number is unboxed as long first, then narrowed to int.
			rs.error.error_code = (int)(long)dictError["error_code"];
			rs.error.error_message = (string)dictError["error_message"];
			Debug.Log("errorCode: "+ (int)rs.error.error_code);
			if( rs.error.error_code != 0)
			{
				SetEnableHistoryButton(false, -1);
			}
			else
			{
				// A missing or non-string "text" turns into an empty string, so the button stays
				// off and gets length 0.
				history_text = jsonResponse["text"]as String ?? string.Empty;
				SetEnableHistoryButton((history_text.Length>0), history_text.Length);
			}


		};
		req.FailRequestEvent +=
			(IServerRequest loginRequest, string reason) => {
			// A transport failure shows a generic error with code -1 and no link.
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
				-1,
				reason,
				link: string.Empty);
		};




		StartCoroutine(req.Request());
	}

	public void OnPressedHistoryBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// Hides this popup before the history popup opens; PopInit gets this object.
		this.gameObject.SetActive (false);

		HistoryPopManagerV2 popUp = (HistoryPopManagerV2)Instantiate(historyPrefab);
		popUp.PopInit (this.gameObject);
		popUp.SetData (_unit);
	}

	public void OnPressed3DModelBtn()
	{
		MSViewController vCont = SingletonMonoBehaviour<MSViewController>.InitWithPrefab ();	//3D

		vCont.InitToUnit (selectedUnit);

	}


	void MSSetting()
	{
		// Falls back to "0" when no id was saved.
		user_unit_id = PlayerPrefs.GetString ("detail_dock_user_unit_id", "0");

		units = DockResponseManager.units;

		// The lookup runs only when SetData was not called first; string comparison handles ids
		// stored as numbers or strings.
		if (_unit == null)
		{
			foreach (IDictionary unit in units) 
			{
				if (unit ["user_unit_id"].ToString() == user_unit_id) 
				{
					_unit = unit;
					break;
				}
			}
		}

		int rarity = int.Parse (_unit [ "rarity" ].ToString());
		int ms_type = int.Parse( _unit [ "ms_type" ].ToString() );
		// ms_type 6 is the dummy case. It skips history, 3D, series, stats and skills, and hides
		// the second status tab.
		bool isDummy = ( ms_type == 6 );


		if(!isDummy)
		{
			string unit_id = _unit ["unit_id"].ToString ();
			HistorySet (unit_id);
			selectedUnit = _unit;	// same to 3D

			if (_unit.Contains("is_view_3d"))
			{
				// Any value whose lowercase text is "true" or "1" shows the 3D button; other
				// values leave it as it is.
				string viewFlag = _unit["is_view_3d"].ToString().ToLower();
				string viewFlagString ;
				if(viewFlag == "true" || viewFlag == "1" )
				{
					viewFlagString = "1";
				}
				else
				{
					viewFlagString = "0";
				}
				int viewFlagInt = int.Parse(viewFlagString);
				if (viewFlagInt == 1) {
					_go3D.SetActive (true);
				}
			}

			//series
			if (_unit.Contains ("series")) {
				IList series = _unit ["series"] as IList;
				string seriesList = string.Empty;
				foreach (System.Object infoSeries  in series) {
					IDictionary iaSeries = infoSeries as IDictionary;

					// Only series ids of at least four characters are listed, one name per line.
					// For example, "1001" is listed and "12" is skipped.
					if ( iaSeries ["series_id"].ToString().Length >= 4 ) {

						seriesList += iaSeries ["name"] + "\n" ;

					}
				}
				lbSeries.text = seriesList;
			}


		}
		else
		{
			SetEnableHistoryButton (false, -1);
			statusTab2.SetActive (false);

		}

		nameLabel.text = _unit["ms_name"].ToString();
		raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
		typeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
		if(!isDummy)
		{
			levelLabel.text = string.Format("{0}", _unit["level"]) + "/" + string.Format("{0}", _unit["max_level"]);
			// Experience counts out of 100 per level. With exp 40, the label shows 60 and the bar
			// shows 0.4.
			int nextExp = 100 - int.Parse(_unit["exp"].ToString());
			int exp = int.Parse(_unit["exp"].ToString());
			nextLevelLabel.text = nextExp.ToString();
			nextLevelBar.value = (float)exp/100;
			string[] limitStrings = ImageUtil.GetLimitList(int.Parse(_unit["limitover_part"].ToString()));
			// One limit sprite is set per returned name, so limitSprite needs at least that many
			// entries.
			for(int i = 0; i< limitStrings.Length; i++)
			{
				limitSprite[i].spriteName = limitStrings[i];
			}

			// A non-zero pilot bonus shows the split. For example, attack 120, ms_attack 100 and
			// pilot_attack 20 give "120(100+20)".
			if( _unit["pilot_attack"].ToString() != "0" )
			{
				attackLabel.text = string.Format("{0}", _unit["attack"]) + "(" + string.Format("{0}", _unit["ms_attack"]) + "+" + string.Format("{0}", _unit["pilot_attack"])+")";
			}
			else
			{
				attackLabel.text = string.Format("{0}", _unit["attack"]);
			}

			if( _unit["pilot_defense"].ToString() != "0" )
			{
				defenseLabel.text = string.Format("{0}", _unit["defense"])+ "(" + string.Format("{0}", _unit["ms_defense"]) + "+" + string.Format("{0}", _unit["pilot_defense"])+")";
			}
			else
			{
				defenseLabel.text = string.Format("{0}", _unit["defense"]);
			}


			// "0" shows both type icons, "1" sets the first to ground, and "2" sets it to space.
			// Any other value shows none.
			switch (_unit["field_type"].ToString())
			{
			case "0":
				typeSpriteList[0].gameObject.SetActive(true);
				typeSpriteList[1].gameObject.SetActive(true);
				break;
			case "1":
				typeSpriteList[0].gameObject.SetActive(true);
				typeSpriteList[0].GetComponent<UISprite>().spriteName = "ico_rand_ground";
				break;
			case "2":
				typeSpriteList[0].gameObject.SetActive(true);
				typeSpriteList[0].GetComponent<UISprite>().spriteName = "ico_rand_space";
				break;
			}
			if(_unit.Contains("speed"))
			{
				speed.text = string.Format("{0}", _unit["speed"]);
			}

			//skill
			IList skill_list = _unit["skills"] as IList;
			// Only units with rarity above 2 show a skill. Only the first skill in the list is
			// used, because of the break.
			if(rarity>2)
			{
				foreach(IDictionary skill in skill_list)
				{
					skillPanel.gameObject.SetActive(true);
					skillName.text = skill["name"].ToString() +"Lv"+ skill["level"].ToString();
					if(skill["exp"]!=null)
					{
						// The threshold is level² × 10 + 1. At level 3 with exp 50, a is 91, the
						// remaining amount is 41, and the bar is 50/91 ≈ 0.55.
						double a = (Math.Pow((int.Parse(skill["level"].ToString())),2)*10)+1;
						double b = a - int.Parse(skill["exp"].ToString());
						int c = int.Parse(skill["exp"].ToString());
						nextSkill.text = b.ToString();
						skillNextLevelBar.value = (float)(c / a);
					}
					skillExplian.text =skill["explain"].ToString();
					break;
				}
			}
			else
			{
				statusTab2.SetActive(false);
			}

			totalCost.text = string.Format("{0}", _unit["total_cost"]);
			movement.text = string.Format("{0}", _unit["movement"]);
		}
		// The texture is assigned on the scene's MSPilotManager before SetDataFromJson is called;
		// this runs for dummy units too.
		GameObject.Find ("MSPilotManager").GetComponent<MSPilotManager> ().msTexture = unitTexture;
		GameObject.Find ("MSPilotManager").GetComponent<MSPilotManager> ().SetDataFromJson (_unit);
	}


	public void Toggle()
	{
		if (!isShowing) 
		{
			// Moves back to the origin before opening, which undoes the off-screen offset set by
			// removeMenu.
			this.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
			animator.SetTrigger("start");
			isShowing = true;
		} else {
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	public void removeMenu()
	{
		// Pushes the popup 1000 units to the side instead of destroying it.
		this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		Destroy (dockState130Controller.gameObject);
	}

	public void OnPressedCloseBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Keeps the object active while it moves off screen and the controller is destroyed.
		this.gameObject.SetActive (true);
		removeMenu ();
	}


	public void ButtonTest()
	{
		Debug.Log ("Tap!!");
	}
}
