/*
 * A popup that pages through tutorial images. On Awake it downloads each image as an asset bundle,
 * one after another, and fills textureDict keyed by file name. It then shows the first image along
 * with the shadow. Each tap slides the current image off to the left and reveals the next one. A
 * tap on the last image stores 1 under keyString in PlayerPrefs and destroys the popup.
 * tutorialTextureNames needs an entry for every index of tutorialTextures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using DG.Tweening;
using DG.Tweening.Core;
using Evmelio.Common;
using FenvaTo.ServerRequest;

public class LightTutorial : MonoBehaviour
{
	public UITexture[] tutorialTextures;
	public string[] tutorialTextureNames;
	public GameObject shadowGameobject;
	
	/// <summary>
	/// Index of the image on screen; it is reset to 0 when the textures are shown.
	/// </summary>
	protected int imageIndex = 0;
	protected int downCompletedCount = 0;

	protected string _middlePath;
	private readonly string MIDDLE_PATH = "tutorial/docktutorial/";
	protected string keyString;
	protected Vector3 bodyPos;
	
	protected Dictionary<string, Texture2D> textureDict
	= new Dictionary<string, Texture2D>();

	public string middlePath{
		set{
			_middlePath = value;
		}
	}

	public string KeyString {
		set{ keyString = value; }
	}

	protected virtual void Awake()
	{
		shadowGameobject.SetActive(false);
		StartCoroutine(LoadTutorialTextures());
	}
	
	public virtual void OnPressedTutorial()
	{
		// On the last image (imageIndex 2 of 3, for example), the stored flag stops
		// LightTutorialScript from showing this tutorial again.
		if(imageIndex >= tutorialTextures.Length - 1){
			PlayerPrefs.SetInt(keyString, 1);
			PlayerPrefs.Save();
			NGUITools.Destroy(gameObject);
		}
		else{
			SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON), AudioClipLoader.Instance);
			imageIndex++;
			tutorialTextures[imageIndex].gameObject.SetActive(true);
			var startPos = tutorialTextures[imageIndex - 1].transform.position;
			var tweenPos = tutorialTextures[imageIndex - 1].gameObject.AddComponent<TweenPosition>();
			tweenPos.from = startPos;
			// The outgoing image moves 1000 units left over 0.25 s and is hidden when the tween
			// ends; the next image is already active beneath it.
			tweenPos.to = new Vector3(startPos.x - 1000, startPos.y, startPos.z);
			tweenPos.duration = 0.25f;
			tweenPos.AddOnFinished(() => {
				tweenPos.gameObject.SetActive(false);
			});
			tweenPos.Play();
		}
	}

	protected virtual IEnumerator LoadTutorialTextures()
	{
		LoadingManager.Instance.Show(null, null, GameConfig.PREFAB_BASE_PATH + "HaroNowLoadingPrefab", false, true, 60);
		// Wait one frame so a path set right after instantiation is seen.
		yield return null;
		// Falls back to the dock tutorial folder when no path was given.
		var path = string.IsNullOrEmpty(_middlePath) ? MIDDLE_PATH : _middlePath;
		for(int i = 0; i < tutorialTextures.Length; i++){
			// Each download is awaited before the next one starts, so images load in order.
			yield return StartCoroutine(DownloadTutorialTexture(path, tutorialTextureNames[i]));
		}
		ShowTutorialTextures();
		shadowGameobject.SetActive(true);
		LoadingManager.Instance.Dismiss();
		yield return null;
	}
	
	protected virtual void ShowTutorialTextures()
	{
		imageIndex = 0;
		for(int i = 0; i < tutorialTextures.Length; i++){
			tutorialTextures[i].gameObject.SetActive(false);
			// A name whose download failed has no entry in textureDict, and this lookup throws
			// KeyNotFoundException.
			tutorialTextures[i].mainTexture = textureDict[tutorialTextureNames[i]];
			// Depth counts down. With 3 images, index 0 gets 2, index 1 gets 1 and index 2 gets 0,
			// so each image sits above the ones after it.
			tutorialTextures[i].GetComponent<UIWidget>().depth = tutorialTextures.Length - 1 - i;
		}
		tutorialTextures[0].gameObject.SetActive(true);
	}
	
	protected IEnumerator DownloadTutorialTexture(string middlePath, string fileName)
	{
		var req = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(BundleFileInfo.BundleType.Image, middlePath + fileName, 1));
		
		req.SuccessRequestEvent += (IServerRequest request, object response)=> {
			var ab = response as AssetBundle;
			var textures = ab.LoadAllAssets();
			var tmp = textures[0] as Texture2D;
			if(tmp != null){
				// Only the first asset in the bundle is used, and only when it is a Texture2D.
				textureDict[fileName] = tmp;
			}
		};
		// Failure and timeout both dismiss the loading overlay and show an error; a timeout passes
		// 408 with "Time out".
		req.FailRequestEvent += (IServerRequest request, string reason)=> {
			LoadingManager.Instance.Dismiss();
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		req.TimeoutEvent += (IServerRequest request) => {
			LoadingManager.Instance.Dismiss();
			ErrorManager.Instance.ShowError(408, "Time out");
		};

		yield return StartCoroutine(req.Request(null));
	}
}
