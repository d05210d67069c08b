/*
 * Does the same sequential loading as the texture trigger, but for NGUI atlases, with a
 * five-second limit per URL. Each loaded GameObject carrying a UIAtlas becomes the atlas of every
 * sprite in the UISpriteList at the matching index of targets. A null result is logged as a
 * warning. Callbacks end each wait, and after all URLs it invokes onAssetBundleLoaded and
 * dismisses the loading overlay. On destroy, it sets every target sprite's atlas to null.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using Evmelio.Common;

public class AssetBundleNGUIAtlasLoadTrigger : MonoBehaviour {
    const float TIMEOUT_LOAD_ATLAS = 5000f;

    public UnityEvent onAssetBundleLoaded;
	[HideInInspector]
	public UISpriteList[] targets;
	[HideInInspector]
	public string[] targetURLs;
	[HideInInspector]
	public string[] defaultPaths;
	int _currentIndex;
	bool _assetLoadDone;

    IEnumerator Start()
    {
        SingletonMonoBehaviour<LoadingManager>.Instance.Show();
        var wall = new System.Diagnostics.Stopwatch();
        foreach (string assetPath in targetURLs)
        {
            _assetLoadDone = false;
            wall.Reset();
            wall.Start();

            var coroutine = AssetManager.LoadCacheOrDownLoadObject(assetPath, AssetManager.AssetBundleNameToVersion(assetPath), null, OnAssetBundleLoaded);

            // Waits frame by frame until the callback fires, five seconds pass, or no coroutine
            // was returned.
            while (coroutine != null && !_assetLoadDone && wall.ElapsedMilliseconds < TIMEOUT_LOAD_ATLAS)
            {
                yield return null;
            }
            if (coroutine != null)
            {
                SingletonMonoBehaviour<AssetManager>.Instance.StopCoroutine(coroutine);
            }
            // Advances on success and on timeout alike, keeping targets aligned with targetURLs.
            _currentIndex++;
        }
        onAssetBundleLoaded.Invoke();
        SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
    }

	void OnDestroy()
	{
		foreach (UISpriteList spriteList in targets)
		{
			foreach (UISprite sprite in spriteList.list)
			{
				sprite.atlas = null;
			}
		}
	}

	void OnAssetBundleLoaded(object obj, ConnectResponceInfo info)
	{
		if (obj == null)
		{
			Debug.LogWarning("OnAssetBundleLoaded: obj is null.");
		}
		else
		{
			GameObject atlasObject = obj as GameObject;
			// The loaded object must be a GameObject with a UIAtlas component, or no sprite is
			// changed.
			UIAtlas atlas = (atlasObject != null) ? atlasObject.GetComponent<UIAtlas>() : null;
			if (atlasObject != null && atlas != null)
			{
				foreach (UISprite sprite in targets[_currentIndex].list)
				{
					sprite.atlas = atlas;
				}
			}
		}

		_assetLoadDone = true;
	}

	/// <summary>
	/// Wraps a sprite array so the inspector can store one array per URL, because Unity does not
	/// serialize nested arrays.
	/// </summary>
	[System.Serializable]
	public class UISpriteList
	{
		public UISprite[] list;

		public UISprite this[int index]
		{
			get { return list[index]; }
			set { list[index] = value; }
		}
	}
}
