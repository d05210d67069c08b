/*
 * Loads the base and material unit images as asset bundles, then lets the mix animation run. Awake
 * reads static fields set beforehand and chains two loads, so the material load starts only from
 * the base load's success or failure handler. Each finished load increments loadEndCount, and its
 * setter enables the animator once the count reaches two. The last load has no callback and sets
 * the animator's "index" instead: 1 for mobile-suit images, 3 for pilot images. Update acts as a
 * five-second timeout after both loads end, unless both done flags are set.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Evmelio;
using Evmelio.Common;
using Evmelio.Tutorial;
using FenvaTo;
using FenvaTo.ServerRequest;

/// <summary>
/// Mix animation manager.
/// </summary>
public class MixAnimationManager : MonoBehaviour
{
	/// <summary>
	/// Awake starts loads only when this is true; otherwise loadEndCount stays 0 and Update never
	/// reaches its timeout.
	/// </summary>
	public static bool isValid;
	/// <summary>
	/// Chooses mobile-suit or pilot images when there is no tutorial mix response; any other value
	/// loads nothing.
	/// </summary>
	public static DockConfig.MixType mixType;

	public static string baseUnitId;
	public static string materialUnitId;

	/// <summary>
	/// The base ms container.
	/// </summary>
	public GameObject baseMsContainer;
	/// <summary>
	/// The material ms container.
	/// </summary>
	public GameObject materialMsContainer;

	/// <summary>
	/// The base pilot container.
	/// </summary>
	public GameObject basePilotContainer;
	
	/// <summary>
	/// The material pilot container.
	/// </summary>
	public GameObject materialPilotContainer;
	
	/// <summary>
	/// The animator.
	/// </summary>
	public Animator animator;

	/// <summary>
	/// Seconds counted by Update, only after both loads have ended.
	/// </summary>
	protected float _elapsedTime = 0.0f;
	/// <summary>
	/// Set by a successful image load or by the timeout; Update stops once both flags are true.
	/// </summary>
	protected bool _isMSAssetDone = false;
	protected bool _isPilotAssetDone = false;

	/// <summary>
	/// Counts finished loads, successful or failed.
	/// </summary>
	private int _loadEndCount = 0;
	private int loadEndCount
	{
		get
		{
			return _loadEndCount;
		}
		set
		{
			// The threshold 2 matches the two chained loads, so the animator stays disabled until
			// both end.
			if (value >= 2)
			{
				animator.enabled = true;
			}
			_loadEndCount = value;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (_isMSAssetDone && _isPilotAssetDone)
		{
			return;
		}
		if (loadEndCount < 2)
		{
			return;
		}

		_elapsedTime += Time.deltaTime;

		// At 60 fps this is about 300 frames after the second load ends.
		if (_elapsedTime > 5.0f)
		{
			string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			if (TutorialNewManager.MixResultResponse == null)
			{
				LoadTargetControl.LoadTarget("unity:DockMixResult", false, true, true);
			}
			// Setting both flags makes Update return at its first check from now on, so the
			// timeout acts once.
			_isMSAssetDone = true;
			_isPilotAssetDone = true;
		}
	}

	[Serializable]
	public class ErrorData
	{
		public int error_code;
		public string error_message;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Goes through the setter; 0 is below the threshold, so the animator is left as it is.
		loadEndCount = 0;
		_isMSAssetDone = false;
		_isPilotAssetDone = false;
		SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();

		if (isValid)
		{
			// Tutorial path: the material load uses LoadTutorialMaterial, which requests a Texture
			// bundle type and takes the unit id itself as the URL.
			if (TutorialNewManager.MixResultResponse != null)
			{
				IDictionary result = TutorialNewManager.MixResultResponse;
				// The lambda starts the second load only after the first has ended; that second
				// load gets a null callback, so it sets the animator index.
				StartCoroutine(LoadMSTexture(DockConfig.DetailTextureURL(baseUnitId),
					baseMsContainer, "BaseMsImage", () =>
				{
						// Load Material MS Image.
					StartCoroutine(LoadTutorialMaterial(materialUnitId,
						materialMsContainer, "MaterialMsIMage", null));
				}));
			}
			else
			if (mixType.Equals(DockConfig.MixType.MIX_TYPE_MS))
			{
				// Base uses the detail texture URL and material the mobile-suit texture URL.
				StartCoroutine(LoadMSTexture(DockConfig.DetailTextureURL(baseUnitId),
					baseMsContainer, "BaseMsImage", () =>
				                             {
					// Load Material MS Image.
					StartCoroutine(LoadMSTexture(DockConfig.MobileSuitTextureURL(materialUnitId),
						materialMsContainer, "MaterialMsIMage", null));
				}));
			}
			else if (mixType.Equals(DockConfig.MixType.MIX_TYPE_PILOT))
			{
				// Both pilot images use the pilot detail URL.
				StartCoroutine(LoadPRTexture(DockConfig.PilotDetailTextureURL(baseUnitId),
					basePilotContainer, "BasePlImage", () =>
				                             {
					StartCoroutine(LoadPRTexture(DockConfig.PilotDetailTextureURL(materialUnitId),
						materialPilotContainer, "MaterialPlIMage", null));
				}));
			}
		}
	}
	
	/// <summary>
	/// Loads the texture.
	/// </summary>
	/// <returns>The enumerator.</returns>
	/// <param name="url">URL.</param>
	/// <param name="obj">Object.</param>
	private IEnumerator LoadTutorialMaterial(string url, GameObject obj, string textureName, Action callback)
	{
		// Checks once per frame until Unity's cache is ready, then builds the request.
		while (!Caching.ready)
		{
			yield return null;
		}
		BundleFileRequest req = new BundleFileRequest(GameConfig.AssetHome,
		                                              new BundleFileInfo(BundleFileInfo.BundleType.Texture, url, 1));
		req.SuccessRequestEvent += (request, response) => {
			AssetBundle bundleTex = response as AssetBundle;
			// Counted before the null check, so a null bundle still counts toward the two loads,
			// and on that path the callback or index still runs.
			loadEndCount++;
			if (bundleTex != null)
			{
				// Only the first asset in the bundle is used as the texture.
				Texture2D tex2D = bundleTex.LoadAllAssets() [0] as Texture2D;
				obj.transform.Find(textureName).GetComponent<UITexture>().mainTexture = tex2D;
				
				// Unload(false) releases the bundle but keeps the loaded texture on the UITexture.
				bundleTex.Unload(false);
				Destroy(bundleTex);
				if (callback != null)
				{
					callback();
				}
				else
				{
					animator.SetInteger("index", 1);
				}
			}
			else
			{
				// Even with a null bundle the callback or index still runs, so the chain and
				// animation continue.
				Debug.LogError("Error asset budle != null is false url: " + url);
				if (callback != null)
				{
					callback();
				}
				else
				{
					animator.SetInteger("index", 1);
				}
			}
		};
		req.FailRequestEvent += (request, reason) => {
			Debug.LogError("Error " + reason);
			loadEndCount++;
			if (callback != null)
			{
				callback();
			}
			else
			{
				animator.SetInteger("index", 1);
			}
		};
		// The request runs as its own coroutine; the handlers fire later, after this method has
		// finished.
		StartCoroutine(req.Request(null));
	}
	/// <summary>
	/// Loads the texture.
	/// </summary>
	/// <returns>The enumerator.</returns>
	/// <param name="url">URL.</param>
	/// <param name="obj">Object.</param>
	private IEnumerator LoadMSTexture(string url, GameObject obj, string textureName, Action callback)
	{
		while (!Caching.ready)
		{
			yield return null;
		}
		BundleFileRequest req = new BundleFileRequest(GameConfig.AssetHome,
			new BundleFileInfo(BundleFileInfo.BundleType.Image, url, 1));
		req.SuccessRequestEvent += (request, response) => {
			AssetBundle bundleTex = response as AssetBundle;
			loadEndCount++;
			if (bundleTex != null)
			{
				Texture2D tex2D = bundleTex.LoadAllAssets() [0] as Texture2D;
				obj.transform.Find(textureName).GetComponent<UITexture>().mainTexture = tex2D;

				bundleTex.Unload(false);
				_isMSAssetDone = true;
			}
			else
			{
				// A null bundle clears the image and leaves _isMSAssetDone false; the callback
				// below then runs for both outcomes.
				obj.transform.Find(textureName).GetComponent<UITexture>().mainTexture = null;
			}
			if (callback != null)
			{
				callback();
			}
			else
			{
				animator.SetInteger("index", 1);
			}
		};
		req.FailRequestEvent += (request, reason) => {
			Debug.Log("Error " + reason);
			loadEndCount++;
			if (callback != null)
			{
				callback();
			}
			else
			{
				animator.SetInteger("index", 1);
			}
		};
		StartCoroutine(req.Request(null));
	}
	
	/// <summary>
	/// Loads the pilot texture.
	/// </summary>
	/// <returns>An IE num.</returns>
	/// <param name="url">URL.</param>
	/// <param name="obj">Object.</param>
	private IEnumerator LoadPRTexture(string url, GameObject obj, string textureName, Action callback)
	{
		while (!Caching.ready)
		{
			yield return null;
		}
		BundleFileRequest req = new BundleFileRequest(GameConfig.AssetHome,
			new BundleFileInfo(BundleFileInfo.BundleType.Image, url, 1));
		req.SuccessRequestEvent += (request, response) => {
			loadEndCount++;
			AssetBundle bundleTex = response as AssetBundle;
			if (bundleTex != null)
			{
				Texture2D tex2D = bundleTex.LoadAllAssets() [0] as Texture2D;
				// A missing child skips the assignment, but the bundle is still unloaded and the
				// done flag set.
				if (obj.transform.Find(textureName))
				{
					obj.transform.Find(textureName).GetComponent<UITexture>().mainTexture = tex2D;
				}
				bundleTex.Unload(false);
				_isPilotAssetDone = true;
			}
			if (callback != null)
			{
				callback();
			}
			else
			{
				// The final pilot load sets index 3 rather than 1.
				animator.SetInteger("index", 3);
			}
		};
		// Failure leaves the done flags unset, so Update's timeout can still load the result
		// scene.
		req.FailRequestEvent += (request, reason) => {
			Debug.Log("Error " + reason);
			loadEndCount++;
			if (callback != null)
			{
				callback();
			}
			else
			{
				animator.SetInteger("index", 3);
			}
		};
		StartCoroutine(req.Request(null));
	}
}
