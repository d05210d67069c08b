/*
 * Runs the Android GP purchase screen. Start asks the server for the GP list, builds one cell per
 * entry and queries Google Play inventory for their bundle ids. A buy press then passes birthday
 * and coin-limit checks before Prime31 starts the purchase. When Play reports a purchase awaiting
 * verification, the receipt is saved to PlayerPrefs and posted to the server. Only an accepted or
 * duplicate status deletes that saved copy and consumes the product, and Start resends any copy
 * left over. _serverInProcess blocks new purchases while a receipt check is open, and a finished
 * check loads the Payment target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using System.Xml.Serialization;

public class GPManager : AbstractSceneController {

	
	[SerializeField] UIGrid GPGrid = null;
	[SerializeField] GameObject BonusHeader = null;
	[SerializeField] GPCell CellNormal = null;
	[SerializeField] GPCell CellBonus = null;
	[SerializeField] UIScrollView CellScrollView = null;
	[SerializeField] UILabel GPTotal = null;

	[SerializeField] GameObject BonusOnAnchor = null;
	[SerializeField] GameObject BonusOffAnchor = null;


	// GP購入画面
	[SerializeField] GameObject BirthdayInfoDlg = null;
	[SerializeField] UILabel BirthdayInfoLabel = null;
	[SerializeField] GameObject BottomBar = null;
	[SerializeField] GameObject ParentAgreeConfirmDlg = null;
	[SerializeField] GameObject CoinLimitExceedDlg = null;
	[SerializeField] UILabel TotalCoin = null;
	[SerializeField] GameObject ProcessingDlg = null;
	[SerializeField] PendingPurchasePopup PendingPurchaseDlg = null;

	private PropertyList _msgList;

	private string _userBirthday = string.Empty;
	/// <summary>
	/// A value of -1, which is also the default when the server omits CoinLimit, turns off the
	/// limit check in OnPressedBuyButton.
	/// </summary>
	private int _coinLimit = -1;
	/// <summary>
	/// Bundle id of the last pressed cell. The same id is purchased, and it is consumed once the
	/// server accepts the receipt or Play fails with code 7.
	/// </summary>
	private string _curBundleId;
	private int _totalCoin;
	private IDictionary _responseDict = null;

	/// <summary>
	/// This field is static, so it is shared by every instance of this class. Only ProcessBuyCoin
	/// clears it and only an accepted receipt sets it. While it is true, CheckPendingPurchase
	/// reports nothing.
	/// </summary>
	private static bool _lastPurchaseSucced = false;
	/// <summary>
	/// Set to false by QueryProducts and to true when inventory returns. ProcessBuyCoinAndroid
	/// refuses to buy while it is false.
	/// </summary>
	private bool _productsQueried = false;
	/// <summary>
	/// Reset for each purchase. It allows exactly one resend of a receipt check that failed or
	/// timed out.
	/// </summary>
	private int _purchaseRetryCount = 0;

	/// <summary>
	/// True from sending a receipt until a result handler ends the check. OnPressedBuyButton
	/// ignores presses while it is set.
	/// </summary>
	private bool _serverInProcess = false;

	private List<Prime31.GoogleSkuInfo> _skuinfos;
	private List<Prime31.GooglePurchase> _purchases;
	/// <summary>
	/// DOCK, GACHA and MENU presses hide this screen's object, and other menu types leave it
	/// active.
	/// </summary>
	protected override void OnClickMenu(CommonMenuManager.MenuType type) {
		if (type == CommonMenuManager.MenuType.DOCK || type == CommonMenuManager.MenuType.GACHA || type == CommonMenuManager.MenuType.MENU) {
			gameObject.SetActive(false);
		}

		GameObject upperBarRoot = GameObject.Find("UpperBarRoot");
		// Only in the Payment scene, and only when no UpperBarRoot exists yet, the prefab is
		// instantiated with its NoticeMessage child shown.
		if (Application.loadedLevelName.Equals("Payment") && upperBarRoot == null) {
			GameObject prefab = Instantiate(Resources.Load("Prefabs/Common/UpperBarRoot")) as GameObject;
			Transform notice = prefab.transform.Find("NoticeMessage");
			notice.gameObject.SetActive(true);
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		commonMenuManager.onClick += OnClickMenu;
		commonMenuManager.SetBackgroundPosition(CommonMenuManager.MenuType.DOCK);
	}

	void Start () {
		InitPrime31 ();
		_msgList = Resources.Load ("message") as PropertyList;
		// The list request uses a 30 second timeout, while receipt checks use 5 seconds.
		var GPListRequest = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest (
			FenvaTo.GameConfig.ServerDomain + "/api/gp/android/getgplist",
			FenvaTo.ServerRequest.ResponseType.Text, 0, 30f, true);
		GPListRequest.SuccessRequestEvent += OnGPListRequestSucceeded;
		GPListRequest.FailRequestEvent += OnRequestFailed;
		GPListRequest.TimeoutEvent += OnRequestTimeout;
		StartCoroutine (GPListRequest.Request (null));
		SingletonMonoBehaviour<LoadingManager>.Instance.Show ();

		// A receipt saved by GenerateAndroidPurchaseParam but not yet accepted by the server is
		// posted again here.
		Dictionary<string, string> param = LoadIncompleteAndroidPurchaseParam ();
		if (param != null) {
			_SendAndroidReceipt(param);
		}
	}

	/// <summary>
	/// The billing events are static, so their handlers must be removed here or they keep pointing
	/// at a destroyed screen.
	/// </summary>
	void OnDestroy() {
		DisablePrime31 ();
	}

	/// <summary>
	/// Entry point for a confirmed buy. It clears the retry count and the static success flag so
	/// this purchase is tracked anew, shows the processing dialog and asks Play to buy
	/// _curBundleId.
	/// </summary>
	public void ProcessBuyCoin() {
		_purchaseRetryCount = 0;
		_lastPurchaseSucced = false;
		ProcessingDlg.SetActive (true);
		ProcessBuyCoinAndroid ();
	}

	private void InitPrime31() {
		InitPrime31Android ();
	}

	private void DisablePrime31() {
		DisablePrime31Android ();
	}
	
	private void QueryProducts(IList gpList) {
		_productsQueried = false;
		QueryProductsAndroid (gpList);
	}
	/// <summary>
	/// Collects each GPBundleID in list order and asks Play for their inventory. The answer arrives
	/// in queryInventorySucceededEvent or queryInventoryFailedEvent.
	/// </summary>
	private void QueryProductsAndroid(IList gpList) {
		List<string> products = new List<string> ();
		for (int i =0; i < gpList.Count; i++) {
			IDictionary gpInfo = gpList[i] as IDictionary;
			string bundle = GAWUtils.GetString(gpInfo, "GPBundleID");
			products.Add(bundle);
			GAWDebugGUI.CustomLog("[query bundle id]" + bundle);
		}
		string[] skus = products.ToArray ();
		Prime31.GoogleIAB.queryInventory (skus);
	}

	private string GetPublicKey() {
		GAWDebugGUI.CustomLog ("check bundle identifier: " + Application.identifier);

		if (Application.identifier == "com.namcobandaigames.gaw.iabtest") {
			return "YOUR_GOOGLE_PLAY_TEST_PUBLIC_KEY";
		}
		return "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	}

	private void InitPrime31Android() {
		// With auto-verification off, completed purchases arrive through
		// purchaseCompleteAwaitingVerificationEvent, which forwards them to the server.
		Prime31.GoogleIAB.setAutoVerifySignatures (false);
	    Prime31.GoogleIAB.init(GetPublicKey());
	    Prime31.GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
	    Prime31.GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
	    Prime31.GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
	    Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
	    Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
	    Prime31.GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	    Prime31.GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
	    Prime31.GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	private void DisablePrime31Android() {
	    Prime31.GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
	    Prime31.GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
	    Prime31.GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	    Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
	    Prime31.GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
	    Prime31.GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	    Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
	    Prime31.GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void billingSupportedEvent() {
		GAWDebugGUI.CustomLog ("billingSupported");
	}
	
	void billingNotSupportedEvent( string info ) {
		GAWDebugGUI.CustomLog( "billing Not Supported: " + info );
		ProcessingDlg.SetActive (false);
	}
	
	void queryInventorySucceededEvent( List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skuinfos) {
		GAWDebugGUI.CustomLog( "queryInventorySucceededEvent:" + purchases + "|" + skuinfos);
		// Marks products as queried so buying is allowed, keeps both lists, then checks for
		// purchases that are still owned.
		_productsQueried = true;
		_purchases = purchases;
		_skuinfos = skuinfos;
		CheckPendingPurchase ();
	}

	/// <summary>
	/// A purchase in Purchased state counts as pending unless an accepted receipt has been
	/// recorded. Only the first pending one is shown in PendingPurchaseDlg, and the cell scroll
	/// view is hidden.
	/// </summary>
	private void CheckPendingPurchase() {
		List<string> params_ = new List<string> ();
		List<Prime31.GooglePurchase> PendingPurchase = new List<Prime31.GooglePurchase>();
		foreach (var purchase in _purchases) {
			if (purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased && !_lastPurchaseSucced) {
				PendingPurchase.Add (purchase);
			}
		}

		if (PendingPurchase.Count > 0) {
			PendingPurchaseDlg.Activate(PendingPurchase[0], _skuinfos);
			CellScrollView.gameObject.SetActive(false);
		}
	}
	
	void queryInventoryFailedEvent( string info ) {
		GAWDebugGUI.CustomLog( "queryInventoryFailedEvent:" + info );
		ProcessingDlg.SetActive (false);
	}

	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
		GAWDebugGUI.CustomLog( "purchaseCompleteAwaitingVerificationEvent: purchaseData, " + purchaseData + "|signature, " + signature);

		// The receipt is stored before it is posted, so if the app stops mid-check Start can
		// resend it.
		_SendAndroidReceipt (GenerateAndroidPurchaseParam(purchaseData, signature));
	}
	void queryInventoryFailedEvent( string info, int ret ) {
		GAWDebugGUI.CustomLog( "queryInventoryFailedEvent:" + info + "|" + ret);
		ProcessingDlg.SetActive (false);
	}
	
	void purchaseSucceededEvent( Prime31.GooglePurchase purchase ) {
	}
	
	
	void purchaseFailedEvent( string info, int ret ) {
		GAWDebugGUI.CustomLog( "purchaseFailedEvent:" + info + "|" + ret);
		// For -1005, only the processing dialog closes and no alert is shown.
		if (ret == -1005)
		{
			ProcessingDlg.SetActive (false);
			return;
		}

		string content = info;
		// Code 7 replaces the message and consumes the current bundle so it can be bought again.
		if (ret == 7) {
			content = "前回の購入処理が正常に完了しなかったため、購入ができません。本アプリの再起動をお試し下さい。";
			Prime31.GoogleIAB.consumeProduct (_curBundleId);
		}
		AlertDialog ad = AlertDialog.GetAlertDialog(_msgList["purchase_title"],
		                                            content,
		                                            _msgList["close"]);
		ad.Show ();
		ProcessingDlg.SetActive (false);
	}
	
	
	void consumePurchaseSucceededEvent( Prime31.GooglePurchase purchase ) {
		GAWDebugGUI.CustomLog( "consumePurchaseSucceededEvent:" + purchase);
		ProcessingDlg.SetActive (false);
	}
	
	void consumePurchaseFailedEvent( string info ) {
		GAWDebugGUI.CustomLog("consumePurchaseFailedEvent:" + info);
		ProcessingDlg.SetActive (false);
	}

	public void ProcessBuyCoinAndroid() {
		// Without a finished inventory query, the request is only logged and dropped.
		if (!_productsQueried)
		{
			GAWDebugGUI.CustomLog("Products haven't been queried yet!");
			return;
		}
		Prime31.GoogleIAB.purchaseProduct (_curBundleId);
	}

	/// <summary>
	/// The json field holds {"purchases":[{"purchase":parsed purchaseData,"signature":signature}]},
	/// with imsi and iccid added beside it. Each of the three values is also stored under
	/// android-purchase-json, android-purchase-imsi and android-purchase-iccid, the keys
	/// LoadIncompleteAndroidPurchaseParam reads and statuses 0 and 1 delete.
	/// </summary>
	private Dictionary<string, string> GenerateAndroidPurchaseParam(string purchaseData, string signature) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		IDictionary info = new Dictionary<string, object>();
		IList purchaselist = new List<object>();
		IDictionary purchaseEntry = new Dictionary<string, object>();
		purchaseEntry.Add ("purchase", MiniJSON.Json.Deserialize(purchaseData));
		purchaseEntry.Add("signature", signature);
		purchaselist.Add (purchaseEntry);
		info ["purchases"] = purchaselist;
		param.Add("json", MiniJSON.Json.Serialize(info));
		param.Add ("imsi", AndroidSystem.GetImsi ());
		param.Add ("iccid", AndroidSystem.GetIccid ());
		foreach (KeyValuePair<string, string> p in param) {
			PlayerPrefs.SetString("android-purchase-" + p.Key, p.Value);
		}
		GAWDebugGUI.CustomLog ("post:" + purchaseData + ":" + signature);
		return param;
	}

	private Dictionary<string, string>  LoadIncompleteAndroidPurchaseParam() {
		// Returns null unless all three keys exist, so Start only resends a complete set.
		if (PlayerPrefs.HasKey ("android-purchase-json") &&
		    PlayerPrefs.HasKey ("android-purchase-imsi") &&
		    PlayerPrefs.HasKey ("android-purchase-iccid")) {
			return new Dictionary<string, string> {
				{"json", PlayerPrefs.GetString ("android-purchase-json")},
				{"imsi", PlayerPrefs.GetString ("android-purchase-imsi")},
				{"iccid", PlayerPrefs.GetString ("android-purchase-iccid")}
			};
		}
		return null;
	}

	private void _SendAndroidReceipt(Dictionary<string, string> param) {
		// Set before the request so buy presses are ignored until a result handler clears it.
		_serverInProcess = true;
		WWWForm form = new WWWForm();
		// Each param entry becomes a form field with the same name.
		foreach (KeyValuePair<string, string> p in param) {
			form.AddField(p.Key, p.Value);
		}
		var json = ServerRequest.NewJsonRequest (
			FenvaTo.GameConfig.ServerDomain + "/api/gp/android/checkPayment",
			ResponseType.Text, 0, 5f, true);
		json.SuccessRequestEvent += OnReceiptCheckedOK;
		json.FailRequestEvent += OnReceiptCheckedFailed;
		json.TimeoutEvent += OnReceiptCheckedTimeout;
		StartCoroutine (json.Request (form));
	}

	// cell初期化処理
	public void InitCells(IList GPList, bool isBonus) {
		// Normal layout: the grid sits at BonusOffAnchor with 150-unit rows and holds one
		// CellNormal copy per entry.
		if (isBonus == false) {
			GPGrid.transform.position = BonusOffAnchor.transform.position;
			GPGrid.cellHeight = 150;
			for (int  i = 0;  i < GPList.Count; i++) {
				IDictionary gpInfo = GPList [i] as IDictionary;
				GameObject gpcobj = NGUITools.AddChild(GPGrid.gameObject, CellNormal.gameObject);
				GPCell gpc = gpcobj.GetComponent<GPCell> ();
				gpc.InitNormal(gpInfo);
				gpcobj.SetActive(true);
			}
		
		}
		else {
			// Bonus layout: the grid sits at BonusOnAnchor with 280-unit rows and a header row
			// first.
			GPGrid.transform.position = BonusOnAnchor.transform.position;
			GPGrid.cellHeight = 280;
			GameObject header = NGUITools.AddChild(GPGrid.gameObject, BonusHeader);
			header.SetActive (true);

			// 現状、このレスポンスから日時だけもらってる。
			UILabel date = header.transform.Find ("date").GetComponent<UILabel>();
			// Reads the bonus period from _responseDict, so OnGPListRequestSucceeded must store
			// that field before calling InitCells.
			string dateStart = GAWUtils.GetString(_responseDict, "GPBonusStart");
			string dateEnd = GAWUtils.GetString (_responseDict, "GPBonusEnd");
			// Drops the first five and last three characters. A 19-character value keeps the 11
			// characters starting at index 5.
			date.text = dateStart.Substring(5, dateStart.Length -8) + " — " +
				dateEnd.Substring (5, dateEnd.Length - 8);
			for (int i = 0; i < GPList.Count; i++) {
				IDictionary gpInfo = GPList[i] as IDictionary;
				GameObject gpcobj = NGUITools.AddChild(GPGrid.gameObject, CellBonus.gameObject);
				var gpc = gpcobj.GetComponent<GPCell>();
				gpcobj.SetActive (true);
				gpc.InitBonus(gpInfo);
			}

		}
		
		// The bottom bar is added after all cells, so it is placed last in the grid.
		NGUITools.AddChild (GPGrid.gameObject, BottomBar).SetActive (true);
		GPGrid.Reposition ();
		// The scroll view is reset 0.1 seconds later, after Reposition has run on the new
		// children.
		StartCoroutine (RepositionScrollView ());
	}

	private IEnumerator RepositionScrollView() {
		yield return new WaitForSeconds (0.1f);
		CellScrollView.ResetPosition ();
		CellScrollView.UpdatePosition ();
	}

	/// <summary>
	/// On the first failure, the stored receipt is reloaded from PlayerPrefs and posted again, and
	/// the count rises to 1. A second failure closes the processing dialog, unblocks buying and
	/// loads the Payment target. An error alert is shown either way.
	/// </summary>
	private void OnReceiptCheckedFailed(IServerRequest request, string reason) {
		Debug.LogError ("[gp]OnReceiptCheckedFailed:" + reason);
		string content = "error";
		AlertDialog ad = AlertDialog.GetAlertDialog(_msgList["purchase_title"], content, _msgList["close"]);
		ad.Show ();

		if (_purchaseRetryCount > 0) {
			ProcessingDlg.SetActive (false);
			_serverInProcess = false;
			LoadTargetControl.LoadTarget ("unity:Payment", false, false, true);
		} else {
			_purchaseRetryCount++;
			Debug.LogError ("[gp]server connect failed, retry:" + _purchaseRetryCount);
			_SendAndroidReceipt (LoadIncompleteAndroidPurchaseParam ());
		}
	}

	/// <summary>
	/// Follows the same one-retry rule as OnReceiptCheckedFailed, reached through the 5 second
	/// timeout.
	/// </summary>
	private void OnReceiptCheckedTimeout(IServerRequest request) {
		Debug.LogError ("[gp]OnReceiptCheckedTimeout:");
		string content = "error";
		AlertDialog ad = AlertDialog.GetAlertDialog(_msgList["purchase_title"], content, _msgList["close"]);
		ad.Show ();
		
		if (_purchaseRetryCount > 0) {
			ProcessingDlg.SetActive (false);
			_serverInProcess = false;
			LoadTargetControl.LoadTarget ("unity:Payment", false, false, true);
		} else {
			_purchaseRetryCount++;
			Debug.LogError ("[gp]server connect failed, retry:" + _purchaseRetryCount);
			_SendAndroidReceipt (LoadIncompleteAndroidPurchaseParam ());
		}
	}

	
	private void OnReceiptCheckedOK(ServerRequestJson request, IDictionary responseDict) {
		ProcessingDlg.SetActive (false);
		_serverInProcess = false;
		GAWDebugGUI.CustomLog ("here payment result status is" + responseDict ["checkStatus"]);
		IDictionary error = responseDict ["error"] as IDictionary;
		if (error != null) {
			GAWDebugGUI.CustomLog ("error" + (string)error["error_message"] + "  |  error_code" + (int)(Int64)error["error_code"]);
		}
		// A missing checkStatus and 99 both map to 99, and any unlisted value stays -1. Both fall
		// to the default server-error alert.
		int status = -1;
		if (responseDict ["checkStatus"] == null || responseDict ["checkStatus"].ToString () == "99") {
			status = 99;
		}
		else if (responseDict ["checkStatus"] != null && responseDict ["checkStatus"].ToString () == "0") {
			status = 0;
		}
		else if (responseDict ["checkStatus"] != null && responseDict ["checkStatus"].ToString () == "1") {
			status = 1;
		}
		else if (responseDict ["checkStatus"] != null && responseDict ["checkStatus"].ToString () == "2") {
			status = 2;
		}

		switch (status) {
		// 重複レシート
		case 0:
		// 成功
		case 1:
			// Statuses 0 and 1 both count as accepted. The static flag stops CheckPendingPurchase
			// from reporting the owned item, and the product is consumed after the saved receipt
			// is removed.
			_lastPurchaseSucced = true;
			// レシートの消費処理に成功したことがpref上保存されていた場合、キーを削除
			PlayerPrefs.DeleteKey ("android-purchase-json");
			PlayerPrefs.DeleteKey ("android-purchase-imsi");
			PlayerPrefs.DeleteKey ("android-purchase-iccid");
			Prime31.GoogleIAB.consumeProduct (_curBundleId);
			AlertDialog adok = AlertDialog.GetAlertDialog(_msgList["purchase_title"],
			                                              _msgList["purchase_complete"],_msgList["close"]);
			adok.Show ();
			break;
		// Status 2 keeps the saved receipt, so Start posts it again the next time this screen
		// starts.
		case 2:
			Debug.LogError ("[gp]server processing failed!");
			string content = "レシートのエラーが発生しました。";
			AlertDialog ad = AlertDialog.GetAlertDialog(_msgList["purchase_title"], content, _msgList["close"]);
			ad.Show ();
			break;
		default:
			Debug.LogError ("[gp]server processing failed!");
			content = "サーバ側のエラーが発生しました。";
			AlertDialog adng = AlertDialog.GetAlertDialog(_msgList["purchase_title"], content, _msgList["close"]);
			adng.Show ();
			break;
		}

		// Every status ends by loading the Payment target.
		LoadTargetControl.LoadTarget ("unity:Payment", false, false, true);
	}

	private void OnGPListRequestSucceeded(ServerRequestJson GPListRequest, IDictionary responseDict ) {
		if (responseDict.Contains ("error")) {
			IDictionary error = responseDict ["error"] as IDictionary;
			// A nonzero error_code with a non-empty message shows the error and stops. MiniJSON
			// yields integers as Int64, which is why the value is cast twice.
			if (error.Contains ("error_code")) {
				int error_code = (int)(Int64)error["error_code"];
				string error_message = (string)error["error_message"];
				if (error_code != 0 && error_message != string.Empty)
				{
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(error_code, error_message, null);
					return;
				}
			}
			_responseDict = responseDict;
			_userBirthday = GAWUtils.GetString (responseDict, "UserBirthday", string.Empty);
			// If the server omits these values, the limit defaults to -1, which skips the limit
			// check, and the total coin defaults to 0.
			_coinLimit = GAWUtils.GetInt (responseDict, "CoinLimit", -1);
			_totalCoin = GAWUtils.GetInt (responseDict, "TotalCoin", 0);
			IList gpList = responseDict ["GPList"] as IList;
			
			
			int bonus = GAWUtils.GetInt (responseDict, "IsGPBonus", 0);
			// A nonzero IsGPBonus selects the bonus layout. The cells exist before the inventory
			// query, but buying stays blocked until queryInventorySucceededEvent arrives.
			InitCells (gpList, bonus != 0);
			QueryProducts (gpList);
			int gptotal = GAWUtils.GetInt (responseDict, "GPTotal", 0);
			GPTotal.text = "[45D8FFFF]所持GP:[-]" + gptotal;

			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss ();
		}
	}

	

	private void OnRequestFailed(IServerRequest request, string reason) {
		// Both list failures hide the loading overlay and show the restart message, with code -1
		// here and 408 for a timeout.
		GAWDebugGUI.CustomLog ("failed!");
		SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss ();
		
		string content = "サーバ側のエラーが発生しました、本アプリの再起動をお試し下さい。";
		SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (-1, content, null);
	}
	
	private void OnRequestTimeout(IServerRequest request)
	{
		SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss ();
		
		string content = "サーバ側のエラーが発生しました、本アプリの再起動をお試し下さい。";
		SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (408, content, null);
	}


	// GP 購入画面系

	public void OnPressedBuyButton() {
		GameObject button = UICamera.currentTouch.current;
		// The cell is found as the parent of the touched button, so each buy button must sit
		// directly under its GPCell.
		GPCell cell =button.transform.parent.GetComponent<GPCell>();
		_curBundleId = cell.GPBundleID;
		GAWDebugGUI.CustomLog ("clicked button's bundle id: " + _curBundleId);
		// Presses made during a receipt check go no further.
		if (_serverInProcess) {
			return;
		}
		if (string.IsNullOrEmpty (_userBirthday)) {
			LoadTargetControl.LoadTarget ("unity:BirthdayRegister");
		} else {

			// GILE 使用画面以外では上限チェックしない
			if (_coinLimit < 0) {
				ProcessBuyCoin();
			} else {
				// Example: with a total of 4000 and a limit of 5000, a price of 1000 gives 5000
				// and opens the parental consent dialog. A price of 1200 gives 5200 and shows the
				// limit dialog with the current total.
				if (_totalCoin + cell.Price <= _coinLimit) {
					ParentAgreeConfirmDlg.SetActive (true);
				}  else {
					CoinLimitExceedDlg.SetActive (true);
					TotalCoin.text = _totalCoin + "円";
				}
			}
		}
	}

	public void OnPressedBackButton() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_BACK_BUTTON), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	public void OnClickBirthdayInfo() {
		// Without a birthday, both this button and the buy button send the user to birthday
		// registration.
		if (string.IsNullOrEmpty (_userBirthday)) {
			LoadTargetControl.LoadTarget ("unity:BirthdayRegister");
		} else {
			BirthdayInfoLabel.text = _userBirthday;
			BirthdayInfoDlg.SetActive (true);
		}
	}

	public void OnCloseBirthdayInfo() {
		BirthdayInfoDlg.SetActive (false);
	}

	public void OnClickAgreementCommercial() {
		LoadTargetControl.LoadTarget ("webview:/shop/coin/commericial/");
	}

	public void OnClickAgreementFund() {
		LoadTargetControl.LoadTarget ("webview:/shop/coin/fund/");
	}

	// 保護者の同意を求めるダイアログの同意ボタンが押された場合。
	public void OnParentAgree() {
		ParentAgreeConfirmDlg.SetActive (false);
		// Consent leads to the same ProcessBuyCoin path as a purchase with no limit.
		ProcessBuyCoin ();
	}

	// 保護者の同意を求めるダイアログの拒否ボタンが押された場合。
	public void OnParentDisagree() {
		ParentAgreeConfirmDlg.SetActive (false);
	}

	// GILE上限を超えた場合表示されるダイアログのOKが押された場合
	public void OnCoinLimitDlgClose() {
		CoinLimitExceedDlg.SetActive (false);
	}

	// ギフトページに飛ぶ
	public void OnClickPresentPage() {
		LoadTargetControl.LoadTarget ("webview:/message/present/");
	}
}
