/*
 * Runs the special login bonus screen. It fetches bonus JSON from the server, or, in a debug build
 * with isStandAlone set, loads a bundled dummy file chosen by dummyNum. The text is parsed through
 * SpecialLoginBonusData, and then one icon download starts per bonus sheet entry. Downloaded
 * textures land in itemTextureDic, keyed by item id, and Update keeps applying them to the stamp
 * sheet, today's box and the special box until each holder has a texture. SetTalkWindow shows the
 * next navigator line on each call and leaves for the next scene once the lines are used up.
 * Invalid data, failed requests and server error codes all end in GoNextScene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;

public class SpecialLoginBonusScript : MonoBehaviour
{
		/// <summary>
		/// Render exec only Dummy JSON Data.
		/// </summary>
		public bool isStandAlone;

    /// <summary>
    /// Dummy data number.
    /// </summary>
	public int dummyNum = 3;

		/// <summary>
		/// SetItemImageSheet moves this object under the sheet box that matches today's stamp
		/// position.
		/// </summary>
		public GameObject haroObject;

    /// <summary>
    /// Item box group 1.
    /// </summary>
    public GameObject spItemBoxGroup1;
    /// <summary>
    /// Item box group 2.
    /// </summary>
    public GameObject spItemBoxGroup2;
    /// <summary>
    /// Today item box.
    /// </summary>
    public GameObject spItemBoxTodayGet;
    /// <summary>
    /// Special item box.
    /// </summary>
    public GameObject spItemBoxSpecial;
    
    /// <summary>
    /// Special item box count down.
    /// </summary>
    public GameObject textCountDown;
    /// <summary>
    /// Talk window.
    /// </summary>
    public GameObject talkWindow;

    /// <summary>
    /// Blackout background.
    /// </summary>
    public GameObject blackoutBG;
    
    /// <summary>
    /// Deserialized JSON data managed class.
    /// </summary>
    private SpecialLoginBonusData specialLoginBonusData = new SpecialLoginBonusData();
    /// <summary>
    /// Item textures manage.
    /// </summary>
    private Dictionary<string, object> itemTextureDic = new Dictionary<string, object>();
    /// <summary>
    /// The talk number.
    /// </summary>
    private int talkNum;

	/// <summary>
	/// Value sent to the Animator's integer parameter index; motionEnd raises it by one on each
	/// call.
	/// </summary>
	private int index = 1;
	/// <summary>
	/// Once index passes this value, motionEnd no longer updates the Animator.
	/// </summary>
	private int lastIndex = 3;

    void Start()
    {
        //スタンドアロン判定
        if (Debug.isDebugBuild && isStandAlone == true)
        {
            string filePath = string.Empty;
            // dummyNum values other than 3, 7, 9 and 14 fall back to the _3 file.
            switch (dummyNum) {
            case 3:
                filePath = "SpecialLoginBonusDummyJSON_3";
                break;
            case 7:
                filePath = "SpecialLoginBonusDummyJSON_7";
                break;
            case 9:
                filePath = "SpecialLoginBonusDummyJSON_9";
                break;
            case 14:
                filePath = "SpecialLoginBonusDummyJSON_14";
                break;
            default:
                filePath = "SpecialLoginBonusDummyJSON_3";
                break;
            }
            
            // Standalone mode skips the server request and the error-code check; the dummy text
            // goes straight to parsing, icon loading and the first talk line.
            UnityEngine.Object loadObject = Resources.Load("Dummy/LoginBonus/"+filePath, typeof(TextAsset));
            TextAsset jsonData = (TextAsset)loadObject;

            //JSONデータを対応するクラスインスタンスに格納
            specialLoginBonusData.SetJson(jsonData.text);

            //テクスチャの設置
            MakeItemIcon ();
            //トーク画面処理
            SetTalkWindow();
        }
        else
        {
            // Non-debug builds always take this path, whatever isStandAlone says.
            GetSpecialLoginBonus();
        }
    }
    void Update()
    {
        // itemTextureDic stays empty when parsing stopped at validation, because bonusSheet is
        // then null and no download starts, so these setters only run on parsed data. Each setter
        // skips holders that already have a texture.
        if (itemTextureDic.Count > 0)
        {
            //テクスチャの設置
            SetItemImageSheet();
            SetItemImageTodayGet();
            SetItemImageSpecial();
        }
    }

	/// <summary>
	/// Called by SpecialLoginBonusSubController and by SetTalkWindow. With index starting at 1 and
	/// lastIndex at 3, only the first two calls reach the Animator, setting index to 2 and then to
	/// 3.
	/// </summary>
	public void motionEnd() {
		index++;
		if(index <= lastIndex) {
			Animator animator = GameObject.Find("LbSpUI Root/LbSpStage").GetComponent<Animator>();
			animator.SetInteger("index", index);
		}
	}
    
    private void SetItemImageSheet()
    {
        //アイテム一覧に格納されているアイテム独自のidから、
        //アイテムのテクスチャをダウンロードして設置
        if (specialLoginBonusData.data.bonusSheet.Length > 0)
        {
            for (int i = 1; i <= specialLoginBonusData.data.bonusSheet.Length; i++)
            {
                // Picks the page of seven entries that holds the current stamp. For stampIndex 9
                // the base is 7, so only i from 8 to 14 (sheet entries 7 to 13) are drawn.
                int stampIndexBase = (specialLoginBonusData.data.stampIndex / 7) * 7;
                if (stampIndexBase < i && i <= stampIndexBase + 7)
                {
                    // Maps the position to box 1 to 7 on the page; for example, i 8 gives 1, and i
                    // 14 gives 0, which becomes 7.
                    int itemNum = i % 7;
                    if (itemNum == 0) {itemNum = 7;}
                    string itemObjectName = "LbSpItemBox" + itemNum.ToString();
                    Transform iconHolder;
                    // Boxes 1 to 4 live under group 1 and boxes 5 to 7 under group 2; the box is
                    // set to opaque white.
                    if (itemNum < 5)
                    {
                        spItemBoxGroup1.transform.Find(itemObjectName).GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                        iconHolder = spItemBoxGroup1.transform.Find(itemObjectName + "/IconHolder");
                    }
                    else
                    {
                        spItemBoxGroup2.transform.Find(itemObjectName).GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                        iconHolder = spItemBoxGroup2.transform.Find(itemObjectName + "/IconHolder");
                    }

                    if (specialLoginBonusData.data.bonusSheet[i - 1].isHighlight == true)
                    {
                        //レアアイテムの場合、枠を光らせる
                        iconHolder.parent.Find("isRareFrame").gameObject.SetActive(true);
                    }

                    //アイテム画像をセット
                    if (iconHolder.GetComponent<UITexture>().mainTexture != null)
                    {
                        //アイコンセットされていればここでディスパッチ
                        continue;
                    }
                    //テクスチャセット
                    iconHolder.GetComponent<UITexture>().mainTexture = LoadItemImage(specialLoginBonusData.data.bonusSheet[i - 1].id);

                    //アイテム個数をセット
                    int count = specialLoginBonusData.data.bonusSheet[i - 1].count;
                    // Until this item's texture has arrived, mainTexture stays null, so this block
                    // runs again on each frame and reapplies the count and the stamp marks.
                    this.SetItemCount(iconHolder, count, "sheet");

                    //受け取り済みアイテムの場合、受け取り済みアイテムスプライトを表示する
                    if (specialLoginBonusData.data.stampIndex % 7 == itemNum - 1)
                    {
						// The box at today's position gets haroObject, reset to unit scale and
						// centred in it. For example, stampIndex 9 gives 9 % 7 = 2, which puts it
						// on box 3.
						haroObject.transform.SetParent(iconHolder.parent);
						haroObject.transform.localScale = new Vector3(1f, 1f);
						haroObject.transform.localPosition = new Vector3(0f, 0f);
                    }
                    else if (specialLoginBonusData.data.stampIndex % 7 >= itemNum - 1)
                    {
                        // Boxes before today's position on the page get the received mark; for
                        // stampIndex 9 these are boxes 1 and 2.
                        iconHolder.parent.Find("GotItemsIcon").gameObject.SetActive(true);
                    }
                    
                }
            }
        }
    }
    private void SetItemImageTodayGet()
    {
        //当日の取得アイテムに合致するアイテムのidから、
        //アイテムのテクスチャをダウンロードして設置
        if (specialLoginBonusData.data.bonusDetail.Length > 0)
        {
            Transform iconHolder = spItemBoxTodayGet.transform.Find("ItemIconHolder");
            if (iconHolder)
            {
                if (iconHolder.GetComponent<UITexture>().mainTexture != null)
                {
                    //アイコンセットされていればここでディスパッチ
                    return;
                }

                // The icon and rare frame come from bonusSheet at index stampIndex, while the
                // count comes from bonusDetail[0].
                int stampIndex = specialLoginBonusData.data.stampIndex;

                //テクスチャセット
                iconHolder.GetComponent<UITexture>().mainTexture = LoadItemImage(specialLoginBonusData.data.bonusSheet[stampIndex].id);

                if (specialLoginBonusData.data.bonusSheet[stampIndex].isHighlight == true)
                {
                    //レアアイテムの場合、枠を光らせる
                    spItemBoxTodayGet.transform.Find("ItemFrameRare").gameObject.SetActive(true);
                }

                //アイテム個数をセット
                int count = specialLoginBonusData.data.bonusDetail[0].count;
                this.SetItemCount(iconHolder, count, "detail");
            }
        }
    }
    private void SetItemImageSpecial()
    {
        //アイテム一覧に格納されているアイテム独自のidから、
        //アイテムのテクスチャをダウンロードして設置
        if (specialLoginBonusData.data.isExist == true && specialLoginBonusData.data.stampIndex < 6)
        {
            // Shown only while some sheet entry is highlighted and stampIndex is below 6; the
            // prize is always sheet entry 6, the seventh.
            Transform iconHolder = spItemBoxSpecial.transform.Find("ItemIconHolder");
            if (iconHolder)
            {
                if (iconHolder.GetComponent<UITexture>().mainTexture != null)
                {
                    //アイコンセットされていればここでディスパッチ
                    return;
                }
                //テクスチャセット
                iconHolder.GetComponent<UITexture>().mainTexture = LoadItemImage(specialLoginBonusData.data.bonusSheet[6].id);
                if (specialLoginBonusData.data.bonusSheet[6].isHighlight == true)
                {
                    //レアアイテムの場合、枠を光らせる
                    spItemBoxSpecial.transform.Find("ItemFrameRare").gameObject.SetActive(true);
                }

                //日数をセット
                textCountDown.SetActive(true);
                // Days left until entry 6. For example, stampIndex 2 gives 4 and the sprite
                // SpLbDayNum4; the condition above keeps the value between 1 and 6 for stamp
                // indexes of zero or more.
                int remainingDays = 6 - specialLoginBonusData.data.stampIndex;
                UISprite dayNumSprite = textCountDown.transform.Find("DayCount").GetComponent<UISprite>();
                dayNumSprite.spriteName = "SpLbDayNum" + remainingDays.ToString();
				// Resizes the sprite to the native size of the newly chosen digit image.
				dayNumSprite.MakePixelPerfect ();

                //アイテム個数をセット
                int count = specialLoginBonusData.data.bonusSheet[6].count;
                this.SetItemCount(iconHolder, count, "detail");
            }
        }
    }


	public void SetTalkWindow ()
	{
		// navigator stays null when SetJson stopped at validation, so a call then does nothing.
		if (specialLoginBonusData.data.navigator != null) {
			//UI取得
			Transform textFrame = talkWindow.transform.Find ("talk_window/label_container");
			Transform actorImage = talkWindow.transform.Find ("chara/pilot_a");

			//最後のターンであり、特別ログインボーナスがあるとき、モーションを進める
			if (specialLoginBonusData.data.isExist && specialLoginBonusData.data.stampIndex < 6) {
				// On the call that shows the last line, the animation advances, but only when the
				// special box is shown; for example, with 3 lines this happens when talkNum is 2.
				if (talkNum == specialLoginBonusData.data.navigator.text.Length - 1) {
					motionEnd ();
				}
			}

			// Once every line has been shown, any further call leaves the screen; with 3 lines,
			// the fourth call goes to GoNextScene.
			if (talkNum >= specialLoginBonusData.data.navigator.text.Length) {
				this.GoNextScene ();
			} else {
				if (textFrame) {
					textFrame.Find ("Label_chara_name_1").GetComponent<UILabel> ().text = specialLoginBonusData.data.navigator.name;
					textFrame.Find ("Label_talk_1").GetComponent<UILabel> ().text = specialLoginBonusData.data.navigator.text [talkNum];
					// talkNum advances only when the label container exists, so the line count
					// depends on that UI being present.
					talkNum++;
				}


				//登場人物の画像出力
				if (actorImage && actorImage.GetComponent<UITexture> ().mainTexture == null) {
					// Requested only while the portrait has no texture, so a call made before the
					// download finishes requests it again.
					string character_img_url = specialLoginBonusData.data.navigator.image;
					LoadNavigatorImage (actorImage, character_img_url);
				}
			}
		}
		return;
	}
    private void GoNextScene()
    {
        // Used when the data is invalid or next_scene is null or empty.
        string scene = "unity:HomeScene";
        if(specialLoginBonusData.data.isInvalid == false && specialLoginBonusData.data.nextScene != null && specialLoginBonusData.data.nextScene != string.Empty) {
            //遷移先シーン取得
            scene = specialLoginBonusData.data.nextScene;
        }
        // The blackout is turned on before the scene load starts.
        blackoutBG.SetActive(true);
		LoadTargetControl.LoadTarget(scene, false, true, true);
    }

    /// <summary>
    /// Sets the item count.
    /// </summary>
    /// <param name="iconHolder">Icon holder.</param>
    /// <param name="itemCount">Item count.</param>
    /// <param name="iconHolderType">Icon holder type.</param>
    private void SetItemCount(Transform iconHolder, int itemCount, string iconHolderType)
    {
        // Counts of 1 or less leave the ItemCount label as it was; a count of 5 shows "x5".
        if (itemCount > 1)
        {
	        Transform itemCountObject = iconHolder.Find("ItemCount");
	        itemCountObject.gameObject.SetActive(true);
	        UILabel itemCountLabel = itemCountObject.GetComponent<UILabel>();
	        itemCountLabel.text = "x" + itemCount;
			itemCountLabel.MakePixelPerfect();
			
        }
    }

    /// <summary>
    /// Make the item icons.
    /// </summary>
    private void MakeItemIcon()
    {
        // One coroutine starts per sheet entry. When ids repeat, each one downloads, but only the
        // first texture stored for that id is kept.
        if (specialLoginBonusData.data.bonusSheet != null)
        {
            foreach (SpecialLoginBonusData.SpecialLoginBonusModel.BonusSheet bonusSheet in specialLoginBonusData.data.bonusSheet)
            {
                StartCoroutine(this.LoadItemImageFromBundle(bonusSheet.type, bonusSheet.id));
            }
        }
    }

    /// <summary>
    /// Loads the item image.
    /// </summary>
    /// <returns>The item image.</returns>
    /// <param name="itemId">Item identifier.</param>
    private Texture2D LoadItemImage(int itemId)
    {
        // Keys are the id written as a decimal string; a missing key returns null, which callers
        // treat as not yet loaded.
        if (itemTextureDic.ContainsKey(itemId.ToString())) {
            Texture2D texture = (itemTextureDic[itemId.ToString()] as Texture2D);
            return texture;
        }
        return null;

    }

    /// <summary>
    /// Loads the item image from bundle.
    /// </summary>
    /// <returns>The item image from bundle.</returns>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="itemType">Item type.</param>
    private IEnumerator LoadItemImageFromBundle(string itemType, int itemId)
    {
        // Waits for Unity's Caching system to be ready before any request is made.
        while (!Caching.ready)
        {
            yield return null;
        }
        // Units use the small card image path and other types use the item path; the id is padded
        // to four digits, so 12 becomes 0012.png.
        string home = "card/item/";
        if (itemType == SpecialLoginBonusData.BonusType.unit) {
            home = "card/small/small_";
        }else{
            home = "card/item/";
        }

        if (itemType == SpecialLoginBonusData.BonusType.unit)
        {
            // Units come from an asset bundle, and the first asset in the bundle is taken as the
            // icon texture.
            BundleFileRequest request = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(BundleFileInfo.BundleType.Image, home + string.Format("{0:0000}.png", itemId), 1));
            request.SuccessRequestEvent += (IServerRequest req, System.Object response) => {

                AssetBundle assetbundle = response as AssetBundle;
                if (assetbundle != null) {
                    //キャッシュを読み込んできたら、それをTextureにキャスト
                    UnityEngine.Object[] loaded = assetbundle.LoadAllAssets();
                    Texture2D tex = loaded[0] as Texture2D;
                    if (!itemTextureDic.ContainsKey(itemId.ToString())) {
                        itemTextureDic.Add(itemId.ToString(), tex);
                    }
                    
                    // Unload(false) releases the bundle but keeps the texture already loaded from
                    // it.
                    assetbundle.Unload(false);
                    Destroy(assetbundle);
                }
            };
            // A failed download leaves that id out of itemTextureDic, so its icon holder stays
            // empty.
            request.FailRequestEvent += (req, reason) => {

            };
            StartCoroutine(request.Request(null));
        }
        else
        {
            //サーバーからテクスチャを取得する
            string url = "/img_gundam/" + GameConfig.IMG_VER + home + string.Format("{0:0000}.png", itemId);
            // Other types fetch the PNG directly as a texture, from the server domain joined with
            // IMG_VER and the path.
            BaseServerRequest request = ServerRequest.Create(GameConfig.ServerDomain + url, ResponseType.Texture, 0, 30.0f);
            request.SuccessRequestEvent += (req, response) => {
                Texture2D tex = response as Texture2D;
                if (tex != null)
                {
                    if (!itemTextureDic.ContainsKey(itemId.ToString()))
                    {
                        itemTextureDic.Add(itemId.ToString(), tex);
                    }
                }
            };
            request.FailRequestEvent += (req, reason) => {

            };
            StartCoroutine(request.Request(null));
        }
    }

    /// <summary>
    /// Loads the navigator image.
    /// </summary>
    /// <returns>The navigator image.</returns>
    /// <param name="navigatorObject">Navigator object.</param>
    /// <param name="imageUrl">Image URL.</param>
    private void LoadNavigatorImage(Transform navigatorObject, string imageUrl) {
        // imageUrl is appended to the server domain, so the navigator image field holds a path on
        // that server.
        BaseServerRequest request = ServerRequest.Create(GameConfig.ServerDomain + imageUrl, ResponseType.Texture, 0, 30.0f);
        request.SuccessRequestEvent += (req, response) => {
            
            Texture2D tex = response as Texture2D;
            if (tex)
            {
                navigatorObject.GetComponent<UITexture>().mainTexture = tex;
            }
        };

        request.FailRequestEvent += (req, reason) => {
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        BaseServerRequest.RequestEventHandler timeout = (loginRequest) => {
            ErrorManager.Instance.ShowError( ErrorManager.ERROR_CODE_TIMEOUT, "Time out");
        };
        // A failure or a timeout shows an error, but it does not leave the scene.
        request.TimeoutEvent += timeout;

        StartCoroutine(request.Request(null));
    }
    
    /// <summary>
    /// Gets the special login bonus.
    /// </summary>
    private void GetSpecialLoginBonus() {
        var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain+"/api/user/limited_login_bonus", ResponseType.Text, 0, 30.0f);
        request.SuccessRequestEvent += (req, jsonResponse) => {
            // The raw response text is parsed rather than the jsonResponse argument.
            string jsonData = req.RawResponse;

            //JSONデータを対応するクラスインスタンスに格納
            specialLoginBonusData.SetJson(jsonData);
            // Invalid data skips any error display and goes straight to the next scene.
            if (specialLoginBonusData.data.isInvalid == true)
            {
                GoNextScene();
                return;
            }
            // A nonzero error_code shows the server's message, and the handler passed in calls
            // GoNextScene; with code 0, the icons and the first talk line are set up.
            if (specialLoginBonusData.data.error.errorCode != 0)
            {
                Action errorHandler = () => {
                    GoNextScene();
                };
                ErrorManager.Instance.ShowError( specialLoginBonusData.data.error.errorCode, "エラー", specialLoginBonusData.data.error.errorMessage, errorHandler);
            }
            else
            {
                MakeItemIcon ();
                //トーク画面処理
                SetTalkWindow();
            }
        };
        request.FailRequestEvent += (req, reason) => {
            // After showing the error, it calls GoNextScene at once, without waiting for the
            // handler.
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
            GoNextScene();
        };
        StartCoroutine(request.Request(null));
    }
}
