/*
 * Shows mobile suit and pilot images on the UITexture children named MS and Pilot, using asset
 * bundles downloaded per URL. SetDataFromJson reads unit_id and pilot_id, clears the chosen
 * textures and starts a LoadTexture coroutine for each. LoadTexture waits while another load for
 * the same URL is tracked, downloads the bundle, caches its first asset and applies it.
 * requestDict tracks live requests, requestIEnumeratorDict tracks load coroutines, and
 * assetBundleDict keeps textures, all keyed by URL. StopRequest and StopAllRequests cancel entries
 * in the first two.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;

public class DockImage : MonoBehaviour
{
    public enum For
    {
        MS,
        PILOT,
        BOTH
    }

	private const string UNIT_NONE_ID = "unit_none";
	/// <summary>
	/// SetMSID and SetPilotID return this id for a missing key, and the load methods then only
	/// clear the texture.
	/// </summary>
	private const string EMPTY = "0";
	/// <summary>
	/// Holds in-flight bundle requests by URL. An entry is added when a download starts and removed
	/// by that request's success, fail or timeout handler.
	/// </summary>
	private Dictionary<string, BaseServerRequest> requestDict = new Dictionary<string, BaseServerRequest>();
	/// <summary>
	/// Holds load coroutines by URL. An entry marks the URL as busy for other LoadTexture calls and
	/// lets StopRequest stop that coroutine.
	/// </summary>
	private Dictionary<string, IEnumerator> requestIEnumeratorDict = new Dictionary<string, IEnumerator>();
	/// <summary>
	/// Holds downloaded textures by URL. Entries are kept for the life of the component, so later
	/// loads of the same URL read from here.
	/// </summary>
	private Dictionary<string, Texture2D> assetBundleDict = new Dictionary<string, Texture2D>();

	/// <summary>
	/// When the component is destroyed, every load coroutine is stopped and all tracked requests
	/// are disposed.
	/// </summary>
	void OnDestroy()
	{
		StopAllRequests();
	}
	
	public void SetDataFromJson(IDictionary dictInfo, GameObject obj, DockImage.For mspilotchk)
	{
		string msId = SetMSID(dictInfo);
		string pilotId = SetPilotID(dictInfo);
		UITexture MSTexturObj = SetMSTextureObject(obj);
		UITexture PilotTextureObj = SetPilotTextureObject(obj);

		// The side not chosen is left untouched. For example, For.MS keeps the current pilot
		// image.
		switch(mspilotchk)
		{
		case DockImage.For.BOTH :
			ClearPreviousTexture(MSTexturObj);
			ClearPreviousTexture(PilotTextureObj);
			LoadMSTextures(msId, MSTexturObj);
			LoadPilotTextures(pilotId, PilotTextureObj);
			break;
		case DockImage.For.MS :
			ClearPreviousTexture(MSTexturObj);
			LoadMSTextures(msId, MSTexturObj);
			break;
		case DockImage.For.PILOT :
			ClearPreviousTexture(PilotTextureObj);
			LoadPilotTextures(pilotId, PilotTextureObj);
			break;
		}
	}

	public void LoadMSTextures(string unitID, UITexture textureObject)
	{
		// An id of "0" leads to ClearPreviousTexture, which ignores a null texture object.
		if (!unitID.Equals(EMPTY) && textureObject != null)
		{
			// The load is skipped when the shown texture already has the name DockConfig gives for
			// this id, so the same MS is not fetched again.
			if (CheckItsNameEqualsTextureName(unitID, textureObject)) return;

			string url = DockConfig.MobileSuitTextureURL(unitID);
			// StartCoroutine runs LoadTexture up to its first yield before the URL is recorded
			// below.
			IEnumerator iEnume = LoadTexture(url, textureObject);
			StartCoroutine(iEnume);
			// Only the first coroutine for a URL is stored. A later one for the same URL waits in
			// LoadTexture until that entry is removed.
			if (!requestIEnumeratorDict.ContainsKey(url))
			{
				requestIEnumeratorDict[url] = iEnume;
			}
		}
		else
		{
			ClearPreviousTexture(textureObject);
		}
	}

	public void LoadPilotTextures(string pilotID, UITexture textureObject)
	{
		// Pilot loads do not make the same-name check that LoadMSTextures makes.
		if (!pilotID.Equals(EMPTY) && textureObject != null)
		{
			string url = DockConfig.PilotTextureURL(pilotID);
			IEnumerator iEnume = LoadTexture(url, textureObject);
			StartCoroutine(iEnume);
			if (!requestIEnumeratorDict.ContainsKey(url))
			{
				requestIEnumeratorDict[url] = iEnume;
			}
		}
		else
		{
			ClearPreviousTexture(textureObject);
		}
	}

	public void StopRequest(IDictionary info)
	{
		// The ids are turned into the same URLs the load methods use, so only loads for these ids
		// are affected.
		if (info["unit_id"] != null)
		{
			string url = DockConfig.MobileSuitTextureURL(info["unit_id"].ToString());
			if (requestDict.ContainsKey(url))
			{
				requestDict.Remove(url);
			}
			if (requestIEnumeratorDict.ContainsKey(url))
			{
				// Removing the entry also releases any LoadTexture still waiting on this URL.
				StopCoroutine(requestIEnumeratorDict[url]);
				requestIEnumeratorDict.Remove(url);
			}
		}
		if (info["pilot_id"] != null)
		{
			string url = DockConfig.PilotTextureURL(info["pilot_id"].ToString());
			if (requestDict.ContainsKey(url))
			{
				requestDict[url].Dispose();
				requestDict.Remove(url);
			}
			if (requestIEnumeratorDict.ContainsKey(url))
			{
				StopCoroutine(requestIEnumeratorDict[url]);
				requestIEnumeratorDict.Remove(url);
			}
		}
	}

	public void StopAllRequests()
	{
		// StopAllCoroutines ends every load. The loops below then dispose the tracked requests and
		// empty both maps.
		StopAllCoroutines();

		foreach (KeyValuePair<string, BaseServerRequest> e in requestDict)
		{
			e.Value.Dispose();
		}
		requestDict.Clear();
		
		foreach (KeyValuePair<string, IEnumerator> e in requestIEnumeratorDict)
		{
			StopCoroutine(e.Value);
		}
		requestIEnumeratorDict.Clear();
	}    

    // ====================================================================

	/// <summary>
	/// MSIDを設定する
	/// </summary>
	/// <param name="dictInfo">Dict info.</param>
	private string SetMSID(IDictionary dictInfo)
	{
		// A missing or null unit_id gives EMPTY. For example, a dictionary with only pilot_id 12
		// yields "0" for the MS and "12" for the pilot.
		string msId = null;
		if (dictInfo["unit_id"] == null)
		{
			msId = EMPTY;
		}
		else
		{
			msId = dictInfo["unit_id"].ToString();
		}
		return msId;
	}

	/// <summary>
	/// ピロットIDを設定する
	/// </summary>
	/// <param name="dictInfo">Dict info.</param>
	private string SetPilotID(IDictionary dictInfo)
	{
		string pilotId = null;
		if (dictInfo["pilot_id"] == null)
		{
			pilotId = EMPTY;
		}
		else
		{
			pilotId = dictInfo["pilot_id"].ToString();
		}
		return pilotId;
	}

	/// <summary>
	/// 画像を貼り付けるテクスチャオブジェクト
	/// </summary>
	/// <param name="obj">Object.</param>
	private UITexture SetMSTextureObject(GameObject obj)
	{
		UITexture textureObject = null;
		// Only a direct child named MS is searched. The result is null when the child or its
		// UITexture is missing.
		Transform transform = obj.transform.Find("MS");
		if (transform != null)
		{
			textureObject = transform.GetComponent<UITexture>();
		}
		return textureObject;
	}

	private UITexture SetPilotTextureObject(GameObject obj)
	{
		Transform transform = obj.transform.Find("Pilot");
		UITexture textureObject = null;
		if (transform != null)
		{
			textureObject = transform.GetComponent<UITexture>();
		}
		return textureObject;
	}

	/// <summary>
	/// テクスチャ名と画像のフォルダ名が一緒か否か
	/// </summary>
	/// <returns><c>true</c>, if they name same was set, <c>false</c> otherwise.</returns>
	private bool CheckItsNameEqualsTextureName(string unitID, UITexture textureObject)
	{
		string name = DockConfig.MSPilotTextureName(unitID);
		// Returns false when nothing is shown yet.
		if (textureObject != null && textureObject.mainTexture != null && textureObject.mainTexture.name.Equals(name))
		{
			// 同じ画像なら何もしない
			return true;
		}
		return false;
	}

	/// <summary>
	/// 前のテクスチャ情報を削除
	/// </summary>
	/// <param name="textureObject">Texture object.</param>
	private void ClearPreviousTexture(UITexture textureObject)
	{
		if (textureObject != null)
		{
			textureObject.mainTexture = null;
		}
	}

	/// <summary>
	/// 通信より確実に早いアセットバンドルからテクスチャを取得
	/// </summary>
	/// <returns>The texture from asset bundle.</returns>
	/// <param name="url">URL.</param>
	private Texture2D GetTextureFromAssetDict(string url)
	{
		if (assetBundleDict.ContainsKey(url))
		{
			// A URL that has not been downloaded gives null, which makes SetTextureToSprite return
			// false.
			return assetBundleDict[url] as Texture2D;
		}
		return null;
	}

	/// <summary>
	/// テクスチャを貼り付ける。
	/// テクスチャがなければfalseを返す.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="textureObject">Texture object.</param>
	private bool SetTextureToSprite(Texture2D texture, UITexture textureObject )
	{
		if (texture != null && textureObject != null)
		{
			textureObject.mainTexture = texture;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears the URL entry on success and on failure, which releases any LoadTexture waiting on
	/// the same URL.
	/// </summary>
	private IEnumerator SetTextureAndRemoveDict(string url, UITexture textureObject)
	{
		// A texture is applied only if DownloadTexture cached one. After a fail or timeout nothing
		// is cached, the texture stays cleared, and the URL is still released below.
		if (SetTextureToSprite(GetTextureFromAssetDict(url), textureObject))
		{
			if (requestIEnumeratorDict.ContainsKey(url))
			{
				requestIEnumeratorDict.Remove(url);
			}
			yield break;
		}
		requestIEnumeratorDict.Remove(url);
		
		yield return null;
	}

	private IEnumerator LoadTexture(string url, UITexture textureObject)
	{
		// Waits frame by frame while any coroutine for this URL is tracked. The first caller gets
		// past this check because its own entry is only added after its first yield.
		while (requestIEnumeratorDict.ContainsKey(url))
		{
			yield return null;
		}

		// The download always runs. The set step then reads whatever assetBundleDict holds for the
		// URL.
		yield return StartCoroutine(DownloadTexture(url));
		yield return StartCoroutine(SetTextureAndRemoveDict(url, textureObject));
	}

	private IEnumerator DownloadTexture(string url)
	{
		// Waits until Unity's cache is ready before creating the bundle request.
		while (!Caching.ready)
		{
			yield return null;
		}

		BundleFileRequest req = new BundleFileRequest (GameConfig.AssetHome, new BundleFileInfo (BundleFileInfo.BundleType.Image, url, 1));
		req.SuccessRequestEvent += delegate(IServerRequest request, object response)
		{
			if (requestDict.ContainsKey(url))
			{
				requestDict.Remove(url);
			}
			AssetBundle bundle = response as AssetBundle;
			if (bundle != null)
			{
				UnityEngine.Object[] assetList = bundle.LoadAllAssets();
				// Only the bundle's first asset is used. If it is not a Texture2D, null is stored
				// for the URL.
				Texture2D texture = assetList[0] as Texture2D;
				assetBundleDict[url] = texture;
			}
			else if (Debug.isDebugBuild)
			{
				Debug.LogError("Assetbundle is null! url = " + request.url);
			}
		};
		req.FailRequestEvent += delegate(IServerRequest request, string reason)
		{
			if (requestDict.ContainsKey(url))
			{
				requestDict.Remove(url);
			}
		};
		req.TimeoutEvent += delegate(IServerRequest request)
		{
			if (requestDict.ContainsKey(url))
			{
				requestDict.Remove(url);
			}
		};

		// The request is stored before it runs, so StopRequest and StopAllRequests can dispose it.
		// Each of the three handlers removes it again when it ends.
		IEnumerator requestIEnumerator = req.Request(null);
		requestDict[url] = req;
		yield return StartCoroutine(requestIEnumerator);
	}
}
