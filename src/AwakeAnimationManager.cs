/*
 * Drives the awakening animation scene. Awake starts downloading one model texture and one texture
 * per id in items. Update then polls until all of them exist and hands them to
 * AwakeAnimationSceneView to start playing. If loading is still incomplete after five seconds, it
 * leaves for the AwakeResult screen instead.
 */
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;
using System.Collections;
using UnityEngine;

public class AwakeAnimationManager : MonoBehaviour
{


	[UnityEngine.SerializeField]
	UITexture MSTex;
	[UnityEngine.SerializeField]
	AwakeAnimationSceneView SceneView;

	//　開始可能状態
	bool _isReady;
	public bool IsReady
	{
		get
		{
			return _isReady;
		}
	}
	float _elapsedTime;

	#region Texture Members
	//　モデルのテクスチャ
	Texture2D _msTex;
	//　アイテムのテクスチャ
	System.Collections.Generic.List<Texture2D> _itemTextureList = new System.Collections.Generic.List<Texture2D>();
	#endregion

	/// <summary>
	/// Being static, baseUnitId and items keep their last assigned values across scene loads; Awake
	/// reads them to decide what to fetch.
	/// </summary>
	public static string baseUnitId = "3359"; //初期値。
	public static int[] items = { 100, 101, 202 , 203};




	void Awake()
	{
		// 各種初期化
		SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
		StartCoroutine(LoadMSTexture(DockConfig.DetailTextureURL(baseUnitId)));
		for (int i = 0; i < items.Length; i++)
		{
			// One request per item id; each success appends its texture to _itemTextureList.
			StartCoroutine(LoadItemImageFromBundle(items[i]));

		}
		_isReady = false;
		_itemTextureList.Clear();
		// Builds one hidden item cell per id up front; textures are attached only once every
		// download has arrived.
		SceneView.SetItemLength(items.Length);
		_elapsedTime = 0f;
	}
	void init()
	{
	}
	void Update()
	{
		//　ローディング中は実行しない
		if (_isReady) {
			return;
		}
		//　テクスチャーが読みこみ中の場合は一定時間経過するまで待つ
		if (_msTex == null || _itemTextureList.Count != items.Length)
		{
			// Waits until the model texture and exactly items.Length item textures exist. A failed
			// item request leaves the count short, so this timeout is what ends the scene; for
			// example, with four items and one failure, OnBack runs after 5 s.
			_elapsedTime += Time.deltaTime;
			if (_elapsedTime > 5f)
			{
				OnBack();
				_elapsedTime = 0f;
			}
		}
		// テクスチャー読みこみ完了
		else
		{
			// Item textures are in the order their requests succeeded, which need not match the
			// order of items.
			SceneView.SetTexure(_msTex, _itemTextureList);
			SceneView.AnimationStart();
			// Setting _isReady stops further polling, so the animation is started once.
			_isReady = true;
		}
	}

	/**
	 *　アプリのModel画像をロードする
	 */
	private IEnumerator LoadMSTexture(string url)
	{
		while (!Caching.ready)
		{
			yield return null;
		}
		// Each coroutine first waits for Unity's cache system to be ready before issuing its
		// bundle request.
		BundleFileRequest req = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(BundleFileInfo.BundleType.Image, url, 1));
		req.SuccessRequestEvent += (IServerRequest request, System.Object response) =>
		{
			AssetBundle bundle = response as AssetBundle;
			if (bundle == null)
			{
				// A response that is not an AssetBundle leaves _msTex null, so Update keeps
				// waiting until the timeout.
				_msTex = null;
				return;
			}

			// The first asset in the bundle is taken as the model texture; Unload(false) then
			// frees the bundle while keeping the loaded texture alive.
			Object[] assets = bundle.LoadAllAssets();
			// Building textures
			Texture2D newTexture = assets[0] as Texture2D;
			_msTex = newTexture;
			bundle.Unload(false);
			Object.Destroy(bundle);
		};
		req.FailRequestEvent += (IServerRequest request, string reason) =>
		{
			Debug.Log("Error " + reason);
		};
		StartCoroutine(req.Request());
	}

	/**
	 * アプリのアイテム画像をロードする
	 */
	private IEnumerator LoadItemImageFromBundle(int itemId)
	{
		while (!Caching.ready)
		{
			yield return null;
		}

		string home = "card/item/";
		// Example: item 101 gives /img_cyredex/ + IMG_VER + card/item/0101.png; the 0000 format
		// pads to at least four digits.
		string filePath = "/img_cyredex/" + GameConfig.IMG_VER + home + string.Format("{0:0000}.png", itemId);


		BaseServerRequest req = ServerRequest.Create(GameConfig.ServerDomain + filePath, ResponseType.Texture);

		req.SuccessRequestEvent += (IServerRequest request, System.Object response) =>
		{
			Texture2D texture = response as Texture2D;
			if (texture != null)
			{
				_itemTextureList.Add(texture);
			}
		};
		// Failures are ignored here; the missing texture is handled by the timeout in Update.
		req.FailRequestEvent += (IServerRequest request, string reason) =>
		{
		};
		StartCoroutine(req.Request());
	}

	public void OnBack()
	{
		// Opens the AwakeResult screen; this is used both for the load timeout and when the motion
		// ends.
		LoadTargetControl.LoadTarget("unity:AwakeResult", false, true, true);//次の戻るがAwakeSceneに戻るボタンとする。
	}

}
