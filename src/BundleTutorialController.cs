/*
 * Tutorial that loads its page images from the asset bundle "resources_tutorials_rebuild" while
 * the loading overlay is shown. It creates one UITexture child from pfTexture per texture and
 * shows the first page. Each press slides the current page 1000 units left and reveals the next
 * one. A press on the last page stores 1 under keyString in PlayerPrefs and destroys the tutorial
 * object. imageIndex, tutorialTextures, keyString and shadowGameobject come from LightTutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Evmelio.Common;
using Holoville.HOTween;
using System.Linq;
using UnityEngine.SceneManagement;

public class BundleTutorialController : LightTutorial
{
    //-----------------------------------
    //定数および
    //メンバ変数
    //-----------------------------------
    //プレハブ関連
    public GameObject pfTexture;

    //-----------------------------------
    //処理プログラム
    //-----------------------------------
    protected override void Awake()
    {
        // The shadow stays hidden until the textures are loaded and placed.
        shadowGameobject.SetActive(false);
    }

    protected new void Start()
    {
        StartCoroutine(LoadTutorialTextures());
    }

    // タッチしたとき何かアクションをするか
    public override void OnPressedTutorial()
    {
        // With three pages, presses at index 0 and 1 advance, and the press at index 2 finishes
        // the tutorial.
        if (imageIndex >= tutorialTextures.Length - 1)
        {
            PlayerPrefs.SetInt(keyString, 1);
            PlayerPrefs.Save();
            NGUITools.Destroy(gameObject);
            return;
        }

        //SE
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        // 次の画像へ
        imageIndex++;
        // The next page is activated before the tween starts, so it already sits under the sliding
        // page.
        tutorialTextures[imageIndex].gameObject.SetActive(true);
        // 画像をアニメーション
        Vector3 nowPos = tutorialTextures[imageIndex - 1].transform.position;
		
		// Each press adds a new TweenPosition that moves the previous page 1000 units left in 0.25
		// s and then deactivates it.
		TweenPosition tweenPos = tutorialTextures[imageIndex - 1].gameObject.AddComponent<TweenPosition>();
		tweenPos.from = nowPos;
		tweenPos.to = new Vector3(nowPos.x - 1000f, nowPos.y, nowPos.z);
		tweenPos.duration = 0.25f;
		tweenPos.AddOnFinished(delegate { tweenPos.gameObject.SetActive(false);	} );
		tweenPos.Play();
        
    }

    // 画像を読み込んでからUIに配置するまで以外はここをいじる
    protected override IEnumerator LoadTutorialTextures()
    {
        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show ();
        AssetBundle bundle = null;
        yield return StartCoroutine(AssetManager.Load("resources_tutorials_rebuild", (_www, _str) =>
        {
            // The bundle is kept only when the request has no error, and the request is disposed
            // on both paths.
            if (string.IsNullOrEmpty(_www.error))
            {
                bundle = _www.assetBundle;
            }
            else
            {
            	Debug.LogError ("www_.error: " + _www.error);
            }
            _www.Dispose();
        }));

        if (bundle != null)
        {
            //画像を読み込む
            AssetBundleRequest abreq = bundle.LoadAllAssetsAsync(typeof(Texture2D));
            yield return abreq;
            int cnt = 0;
            Object[] assets = abreq.allAssets;
            tutorialTextures = new UITexture[assets.Length];
            // Unload(false) frees the bundle but keeps the textures already loaded from it.
            bundle.Unload(false);
            bundle = null;

            foreach (Object asset in assets)
            {
                GameObject g = NGUITools.AddChild(gameObject, pfTexture);
                var tex = g.GetComponent<UITexture>();
                // This depth is replaced in ShowTutorialTextures.
                tex.depth = 100 - cnt;
                tutorialTextures[cnt] = tex;
                tex.mainTexture = asset as Texture2D;
                cnt++;
                // Waits one frame per page created.
                yield return null;
            }

            //NGUIにはWaitUntilの機能がないようので仕方なく
            ShowTutorialTextures();

            shadowGameobject.SetActive(true);
        }
        else
        {
            Debug.Log("LoadTutorialTextures: asset bundle is null.");
        }

        // The overlay is dismissed whether or not the bundle loaded.
        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss ();
    }

    protected override void ShowTutorialTextures()
    {
        imageIndex = 0;
        for (int i = 0; i < tutorialTextures.Length; i++)
        {
            tutorialTextures[i].gameObject.SetActive(false);
            // Earlier pages get higher depth so they draw on top; with three pages, the depths are
            // 2, 1 and 0.
            tutorialTextures[i].GetComponent<UIWidget>().depth = tutorialTextures.Length - 1 - i;
        }

        tutorialTextures[0].gameObject.SetActive(true);

    }
}
