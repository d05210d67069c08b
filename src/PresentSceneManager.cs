/*
 * Drives the present box screen: a paged list of presents fetched from the server, a confirm view
 * that groups presents by type, and receive requests. Awake loads page 1. Each successful index
 * response rebuilds the list, stores the nonce, and lays out the banners on the first response
 * only. Every POST sends the latest nonce as post_nonce, and each success replaces it, so these
 * requests rely on an earlier response having set it. Counts from a receive are held until the
 * reloaded list shows them in a summary popup. The loading overlay is shown before each request
 * and dismissed on success, failure or timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;

public class PresentSceneManager : AbstractSceneController {

	[SerializeField] GameObject _listView;
	[SerializeField] Transform _listViewContainer;
	[SerializeField] UITable _table;
	[SerializeField] UIAnchor _bottomAnchor;
	[SerializeField] PresentItem _presentItemPrefab;
	[SerializeField] PresentPager _pager1;
  [SerializeField] PresentPager _pager2;
	[SerializeField] UICheckbox _yeenCheckbox;
	[SerializeField] UICheckbox _unitCheckbox;
	[SerializeField] UICheckbox _itemCheckbox;
	[SerializeField] UIScrollView _listScrollView;
	[SerializeField] UILabel _recieveNum;
	[SerializeField] UILabel _recieveYeen;
	[SerializeField] GameObject _hasItemRoot;
	[SerializeField] GameObject _noItemRoot;
	[SerializeField] EventBanner _campaignInfo;
	[SerializeField] EventBanner _eventInfo;
	[SerializeField] GameObject _confirmView;
	[SerializeField] Transform _confirmItemsRoot;
	[SerializeField] PresentAccordion _accordionPrefab;
	[SerializeField] UIScrollView _confirmScrollView;
	[SerializeField] GameObject _popupPrefab;

	[SerializeField] GameObject _tutorialPopupPrefab;

	/// <summary>
	/// Current list page, starting at 1 and appended as the last URL segment of the index request.
	/// ShowListView resets it to 1.
	/// </summary>
	int page = 1;
	/// <summary>
	/// Token from the most recent server response, posted as post_nonce. It stays null until the
	/// first index response arrives.
	/// </summary>
	string nonce;
	/// <summary>
	/// Counts from the last receive response, read by key yeen, unit, item and friend.
	/// ShowReceiveInfo reads them once, then clears them.
	/// </summary>
	Dictionary<string, long> receive_counts;

	List<PresentItem> _itemList = new List<PresentItem>();
	List<PresentAccordion> _accordionList = new List<PresentAccordion>();

	/// <summary>
	/// Ensures banner layout runs only for the first successful index response, not on page changes
	/// or reloads.
	/// </summary>
	bool _isSetBanner = false;
	Evmelio.Api.Present.Index _index;

	/// <summary>
	/// Hides this screen when dock, gacha or menu is chosen. If the scene has no upper bar, it
	/// creates one from Resources and makes its notice message visible.
	/// </summary>
	protected override void OnClickMenu (CommonMenuManager.MenuType type)
	{
		if (type == CommonMenuManager.MenuType.DOCK || type == CommonMenuManager.MenuType.GACHA || type == CommonMenuManager.MenuType.MENU) {
			gameObject.SetActive (false);
		}
		var upperRoot = GameObject.Find ("UpperBarRoot");
		if (upperRoot == null) {
			var upperBarRoot = Instantiate (Resources.Load ("Prefabs/Common/UpperBarRoot")) as GameObject;
			var noticeMsgRoot = upperBarRoot.transform.Find ("NoticeMessage");
			noticeMsgRoot.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Subscribes to the common menu, starts the screen music, and requests page 1 through
	/// ShowListView.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		commonMenuManager.onClick += OnClickMenu;
		commonMenuManager.SetBackgroundPosition(CommonMenuManager.MenuType.MENU);
		SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_TUTORIAL_BRIEFING.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		_campaignInfo.IsUpdateTitle = false;
		_eventInfo.IsUpdateTitle = false;
		ShowListView();
	}

	/// <summary>
	/// Destroys every list row and repositions the table. The bottom anchor stays disabled until
	/// CoSetList finds a page with messages.
	/// </summary>
	void Clear()
	{
		_bottomAnchor.enabled = false;
		foreach (var item in _itemList) {
			Destroy(item.gameObject);
		}
		_itemList.Clear();
		_table.Reposition();
	}

	void SetList(Evmelio.Api.Present.Index data)
  {
    StartCoroutine(CoSetList(data));
  }

  /// <summary>
  /// Destroy is deferred, so waiting until the end of the frame lets the old rows go away before
  /// the table is rebuilt.
  /// </summary>
  IEnumerator CoSetList(Evmelio.Api.Present.Index data)
  {
    Clear();
    yield return new WaitForEndOfFrame();

    _listView.SetActive(true);
    _confirmView.SetActive(false);
    // Both pagers get the same page and max_page from the response.
    _pager1.Setup(data.page, data.max_page);
    _pager2.Setup(data.page, data.max_page);

    // Each message becomes a row under the table at unit scale, with OnGetItem as its receive
    // callback. An empty page shows the no-item view instead.
    if (data.messages.Length > 0) {
      _hasItemRoot.SetActive(true);
			_noItemRoot.SetActive(false);
      _bottomAnchor.enabled = true;
      foreach (var item in data.messages)
      {
        var newItem = Instantiate(_presentItemPrefab);
        newItem.transform.parent = _table.transform;
        newItem.transform.localScale = Vector3.one;
        newItem.Setup(item, new PresentItem.OnGetItemDelegate(OnGetItem));
        _itemList.Add(newItem);
      }
      _table.Reposition();
    }
    else {
      _hasItemRoot.SetActive(false);
      _noItemRoot.SetActive(true);
    }

    // Runs after the rebuild, so a summary from the preceding receive appears over the refreshed
    // list.
    _listScrollView.ResetPosition();
    ShowReceiveInfo();
  }

  /// <summary>
  /// The page number changes before fetching, so GetList requests the new page. The old rows stay
  /// until CoSetList clears them.
  /// </summary>
  public void NextPgae()
  {
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
    page++;
    GetList();
  }

  public void PrevPage()
  {
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
    page--;
    GetList();
  }

  /// <summary>
  /// Shows each banner only if it has events, and places the list container by how many are shown:
  /// y 240 for two, 410 for one, 566 for none. For example, an empty campaign and three events give
  /// a count of 1, so the event banner moves to y 516 and the container to 410.
  /// </summary>
  void SetBanner(Evmelio.Api.Present.Index index_)
  {
    if(!_isSetBanner)
    {
      int numEvents = 0;
      var campaignInfo = index_.campaign_info;
      var eventInfo = index_.event_info;
      if(campaignInfo.events.Length > 0)
      {
        numEvents += 1;
        _campaignInfo.autoPlay = campaignInfo.autoplay;
        _campaignInfo.UpdateView(campaignInfo.events);
      }
      else
      {
        _campaignInfo.gameObject.SetActive(false);
      }
      if(eventInfo.events.Length > 0)
      {
        numEvents += 1;
        _eventInfo.autoPlay = eventInfo.autoplay;
        _eventInfo.UpdateView(eventInfo.events);
      	if(numEvents == 1){
      		_eventInfo.transform.localPosition = new Vector3(0f, 516f, 0f);
      	}
      }
      else
      {
        _eventInfo.gameObject.SetActive(false);
      }

      if(numEvents == 2)
      {
        _listViewContainer.localPosition = new Vector3(0f, 240f, 0f);
      }
      else if(numEvents == 1)
      {
        _listViewContainer.localPosition = new Vector3(0f, 410f, 0f);
      }
      else
      {
      	_listViewContainer.localPosition = new Vector3(0f, 566f, 0f);
      }

      _isSetBanner = true;
    }
  }

	/// <summary>
	/// Fetches the current page of the present index. A failure shows the request-failed error with
	/// its reason, and a timeout shows code 408; both first dismiss the overlay.
	/// </summary>
	void GetList(){
		ServerRequestJson request =
			ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/present/index/" + page, ResponseType.Text);

		request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
			var data = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Present.Index>(request.RawResponse);
      _index = data;
			SetList(data);
      // SetList only starts a coroutine, so the nonce is replaced before the rows are rebuilt.
      nonce = data.nonce;
      SetBanner(data);
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest ,string reason) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		request.TimeoutEvent += delegate(IServerRequest loginRequest) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(408, "Time out");
		};
		SingletonMonoBehaviour<LoadingManager>.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", 
		                                                      false, true);
		StartCoroutine (request.Request (null));
	}

	/// <summary>
	/// Returns to the list: destroys the confirm accordions, resets the confirm scroll and reloads
	/// from page 1. Every receive and every exit from the confirm view come through here, so the
	/// list always restarts on the first page.
	/// </summary>
	public void ShowListView()
	{
		foreach(var item in _accordionList)
		{
			Destroy(item.gameObject);
		}
		_accordionList.Clear();
		_confirmScrollView.ResetPosition();
		page = 1;
		GetList();
	}

	/// <summary>
	/// Adds one line per positive count, each with a leading newline, then removes the first
	/// character so the text starts on its first entry. For example, yeen 12345 and unit 2 give two
	/// lines, the first showing 12,345 through the #,##0 format. Nothing is shown when no counts
	/// are held.
	/// </summary>
	void ShowReceiveInfo()
	{
		if(receive_counts != null)
		{
			string s = "";
			if(receive_counts["yeen"] > 0)
			{
				s += string.Format("\n・{0:#,##0}資金", receive_counts["yeen"]);
			}
			if(receive_counts["unit"] > 0)
			{
				s += string.Format("\n・ユニット{0}件", receive_counts["unit"]);
			}
			if(receive_counts["item"] > 0)
			{
				s += string.Format("\n・アイテム{0}件", receive_counts["item"]);
			}
			if(receive_counts["friend"] > 0)
			{
				s += string.Format("\n・{0}友情pt", receive_counts["friend"]);
			}
			s = s.Remove(0, 1);
			ShowPopup("プレゼントを受け取りました!", s);
		}
		// Cleared on every call so later reloads or page changes do not repeat the summary.
		receive_counts = null;
	}

	/// <summary>
	/// Receives one present by posting its user_message_id as a one-element ids list in the input
	/// JSON, along with the current nonce. On success, the counts and new nonce are kept, the list
	/// reloads and shows the summary, and the dock is flagged to fetch unit data again.
	/// </summary>
	void OnGetItem(PresentItemData data)
	{
		ServerRequestJson request =
			ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/present/receive", ResponseType.Text);

		request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
			var result = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Present.Receive>(request.RawResponse);
			receive_counts = result.recieve_counts;
			nonce = result.nonce;
			ShowListView();
			DockResponseManager.needToGetUnitsData = true;
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest ,string reason) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		request.TimeoutEvent += delegate(IServerRequest loginRequest) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(408, "Time out");
		};
		var ids = new List<long>();
		ids.Add(data.user_message_id);
		var inputjson = MiniJSON.Json.Serialize(new Dictionary<string, object>(){["ids"] = ids});

		WWWForm form = new WWWForm ();
		form.AddField("post_nonce", nonce);
		form.AddField("input", inputjson);
		
		SingletonMonoBehaviour<LoadingManager>.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", 
		                                                      false, true);
		
		StartCoroutine (request.Request (form));
	}

	/// <summary>
	/// Recounts checked rows from scratch on each call. It shows their number and a yeen total
	/// built from checked yeen-type rows.
	/// </summary>
	public void OnCheckItem()
	{
		int num = 0;
		long yeen = 0;
		foreach (var item in _itemList)
		{
			if(item.isChecked)
			{
				num++;
				if(item.data.type == PresentItemData.PresentType.TYPE_PRESENT_YEEN)
				{
					yeen += item.data.present_id;
				}
			}
		}
		_recieveNum.text = string.Format("件数{0}件", num);
		_recieveYeen.text = string.Format("{0:#,##0}", yeen);

		// A label that reaches 234 wide is clamped to 234 and shrinks its text. A narrower label
		// resizes freely to fit.
		if(_recieveYeen.width >= 234)
		{
			_recieveYeen.overflowMethod = UILabel.Overflow.ShrinkContent;
			_recieveYeen.width = 234;
		}
		else
		{
			_recieveYeen.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
	}

	/// <summary>
	/// Posts the ids of checked rows to the bundle endpoint; with none checked, it sends an empty
	/// list. A message_count above zero opens the confirm view, otherwise a popup reports nothing
	/// to receive. The nonce is replaced either way.
	/// </summary>
	public void ShowSelectPresents()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		ServerRequestJson request =
			ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/present/bundle", ResponseType.Text);

		request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
			var data = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Present.BundleAll>(request.RawResponse);
			if(data.message_count > 0) {
				ShowConfirmView(data.view_map, data.view_text_map);
			}
			else {
				ShowPopup("受け取れるプレゼントがありません", "選択した種類のプレゼントがありません");
			}
			nonce = data.nonce;
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest ,string reason) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		request.TimeoutEvent += delegate(IServerRequest loginRequest) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(408, "Time out");
		};

		var ids = new List<long>();
		foreach (var item in _itemList)
		{
			if(item.isChecked)
			{
				ids.Add(item.data.user_message_id);
			}
		}
		var inputjson = MiniJSON.Json.Serialize(new Dictionary<string, object>(){["ids"] = ids});

		WWWForm form = new WWWForm ();
		form.AddField("post_nonce", nonce);
		form.AddField("input", inputjson);
		
		SingletonMonoBehaviour<LoadingManager>.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", 
		                                                      false, true);
		
		StartCoroutine (request.Request (form));
	}

	/// <summary>
	/// Follows the same flow as ShowSelectPresents against bundle_all, but the input holds the
	/// three category checkbox states instead of row ids.
	/// </summary>
	public void ShowSelectType()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		ServerRequestJson request =
			ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/present/bundle_all", ResponseType.Text);

		request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
			var data = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Present.BundleAll>(request.RawResponse);
			if(data.message_count > 0) {
				ShowConfirmView(data.view_map, data.view_text_map);
			}
			else {
				ShowPopup("受け取れるプレゼントがありません", "選択した種類のプレゼントがありません");
			}
      nonce = data.nonce;
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest ,string reason) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		request.TimeoutEvent += delegate(IServerRequest loginRequest) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(408, "Time out");
		};

		var inputjson = MiniJSON.Json.Serialize(new Dictionary<string, object>() 
		    {["all_yeen"] = _yeenCheckbox.isChecked, 
		     ["all_unit"] = _unitCheckbox.isChecked, 
		     ["all_item"] = _itemCheckbox.isChecked});

		WWWForm form = new WWWForm ();
		form.AddField("post_nonce", nonce);
		form.AddField("input", inputjson);
		
		SingletonMonoBehaviour<LoadingManager>.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", 
			false, true);
		
		StartCoroutine (request.Request (form));
	}

	/// <summary>
	/// Swaps to the confirm view and builds one accordion per view_map key that has items, titled
	/// from the matching view_text_map entry. Each accordion is passed the one created before it,
	/// so skipped empty groups leave the chain linking only shown accordions. Old accordions are
	/// removed only by ShowListView.
	/// </summary>
	void ShowConfirmView(Dictionary<string, List<PresentItemData>> view_map, Dictionary<string, int> view_text_map)
	{
		_listView.SetActive(false);
		_confirmView.SetActive(true);
		_listScrollView.ResetPosition();
		_confirmScrollView.ResetPosition();
		PresentAccordion prev = null;
		foreach(var type in view_map.Keys)
		{
			var data = view_map[type];
			if(data.Count == 0) continue;
			var accordion = Instantiate(_accordionPrefab);
			accordion.transform.parent = _confirmItemsRoot.transform;
			accordion.transform.localScale = Vector3.one;
			accordion.transform.localPosition = Vector3.zero;
			accordion.Setup(type, view_text_map[type], data, prev);
			_accordionList.Add(accordion);
			prev = accordion;
		}
	}

	/// <summary>
	/// Collects every user_message_id from all accordions' data lists, which is everything listed
	/// in the confirm view, and posts them to receive. The success path matches OnGetItem.
	/// </summary>
	public void OnClickGetAll()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		ServerRequestJson request =
			ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/present/receive", ResponseType.Text);
		
		request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
			var data = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Present.Receive>(request.RawResponse);
			receive_counts = data.recieve_counts;
      nonce = data.nonce;
			ShowListView();
			DockResponseManager.needToGetUnitsData = true;
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest ,string reason) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
				SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		request.TimeoutEvent += delegate(IServerRequest loginRequest) {
			SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss();
				SingletonMonoBehaviour <ErrorManager>.Instance.ShowError(408, "Time out");
		};

		var ids = new List<long>();
		foreach(var data_list in _accordionList)
		{
			foreach(var data in data_list.dataList)
			{
				ids.Add(data.user_message_id);
			}
		}
		
		var inputjson = MiniJSON.Json.Serialize(new Dictionary<string, object>(){["ids"] = ids});
		
		WWWForm form = new WWWForm ();
		form.AddField("post_nonce", nonce);
		form.AddField("input", inputjson);
		
		SingletonMonoBehaviour<LoadingManager>.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", 
		                                                      false, true);
		
		StartCoroutine (request.Request (form));
	}

	public void OnClickBackList()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		ShowListView();
	}

	/// <summary>
	/// Creates a new popup on each call. PresentPopup opens itself in Start.
	/// </summary>
	void ShowPopup(string title, string info)
	{
		var popupObj = Instantiate(_popupPrefab) as GameObject; 
		var popup = popupObj.GetComponent<PresentPopup>();
		popup.Setup(title, info);
	}

	/// <summary>
	/// Back first leaves the confirm view for the list. Only from the list does it pop the
	/// back-button stack.
	/// </summary>
	public void OnPressedBackButton() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		if(_confirmView.activeSelf)
		{
			ShowListView();
		}
		else {
			SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
		}
	}


	/// <summary>
	/// Plays the button sound, then opens the help page as a web view target.
	/// </summary>
	public void ShowHelpMix() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string target_page = "webview:/help/mix";
		LoadTargetControl.LoadTarget(target_page, false, true, true);
	}

	/// <summary>
	/// Opens the present log as a web view target.
	/// </summary>
	public void OnClickHistoryButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string target_page = "webview:/message/present_log";
		LoadTargetControl.LoadTarget(target_page, false, true, true);
	}

	/// <summary>
	/// Creates a new tutorial popup on each call and sets it up.
	/// </summary>
	public void ShowTutorial()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		var popupObj = Instantiate(_tutorialPopupPrefab) as GameObject; 
		var popup = popupObj.GetComponent<PresentTutorialPopup>();
		popup.Setup();
	}
}
