// Stands in for Prime31's Google Play billing plug-in: the store is there, but no payment is ever made, so nothing is bought.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased,
			Canceled,
			Refunded
		}

		public string productId;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;
		public string originalJson;
		public string signature;
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
		public string description;
	}

	/// <summary>
	/// Each request is answered on a later frame, as the store's answers come back: billing is
	/// supported, the inventory holds no purchases and no product details, every purchase fails
	/// unpaid and every consume fails, as nothing is owned.
	/// </summary>
	public static class GoogleIAB
	{
		const string NotPaid = "The payment was not made.";
		const int BillingError = 6;

		public static void init (string publicKey)
		{
			GoogleIABManager.Later (() => GoogleIABManager.RaiseBillingSupported ());
		}

		public static void setAutoVerifySignatures (bool shouldVerify)
		{
		}

		public static void queryInventory (string[] skus)
		{
			GoogleIABManager.Later (() => GoogleIABManager.RaiseQueryInventorySucceeded (new List<GooglePurchase> (), new List<GoogleSkuInfo> ()));
		}

		public static void purchaseProduct (string sku)
		{
			GoogleIABManager.Later (() => GoogleIABManager.RaisePurchaseFailed (NotPaid, BillingError));
		}

		public static void consumeProduct (string sku)
		{
			GoogleIABManager.Later (() => GoogleIABManager.RaiseConsumePurchaseFailed ("Item not owned: " + sku));
		}
	}

	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager instance;

		/// <summary>
		/// Stand-in only, for tests: reports a purchase as the store would after a bought product.
		/// </summary>
		public static void ReportPurchase (GooglePurchase purchase)
		{
			if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent (purchase.originalJson, purchase.signature);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent (purchase);
		}

		internal static void Later (Action answer)
		{
			if (instance == null) {
				var go = new GameObject ("GoogleIABManager");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<GoogleIABManager> ();
			}
			instance.StartCoroutine (Answer (answer));
		}

		static IEnumerator Answer (Action answer)
		{
			yield return null;
			answer ();
		}

		internal static void RaiseBillingSupported ()
		{
			if (billingSupportedEvent != null) billingSupportedEvent ();
		}

		internal static void RaiseQueryInventorySucceeded (List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfos)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent (purchases, skuInfos);
		}

		internal static void RaisePurchaseFailed (string error, int response)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent (error, response);
		}

		internal static void RaiseConsumePurchaseFailed (string error)
		{
			if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent (error);
		}
	}
}
