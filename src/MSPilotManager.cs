/*
 * Shows the home screen's leader unit image and pilot portrait and cycles the pilot's speech
 * lines. SetDataFromJson reads the ids, the animation flag and the lines, then starts coroutines
 * that fetch each image through LoadTexture as an asset bundle. ShowPilot and HidePilot build
 * sequences that HomeSceneManager inserts into its own motions. OnPressPilotImage advances a press
 * counter that alternates between showing a line and hiding the speech window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Common;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.View;
using Holoville.HOTween;
using UnityEngine;
using Evmelio.Common;

public class MSPilotManager : BaseNGUIView {
    public UITexture msTexture;
    public UITexture pilotTexture;
    public UISprite pilotBg;
    [SerializeField]
    private UILabel pilotSerif;
    [SerializeField]
    private GameObject obPilotSerif;

    private long msID;
    private long pilotID;
    private IDictionary unitInfo;
    private IList units;
    private Sequence seq;
    /// <summary>
    /// Appended to on every SetDataFromJson call; nothing in this class clears it.
    /// </summary>
    private List<string> pilotSerifs = new List<string>();
    /// <summary>
    /// Press count; its value modulo the line count picks which line shows and when the window
    /// hides.
    /// </summary>
    private int onPressed = 0;
    /// <summary>
    /// Set true just before a hide step and reset to false by both sequence-end callbacks.
    /// </summary>
    private bool hidePilotSerifWindow = false;

    //アニメーション画像フラグ
    private int isAnimation2D;

    private Evmelio.Api.Unit.LeaderInfo _leaderInfo;

    public void SetDataFromJson(IDictionary unitInfo) {

        if (unitInfo != null) {

            this.unitInfo = unitInfo;

            // long.Parse throws if either id is missing or not numeric, so leader_info must carry
            // both.
            this.msID = long.Parse(unitInfo["unit_id"].ToString());
            this.pilotID = long.Parse(unitInfo["pilot_id"].ToString());

            // アニメーション画像フラグ
            if (unitInfo.Contains("is_animation_2d"))
            {
                this.isAnimation2D = int.Parse(unitInfo["is_animation_2d"].ToString());
            }



            // パイロット画像が存在しなかったら消す
            if (this.pilotBg != null) {
                // A pilot id of 0 means there is no pilot, so the portrait and its background are
                // turned off.
                this.pilotBg.gameObject.SetActive(this.pilotID != 0);
            }
            if (this.pilotTexture != null) {
                this.pilotTexture.gameObject.SetActive(this.pilotID != 0);
            }

            // 台詞が存在していたら記録
            if (unitInfo.Contains("pilot_serif")) {
                var serifs = unitInfo["pilot_serif"] as IList;

                if (serifs != null && serifs.Count != 0) {
                    this.obPilotSerif.gameObject.SetActive(true);

                    foreach (IDictionary serif in serifs) {
                        // Escaped "\n" text from the server becomes a real line break.
                        string part = serif.GetString("serif").ToString().Replace(@"\n", "\n");
                        pilotSerifs.Add(part);
                    }

                    // The first line is shown straight away; presses change it later.
                    this.pilotSerif.text = pilotSerifs[0];
                }
            }

            // Both image loads run as separate coroutines, so either may finish first.
            if (this.msTexture != null) {
                StartCoroutine(this.LoadMobilSuit());
            }
            if (this.pilotTexture != null) {
                StartCoroutine(this.LoadPilot());
            }

        }
    }

    protected override void OnDestroy() {

    }

    public override void UpdateView(object model_) {
    }

    public void OnPressPilotImage() {

        if (pilotSerifs.Count == 0) { return; }

        if (this.seq != null && !this.seq.isComplete) {
            this.seq.Kill();
        }

        this.onPressed++;

        if ((this.onPressed % (pilotSerifs.Count + 1)) == pilotSerifs.Count) {
            this.hidePilotSerifWindow = true;
            this.seq = this.ChangePilotSerifAnimation(hidePilotSerifWindow);
        } else {
            this.obPilotSerif.SetActive(true);
            this.seq = this.ChangePilotSerifAnimation(hidePilotSerifWindow);
        }

        this.seq.Play();
    }

    public void OnPressBackButton() {

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    /// <summary>
    /// Uses the .bytes path when is_animation_2d was non-zero, otherwise the .png path. The loop
    /// steps LoadTexture inline, but that method only starts the bundle request, so ShowMobilSuit
    /// runs once the request is sent, not when the image has arrived.
    /// </summary>
    private IEnumerator LoadMobilSuit() {
        IEnumerator loader;
        if (this.isAnimation2D != 0)
        {
            loader = this.LoadTexture(MSGifURL(this.msID.ToString()), this.msTexture);
        }
        else 
        {
            loader = this.LoadTexture(MSTextureURL(this.msID.ToString()), this.msTexture);
        }
        while (loader.MoveNext()) {
            yield return loader.Current;
        }

        this.ShowMobilSuit();
    }

    private IEnumerator LoadPilot() {
        // The pilot uses the gasha image path. As with the unit image, ShowPilot may play before
        // the texture is set.
        IEnumerator loader = this.LoadTexture(TextureURL(this.pilotID.ToString()), this.pilotTexture);
        while (loader.MoveNext()) {
            yield return loader.Current;
        }

        if (this.pilotBg != null) {
            this.ShowPilot().Play();
        }
    }

    /// <summary>
    /// Waits until Unity's cache system is ready before requesting the bundle. The first asset is
    /// used as a texture. If it is not a Texture2D but is a TextAsset, it goes to the
    /// AnimatedGifPlayer on the same object instead. Unload(false) frees the bundle but keeps the
    /// loaded assets in use. A failed request is only logged.
    /// </summary>
    private IEnumerator LoadTexture(string url, UITexture targetTexture) {
        while (!Caching.ready) {
            yield return null;
        }

        var req = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(BundleFileInfo.BundleType.Image, url, 1));
        req.SuccessRequestEvent += (request, response) => {

            var asset = response as AssetBundle;
            if (asset != null) {

                var objs = asset.LoadAllAssets();
                var texture2D = objs[0] as Texture2D;
                targetTexture.mainTexture = texture2D;
                if (targetTexture.mainTexture == null && objs[0] as TextAsset != null)
                {
                    OldMoatGames.AnimatedGifPlayer gifPlayer = targetTexture.GetComponent<OldMoatGames.AnimatedGifPlayer>();
                    gifPlayer.File = objs[0] as TextAsset;
                    gifPlayer.enabled = true;
                    gifPlayer.Init();
                    
                }
                targetTexture.MarkAsChanged();
                // Note: important
                asset.Unload(false);
                Destroy(asset);

            }
        };
        req.FailRequestEvent += (request, reason) => {
            Debug.Log("Error " + reason);
        };
        StartCoroutine(req.Request());
    }

    public void ShowMobilSuit() {
    }

    /// <summary>
    /// Resets the background to a flat strip and the portrait to transparent first, so it always
    /// plays from the collapsed state: 0.56 s of opening, then 0.1 s of fade-in.
    /// </summary>
    public Sequence ShowPilot() {
        this.pilotBg.transform.localScale = new Vector3(1f, 0.1f);
        this.pilotTexture.alpha = 0f;
        var seq = new Sequence();
        seq.Append(HOTween.To(this.pilotBg.transform, 0.56f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutQuint)));
        seq.Append(HOTween.To(this.pilotTexture, 0.1f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear)));
        return seq;
    }

    /// <summary>
    /// The speech window is turned off at once; then the portrait fades over 0.06 s and the
    /// background flattens over 0.3 s.
    /// </summary>
    public Sequence HidePilot() {
        this.obPilotSerif.gameObject.SetActive(false);

        var seq = new Sequence();
        seq.Append(HOTween.To(this.pilotTexture, 0.06f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)));
        seq.Append(HOTween.To(this.pilotBg.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 0f)).Ease(EaseType.EaseOutSine)));
        return seq;
    }

    /// <summary>
    /// Clears the text and collapses the window over 0.3 s. It then either reopens it over 0.56 s
    /// and fills in the next line, or ends by hiding the window.
    /// </summary>
    private Sequence ChangePilotSerifAnimation(bool hidePilotSerifWindow) {
        this.pilotSerif.text = string.Empty;

        var seq = new Sequence();
        seq.Append(HOTween.To(this.obPilotSerif.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 0)).Ease(EaseType.EaseOutSine)));
        if (!hidePilotSerifWindow) {
            seq.Append(HOTween.To(this.obPilotSerif.transform, 0.56f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutQuint)));
            seq.AppendCallback(this.ChangePilotSerif);
        } else {
            seq.AppendCallback(this.HidePilotSerif);
        }

        return seq;
    }

    /// <summary>
    /// Runs only after the window has reopened, so the new text appears on the fully opened window.
    /// </summary>
    private void ChangePilotSerif() {
        this.pilotSerif.text = pilotSerifs[onPressed % pilotSerifs.Count];
        this.hidePilotSerifWindow = false;
    }

    private void HidePilotSerif() {
        this.obPilotSerif.SetActive(false);
        this.hidePilotSerifWindow = false;
    }

    /// <summary>
    /// Home images are used for the unit and gasha images for the pilot; the .bytes variants hold
    /// animated images.
    /// </summary>
    public static string MSTextureURL(string unitId) {
        return "card/home/home_" + unitId + ".png";
    }

    public static string TextureURL(string unitId) {
        return "card/gasha/gasha_" + unitId + ".png";
    }

    public static string MSGifURL(string unitId)
    {
        return "card/home/home_" + unitId + ".bytes";
    }

    public static string GifURL(string unitId)
    {
        return "card/gasha/gasha_" + unitId + ".bytes";
    }
}
