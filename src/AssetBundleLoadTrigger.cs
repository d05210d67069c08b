/*
 * On start, shows the loading overlay and loads each entry of targetURLs in turn through
 * AssetManager. Each returned texture goes onto the material at the same index in targetMaterials.
 * Each load waits until its callback fires or ten seconds pass. After the last entry, it invokes
 * onAssetBundleLoaded and dismisses the overlay. On destroy, it clears mainTexture on every target
 * material.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using Evmelio.Common;
using System.Collections.Generic;
using UnityEngine.UI;
using Gamelogic;

public class AssetBundleLoadTrigger : MonoBehaviour {
    /// <summary>
    /// Milliseconds, compared against Stopwatch.ElapsedMilliseconds, so 10000 is ten seconds per
    /// asset.
    /// </summary>
    const float TIMEOUT_LOAD_TEXTURE = 10000f;

    public UnityEvent onAssetBundleLoaded;
	[HideInInspector]
	public Material[] targetMaterials;
	[HideInInspector]
	public string[] targetURLs;
	[HideInInspector]
	public string[] defaultTexturePaths;
	/// <summary>
	/// Pairs the URL being loaded with its material, and advances after each URL whether it
	/// succeeded or timed out.
	/// </summary>
	int _currentIndex;
	bool _assetLoadDone;

    IEnumerator Start()
    {
        SingletonMonoBehaviour<LoadingManager>.Instance.Show();
        foreach (string assetPath in targetURLs)
        {
            _assetLoadDone = false;
            var wall = new System.Diagnostics.Stopwatch();
            wall.Reset();
            wall.Start();

            var coroutine = AssetManager.LoadCacheOrDownLoadObject(assetPath, AssetManager.AssetBundleNameToVersion(assetPath), null, OnAssetBundleLoaded);

            while (coroutine != null)
            {
                if (_assetLoadDone || wall.ElapsedMilliseconds >= TIMEOUT_LOAD_TEXTURE)
                {
                    break;
                }
                yield return null;
            }
            // Stops the load coroutine on the AssetManager instance after a finish or a timeout,
            // so a late callback cannot write to the next index.
            if (coroutine != null)
            {
                SingletonMonoBehaviour<AssetManager>.Instance.StopCoroutine(coroutine);
                coroutine = null;
            }
            _currentIndex++;
        }
        onAssetBundleLoaded.Invoke();
        SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
    }

	void OnDestroy()
	{
		foreach (Material material in targetMaterials)
		{
			material.mainTexture = null;
		}
	}

	void OnAssetBundleLoaded(object obj, ConnectResponceInfo info)
	{
		// A null result still marks the load done, so the wait loop ends without waiting for the
		// timeout.
		if (obj == null)
		{
			_assetLoadDone = true;
			return;
		}

		Texture texture = obj as Texture;
		
		if(texture != null)
		{
			targetMaterials[_currentIndex].mainTexture = texture;
		}
		
		_assetLoadDone = true;
	}
}
