/*
 * Shows a Google Play purchase that is still pending, with its product description, price and
 * local purchase time, and offers two ways out. Continuing posts the receipt to the server's
 * checkPayment endpoint and consumes the product only when the response has checkStatus "0".
 * Cancelling consumes it at once without a server check. Activate must run first, since it stores
 * the purchase and loads the message list the handlers read. Every handler ends by loading the
 * "unity:Payment" scene.
 */
using UnityEngine;
using MiniJSON;
using Prime31;
using FenvaTo;
using FenvaTo.ServerRequest;
using System;
using System.Collections;
using System.Collections.Generic;

public class PendingPurchasePopup : MonoBehaviour {
	[SerializeField] private UILabel GPNumLabel;
    [SerializeField] private UILabel GPPriceLabel;
    [SerializeField] private UILabel PurchaseTimeLabel;

    [SerializeField] private GameObject Container;

    private PropertyList _msgList;
	private GooglePurchase _purchase;
	/// <summary>
	/// Activate the specified purchase and skuinfos.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	/// <param name="skuinfos">Skuinfos.</param>
	public void Activate(GooglePurchase purchase, List<GoogleSkuInfo> skuinfos) {
		gameObject.SetActive(true);
        GoogleSkuInfo target = null;
		_purchase = purchase;

		// When several SKUs share the product id, the last match wins; with no match, Activate
		// returns early, leaving the labels unchanged and _msgList not loaded.
		foreach (GoogleSkuInfo skuinfo in  skuinfos) {
			if (skuinfo.productId == purchase.productId) {
                target = skuinfo;
			}
		}

        if (target == null) {
            return;
        }

        GPNumLabel.text = target.description;
        GPPriceLabel.text = target.price;

        gameObject.SetActive(true);

        // purchaseTime counts milliseconds since the Unix epoch in UTC; for example, 90000 gives
        // the epoch plus 90 seconds, which is then shown in the device's local time.
        DateTime dt = new DateTime(1970,1,1,0,0,0, DateTimeKind.Utc);
        DateTime time = dt.AddMilliseconds(purchase.purchaseTime).ToLocalTime();
        PurchaseTimeLabel.text = time.ToString();

		_msgList = Resources.Load("message") as PropertyList;
	}

	/// <summary>
	/// Raises the continue buying event.
	/// </summary>
	public void OnContinueBuying() {
		// The form carries imsi, iccid and a json field shaped as
		// {"purchases":[{"purchase":…,"signature":…}]}.
		WWWForm _params = new WWWForm();
		_params.AddField("imsi", AndroidSystem.GetImsi());
		_params.AddField("iccid", AndroidSystem.GetIccid());

		IDictionary jsonData = new Dictionary<string, object>();
		IDictionary purchaseData = new Dictionary<string, object>();
		IList arrayList = new List<object>();
		// originalJson is parsed first, so the purchase is nested as a JSON object rather than as
		// an escaped string.
		purchaseData.Add("purchase", Json.Deserialize(_purchase.originalJson));
		purchaseData.Add("signature", _purchase.signature);
		arrayList.Add(purchaseData);
		jsonData["purchases"] = arrayList;
		_params.AddField("json", Json.Serialize(jsonData));
		GAWDebugGUI.CustomLog("post receipt for continuing buying:" + _purchase.originalJson + ":" + _purchase.signature);
        var request = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/gp/android/checkPayment",
            ResponseType.Text,
            0,
            30f,
            true);
		
        request.SuccessRequestEvent += this.OnReceiptCheckedOK;
        request.FailRequestEvent += this.OnReceiptCheckedFailed;
        request.TimeoutEvent += this.OnReceiptCheckedTimeout;
        StartCoroutine(request.Request(_params));

        // The button container is hidden while the check runs and is not shown again here.
        Container.gameObject.SetActive(false);
	}
	/// <summary>
	/// Raises the receipt checked failed event.
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="reason">Reason.</param>
	private void OnReceiptCheckedFailed(IServerRequest request, string reason)
	{
		Debug.LogError("[gp]OnReceiptCheckedFailed:" + reason);
		string msg = "error";
		// A failure does not consume the product; the player sees a generic error and returns to
		// Payment.
		AlertDialog dialog = AlertDialog.GetAlertDialog(_msgList["purchase_title"], msg, _msgList["close"], null);
		dialog.Show();
		
		LoadTargetControl.LoadTarget("unity:Payment", false, false, true);
	}
	/// <summary>
	/// Raises the receipt checked timeout event.
	/// </summary>
	/// <param name="request">Request.</param>
	private void OnReceiptCheckedTimeout(IServerRequest request) 
	{
		Debug.LogError("[gp]OnReceiptCheckedTimeout:");
		string msg = "error";
		AlertDialog dialog = AlertDialog.GetAlertDialog(_msgList["purchase_title"], msg, _msgList["close"], null);
		dialog.Show();
		
		LoadTargetControl.LoadTarget("unity:Payment", false, false, true);
	}
	/// <summary>
	/// Raises the receipt checked OK event.
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="responseDict">Response dict.</param>
	private void OnReceiptCheckedOK(ServerRequestJson request, IDictionary responseDict)
	{
		GAWDebugGUI.CustomLog("server response" + responseDict);
        IDictionary errorData = responseDict["error"] as IDictionary;
        if (errorData != null) {
            // The cast goes through long because MiniJSON parses whole numbers as long; unboxing
            // directly to int would throw.
            GAWDebugGUI.CustomLog("error" + (string)errorData["error_message"] + "  |  error_code" + (int)(long)errorData["error_code"]);
        }
        
		// Any checkStatus other than the string "0", including a missing one, shows a server error
		// and leaves the purchase unconsumed.
		if (responseDict["checkStatus"] == null
		    || responseDict["checkStatus"].ToString () != "0") 
		{
			Debug.LogError("[gp]server processing failed!");
			string msg = "サーバ側のエラーが発生しました。";
			AlertDialog dialog = AlertDialog.GetAlertDialog(_msgList["purchase_title"], msg, _msgList["close"], null);
			dialog.Show();
		} 
		else if (responseDict["checkStatus"].ToString () == "0") 
		{
			// The product is consumed only after the server has accepted the receipt.
			GoogleIAB.consumeProduct(_purchase.productId);
			AlertDialog dialog = AlertDialog.GetAlertDialog(_msgList["purchase_title"], _msgList["purchase_complete"], _msgList["close"], null);
			dialog.Show();
		}
		
		LoadTargetControl.LoadTarget("unity:Payment", false, false, true);
	}

	/// <summary>
	/// Raises the cancel buying event.
	/// </summary>
	public void OnCancelBuying() {
		// Consumes the product without any server check, then leaves.
		GoogleIAB.consumeProduct(_purchase.productId);
		LoadTargetControl.LoadTarget("unity:Payment", false, false, true);
	}
}
