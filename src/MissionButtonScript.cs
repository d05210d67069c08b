/*
 * Mission-list button: UpdateView fills the title, level, experience, energy cost, stage number
 * and terrain marks from a StageInfo, and a click sends the chosen stage to the briefing screen
 * through ToNext. Awake caches child objects by name, so the prefab must have "NEW", "ground",
 * "space" and "collect_root" children. The collect_root children also show which drop items were
 * recovered and receive the item images from LoadItemPicture. Many members are virtual, so
 * subclasses can change the display and the click.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evmelio.Api;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.ApiData;

public class MissionButtonScript : MonoBehaviour
{
	protected StageInfo _stageInfo;

	/// <summary>
	/// Stage sent on click; set by UpdateView or SetButtonId.
	/// </summary>
	protected int stage_id;
	private GameObject new_mark;
	private GameObject ground_mark;
	private GameObject space_mark;
	private GameObject collect_root;

	protected int is_new;
	protected bool is_ground;
	protected bool is_space;

	public StageInfo StageInfo { get { return _stageInfo; } }

	protected virtual void Awake ()
	{
		new_mark = gameObject.transform.Find("NEW").gameObject;
		ground_mark = gameObject.transform.Find("ground").gameObject;
		space_mark  = gameObject.transform.Find("space").gameObject;
		collect_root = gameObject.transform.Find("collect_root").gameObject;
	}

	/// <summary>
	/// Replaces the UIButton's click list with one delegate that calls ToNext by name, so renaming
	/// ToNext stops the click from working.
	/// </summary>
	protected virtual void Start() {
		var cb = new List<EventDelegate>();
		var d = new EventDelegate();
		d.target = this;
		d.methodName = "ToNext";
		cb.Add(d);
		GetComponent<UIButton>().onClick = cb;
	}

	public virtual void UpdateView(object model)
	{
		// A null model keeps the previous display.
		if (model == null) {
			return;
		}
		_stageInfo = model as StageInfo;
		stage_id = _stageInfo.stage_id;

		// タイトルラベル設定
		UILabel mission_title_Component = transform.Find("Label_title").GetComponent<UILabel>();
		mission_title_Component.text = _stageInfo.stage_name;

		UILabel mission_level_Component = transform.Find("MissionLevel").GetComponent<UILabel>();
		mission_level_Component.text = _stageInfo.mission_level.ToString();

		// 経験値ラベル設定
		UILabel mse_get_exp_Component = transform.Find("Label_+15").GetComponent<UILabel>();
		mse_get_exp_Component.text = string.Format("+{0}", _stageInfo.gain_exp.ToString());
		// 消費艦隊ラベル設定
		UILabel mse_use_energy_Component = transform.Find("Label_-15").GetComponent<UILabel>();
		mse_use_energy_Component.text = string.Format("-{0}", _stageInfo.use_energy.ToString());
		
		// ステージ番号設定
		UILabel stage_id_Component = transform.Find("Label_ep").GetComponent<UILabel>();
		// Two-digit stage number, e.g. 7 gives "07".
		stage_id_Component.text = string.Format("{0:00}", _stageInfo.stage_id);
		
		IsNew(_stageInfo.is_new);
		// field 0 shows both marks, 1 shows ground only, and 2 shows space only; values above 2
		// show neither.
		IsGround(_stageInfo.field <= 1 );
		IsSpace(_stageInfo.field == 0 || _stageInfo.field == 2);
	}
	public virtual void ToNext()
	{
		// The selection is written to static TitleSceneScript fields and to the upper bar, found
		// by object name, before moving to briefing; the raid id is reset to 0.
		TitleSceneScript.select_stage = stage_id;
		TitleSceneScript.mUserMissionRaidId = 0;
		GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_SelectMission = stage_id;
		TitleSelectManager.Instance.ToBriefing(gameObject);
	}

	/// <summary>
	/// move2detail
	/// </summary>
	public void SetButtonId(int id)
	{
		stage_id = id;
	}

	public virtual void SetTimerOffset(TimeSpan ts)
	{
	}

	
	public virtual void SetRaidId(int id) {
		
	}

	/// <summary>
	/// New class
	/// </summary>
	public void IsNew(int _i)
	{
		is_new = _i;

		// 0 hides the NEW mark with alpha 0 and stops its alpha tween; any other value shows it
		// fully and lets the tween run.
		if(_i == 0){
			Color cr = new_mark.GetComponent<UISprite>().color;
			new_mark.GetComponent<UISprite>().color = new Color(cr.r,cr.g,cr.b, 0);
			new_mark.GetComponent<TweenAlpha>().enabled = false;
		}else{
			Color cr = new_mark.GetComponent<UISprite>().color;
			new_mark.GetComponent<UISprite>().color = new Color(cr.r,cr.g,cr.b, 1);
			new_mark.GetComponent<TweenAlpha>().enabled = true;
		}	
	}
	public int GetIsNew()
	{
		return is_new;
	}
	/// <summary>
	/// Ground class
	/// </summary>
	public void IsGround(bool _b)
	{
		is_ground = _b;
		
		if(_b){
			ground_mark.SetActive(true);
		}else{
			ground_mark.SetActive(false);
		}
	}
	public bool GetIsGround()
	{
		return is_ground;
	}

	/// <summary>
	/// space class
	/// </summary>
	public void IsSpace(bool _b)
	{
		is_space = _b;
		
		if(_b){
			space_mark.SetActive(true);
		}else{
			space_mark.SetActive(false);
		}
	}
	public bool GetIsSpace()
	{
		return is_space;
	}

	/// <summary>
	/// ドロップアイテム獲得済み表示
	/// </summary>
	public virtual void SetItemsRecoveredDisplay(bool[] itemRecovered)
	{
		// collect_root should have eight children: 0-3 for not recovered and 4-7 for recovered.
		// For each of the first four entries, true enables child i+4 and false enables child i.
		// Nothing is disabled, so sprites from earlier calls stay visible. The array needs at
		// least four entries.
		for (int i = 0; i < 4; i++) {
			int n = itemRecovered[i] ? 4 : 0;
			collect_root.transform.GetChild(i + n).GetComponent<UISprite>().enabled = true;
		}
	}

	public virtual bool[] GetItemsRecoveredDisplay()
	{
		bool[] itemRecovered = new bool[4];
		for (int i = 0; i < 4; i++) {
			// Reads back only the recovered sprites, children 4-7.
			itemRecovered[i] = collect_root.transform.GetChild(i + 4).GetComponent<UISprite>().enabled;
		}
		return itemRecovered;
	}

	public virtual void RemoveItemsRecoveredDisplay()
	{
		collect_root.SetActive(false);
	}

	public virtual void ShowItemsRecoveredDisplay()
	{
		collect_root.SetActive(true);
	}

	//获取图片
	public void LoadItemPicture(int item_kind ,int item_id, int item_pos)
	{
		string type;
		// gasha drops use the small card path through the asset cache with version 1; other kinds
		// are fetched directly from the server under GameConfig.IMG_VER.
		if (item_kind == (int)FenvaTo.Common.enum_DropType.gasha)
		{
			type = "card/small/small_";
		}
		else
		{
			type = "card/item/";
		}

		if (item_kind == (int)FenvaTo.Common.enum_DropType.gasha)
		{
			// Item ids are zero-padded to four digits, e.g. 12 gives "card/small/small_0012.png".
			AssetManager.LoadCacheOrDownLoadObject(
				string.Format("{0}{1:0000}.png", type, item_id),
				1,
				typeof(Texture),
				new UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo>((obj, info) =>
				{
					if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
					{
						Texture texture = obj as Texture;
						// On success the placeholder "itembase_0N" is hidden, and "item_0N" gets a
						// new material on the "Unlit/Transparent Colored" shader holding the
						// texture, with N = item_pos + 1; e.g. item_pos 0 targets "item_01".
						this.gameObject.transform.Find("collect_root").Find("itembase_0" + (item_pos + 1)).gameObject.SetActive(false);
						Transform drop_root = this.gameObject.transform.Find("collect_root");
						GameObject dropObj = drop_root.Find("item_0" + (item_pos + 1)).gameObject;

						UITexture dropTexture = dropObj.GetComponent<UITexture>();
						Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
						material.mainTexture = texture;
						dropTexture.material = material;
					}
				}),
				null,
				"Image",
				null
			);
		}
		else
		{
			string target = "/img_gundam/" + GameConfig.IMG_VER +  type + string.Format("{0:0000}.png", item_id);
			BaseServerRequest req = ServerRequest.Create(GameConfig.ServerDomain + target, ResponseType.Texture, 0, 30f);
			req.SuccessRequestEvent += (request, response) => {
				var tex = response as Texture2D;
				if (tex != null) {
					this.gameObject.transform.Find("collect_root").Find("itembase_0" + (item_pos + 1)).gameObject.SetActive(false);
					Transform drop_root = this.gameObject.transform.Find("collect_root");
					GameObject dropObj = drop_root.Find("item_0" + (item_pos + 1)).gameObject;
					UITexture dropTexture = dropObj.GetComponent<UITexture>();
					Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
					material.mainTexture = tex;
					dropTexture.material = material;
				}
			};
			// On failure nothing changes, so the placeholder stays visible.
			req.FailRequestEvent += (IServerRequest request, string reason) => {
			};
			// The request runs as a coroutine on this object.
			StartCoroutine(req.Request(null));
		}
	}
}
