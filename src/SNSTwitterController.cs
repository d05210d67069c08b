/*
 * Runs a Twitter posting and photo-contest submission flow from in-game popups. The public Push*
 * entry points check PlayerPrefs for a saved account and open a tweet, photo or account popup, or
 * a login popup when no account is saved. The login popup gets a request token, opens the
 * authorization page and trades the typed PIN for an access token, which is then saved. A photo
 * post reads the screenshot file, uploads it with Twitter.API.PhotoUpload, and PostTweet sends an
 * interim record to the game server; that response posts the tweet, followed by a record or cancel
 * request. Fields such as _lastTweet, the popup references, the two data ids and uploadMediaID
 * carry state between these asynchronous steps.
 */
using System.Text;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Controller.Common;
using Evmelio.Controller;
using Evmelio.Api.ViewerContest;
using Contest = Evmelio.Api.ViewerContest.Contest;
using Evmelio.SNS;
using LitJson;

/// <summary>
/// A scene component whose serialized prefab fields and objectRoot must be assigned in the
/// inspector. Every popup and dialog here is a fresh Instantiate copy, reparented and reset to the
/// parent's origin at unit scale.
/// </summary>
public class SNSTwitterController : MonoBehaviour
{
    
    


    /// <summary>
    /// Set by OpenPinURL once a request token arrives; InputPinCodeInPopup reads its Token, so
    /// entering a PIN needs a successful GetPinCode first in the same session.
    /// </summary>
    private Twitter.RequestTokenResponse requestTokenResponse;

    /// <summary>
    /// Credentials handed to PhotoUpload and PostTweet. A successful PIN exchange fills it, and
    /// LoadUserData rebuilds it from PlayerPrefs before each upload or post.
    /// </summary>
    private Twitter.AccessTokenResponse accessTokenResponse;

    /// <summary>
    /// The Create* methods only change the instantiated copies, so each call starts from the
    /// prefab's own state.
    /// </summary>
    [SerializeField]
    private TweetPopup tweetPopupPrefab;

    [SerializeField]
    private PhotoTweetPopup photoTweetPopupPrefab;

    [SerializeField]
    private PhotoTweetCategoryPopup photoTweetCategoryPopupPrefab;

    [SerializeField]
    private LoginTwitterAccountPopup loginPopupPrefab;

    [SerializeField]
    private TwitterAccountDataPopup accountPopupPrefab;

    [SerializeField]
    private TwitterControllerDialog twitterControllerDialogPrefab;

    [SerializeField]
    private TitleAndTextPopDialog titleAndTextPopDialogPrefab;

    /// <summary>
    /// Default parent for popups opened by the Push* methods, and the fixed parent for all three
    /// dialog builders.
    /// </summary>
    [SerializeField]
    private GameObject objectRoot;

    /// <summary>
    /// Passed unchanged to every Twitter.API call in this class: GetRequestToken, GetAccessToken,
    /// PhotoUpload and PostTweet.
    /// </summary>
    private const string CONSUMER_KEY = "YOUR_CONSUMER_KEY";
    private const string CONSUMER_SECRET = "YOUR_CONSUMER_SECRET";
    /// <summary>
    /// The four PlayerPrefs keys describe one linked account: HasUserData needs all four non-empty,
    /// SaveUserData fills them from an access token and ClearUserData empties them.
    /// </summary>
    private const string PLAYER_PREFS_TWITTER_USER_ID = "TwitterUserID";
    private const string PLAYER_PREFS_TWITTER_USER_SCREEN_NAME = "TwitterUserScreenName";
    private const string PLAYER_PREFS_TWITTER_USER_TOKEN = "TwitterUserToken";
    private const string PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET = "TwitterUserTokenSecret";

    /// <summary>
    /// Screenshot bytes from SNSController.GetScreenShotPath, Base64-encoded into photo_data. The
    /// ContestSNS branch of PostTweet uses the bytes left here by TweetMediaAndText; the other
    /// branches read the file again.
    /// </summary>
    byte[] imageBinary;
    /// <summary>
    /// Set from the tweet-phrase response only when a contest is held; the contest branches of
    /// PostTweet read its contest_id.
    /// </summary>
    Contest contestData;
    /// <summary>
    /// Chooses which server request PostTweet makes; it has no assignment inside this class, and
    /// the contest values also need _contestMode to be true.
    /// </summary>
    public PostMode postMode;

    /// <summary>
    /// Tweet text kept while one popup is swapped for another, so a recreated popup is prefilled;
    /// popup close handlers and the record responses reset it to empty.
    /// </summary>
    string _lastTweet = string.Empty;
    string _textureTitle = string.Empty;
    PhotoTweetCategoryPopup photoTweetCategoryPopup;
    PhotoTweetPopup photoTweetPopup;
    TweetPopup tweetPopup;
    LoginTwitterAccountPopup loginPopup;
    TwitterAccountDataPopup accountPopup;
    TwitterControllerDialog twitterControllerDiarog;
    TitleAndTextPopDialog titleAndTextPopDialog;
    /// <summary>
    /// Callback telling the caller which popup closed, by a name string; EndPopup sets it back to
    /// null.
    /// </summary>
    SNSController.EndSNSDelegate endPopupDelegate;

    /// <summary>
    /// Media id from a successful PhotoUpload, attached to the following Twitter.API.PostTweet;
    /// both tweet callbacks and the interim-record failure paths reset it to empty.
    /// </summary>
    string uploadMediaID = string.Empty;
    /// <summary>
    /// True while HideWebView has hidden a web view; EndPopup checks it to show that view again.
    /// </summary>
    bool _hideFlag = false;
    WebViewObject _hideWebViewObject;

    public bool contestMode
    {
        get
        {
            return _contestMode;
        }
        set
        {
            _contestMode = value;
        }
    }

    /// <summary>
    /// Set by GetTweetPhraseResponse. It decides whether the contest category popup or the plain
    /// photo popup is used, and which of the two references later callbacks touch.
    /// </summary>
    bool _contestMode = false;
    /// <summary>
    /// True only after the PushLinkAccount* methods; InputPinCodeInPopup reads it to pick the
    /// callback that runs after a PIN is accepted.
    /// </summary>
    bool _linkAccountMode = false;

    /// <summary>
    /// Ids returned by the interim record request and sent back in the record and cancel requests;
    /// -1 means no post is in progress.
    /// </summary>
    int _twitterPostDataID = -1;
    int _twitterDataID = -1;

    public int twitterPostDataID
    {
        get
        {
            return _twitterPostDataID;
        }
        set
        {
            _twitterPostDataID = value;
        }
    }

    public int twitterDataID
    {
        get
        {
            return _twitterDataID;
        }
        set
        {
            _twitterDataID = value;
        }
    }

    /// <summary>
    /// Server-provided phrase added after a space to every posted tweet; its length also lowers the
    /// input limit in CreatePhotoTweetPopup.
    /// </summary>
    string _tweetPhrase = string.Empty;

    public string tweetPhrase
    {
        get
        {
            return _tweetPhrase;
        }
    }

    /// <summary>
    /// Title and body kept by CreateDialogSetCallBack for GetItemDialog; CreateTitleAndTextDialog
    /// reads indexes 0 and 1, so the array stays at two entries.
    /// </summary>
    string[] memoryTexts = new string[] { string.Empty, string.Empty };

    // Use this for initialization
    void Start()
    {
        // Init only starts the phrase request; nothing waits for it, so _contestMode and
        // _tweetPhrase keep their defaults until the response arrives.
        Init();
    }

    /// <summary>
    /// The listener is registered before the request starts, and GetTweetPhraseResponse removes it,
    /// so each Init leaves no listener behind once the answer comes.
    /// </summary>
    void GetTweetPhraseStart()
    {
        UnityAction<ResponseBase> respAction = this.GetTweetPhraseResponse;
        ApiManager.AddResponseListener<get_tweet_phrase>(respAction);
        ApiManager.StartRequest<get_tweet_phrase>(null);
    }
    void GetTweetPhraseResponse(ResponseBase response_)
    {
        UnityAction<ResponseBase> respAction = this.GetTweetPhraseResponse;
        ApiManager.RemoveResponseListener<get_tweet_phrase>(respAction);
        get_tweet_phrase response = response_ as get_tweet_phrase;

        // A failure needs both a non-zero code and a message; a code without a message falls
        // through to the success branch. On failure contest mode is switched off and any earlier
        // phrase is kept.
        if (response_.error.error_code != 0
            && !string.IsNullOrEmpty(response_.error.error_message))
        {
            _contestMode = false;
        }
        else
        {
            // An empty phrase changes nothing, not even contest mode. With a phrase, any non-zero
            // contest_is_held counts: 2 sets contest mode to true and stores the contest.
            if (!string.IsNullOrEmpty(response.phrase_text))
            {
                _tweetPhrase = response.phrase_text;
                _contestMode = (response.contest_is_held != 0);
                if(_contestMode)
                {
                    contestData = response.contest;
                }
            }
        }
    }

    void Init()
    {
        GetTweetPhraseStart();

        _linkAccountMode = false;
        _lastTweet = string.Empty;
        _textureTitle = string.Empty;
        photoTweetPopup = null;
        tweetPopup = null;
        loginPopup = null;
        accountPopup = null;
        twitterControllerDiarog = null;
        

        // On the first run the keys are missing, so they are written as empty strings; HasUserData
        // then stays false until an account is linked.
        if (!HasUserDataKey())
        {
            // 初回なので空の値をセットしておく.
            ClearUserData();
        }
    }

    public void PushTweetButton( SNSController.EndSNSDelegate method)
    {
        // Starting from an empty lambda keeps the delegate non-null while the popup is open, and
        // the caller's method is chained after it. Assigning rather than adding drops any method
        // from an earlier Push call.
        endPopupDelegate = (name) =>
        {
        };

        if(method != null )
        {
            endPopupDelegate += method;
        }

        _linkAccountMode = false;

        // Saved credentials go straight to the tweet popup; otherwise the login popup comes first,
        // and _linkAccountMode decides where a successful PIN leads.
        if (HasUserData())
        {
            CreateTweetPopup(this.objectRoot);
        }
        else
        {
            CreateLoginPopup(this.objectRoot);
        }
       
    }

    /// <summary>
    /// 写真つき投稿ボタンが押された
    /// </summary>
    /// <param name="method"></param>
    public void PushPhotoTweetButton( SNSController.EndSNSDelegate method)
    {
        endPopupDelegate = (name) =>
        {
        };

        if(method != null)
        {
            endPopupDelegate += method;
        }
       
        _linkAccountMode = false;

      
        if (HasUserData())
        {
            CreatePhotoTweetPopup(this.objectRoot);
        }
        else
        {
            CreateLoginPopup(this.objectRoot);
        }
    }

    public void PushLinkAccountButton( SNSController.EndSNSDelegate method)
    {
        endPopupDelegate = (name) =>
        {
        };

        if(method != null)
        {
            endPopupDelegate += method;
        }
       

        // With link mode on, a successful PIN opens the account popup instead of the photo tweet
        // popup.
        _linkAccountMode = true;

        if (HasUserData())
        {
            CreateAccountPopup(this.objectRoot);
        }
        else
        {
            CreateLoginPopup(this.objectRoot);
        }
    }

    /// <summary>
    /// The web-view variants leave endPopupDelegate as it is and hide the given view; EndPopup
    /// shows it again when the popup closes.
    /// </summary>
    public void PushTweetButtonInWebview(WebViewObject hideObj)
    {
        _linkAccountMode = false;

        if (HasUserData())
        {
            CreateTweetPopup(this.objectRoot, hideObj, true);
        }
        else
        {
            CreateLoginPopup(this.objectRoot, hideObj, true);
        }
    }

    public void PushLinkAccountButtonInWebview(WebViewObject hideObj)
    {
        _linkAccountMode = true;

        if (HasUserData())
        {
            CreateAccountPopup(this.objectRoot, hideObj, true);
        }
        else
        {
            CreateLoginPopup(this.objectRoot, hideObj, true);
        }
    }

    /// <summary>
    /// Here the tweet button calls PostTweet directly, so no screenshot upload comes before it.
    /// </summary>
    void CreateTweetPopup(GameObject obj, WebViewObject webView = null, bool hideChildFlag = false)
    {
        if (hideChildFlag)
        {
            HideWebView(webView);
        }
        //生成
        tweetPopup = Instantiate<TweetPopup>(tweetPopupPrefab);

        // Reparenting first and then resetting scale and position puts the popup at the parent's
        // origin at unit scale, whatever the prefab's own transform is.
        tweetPopup.transform.parent = obj.transform;
        tweetPopup.gameObject.transform.localScale = new Vector3(1, 1, 1);
        tweetPopup.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        //コールバックセット
        EventDelegate.Add(tweetPopup.CloseButton.onClick, new EventDelegate.Callback(EndTweetPopup));
        EventDelegate.Add(tweetPopup.TweetButton.onClick, new EventDelegate.Callback(PostTweet));

        // Prefills text saved when the flow went through the login popup.
        if (!string.IsNullOrEmpty(_lastTweet))
        {
            tweetPopup.TweetText.text = _lastTweet;
        }
    }

    //コンテストモードか無いか調べて画像つき投稿に移る.
    public void PostTweet()
    {
        // The text and title are saved first, so they survive if the popup is destroyed below. In
        // contest mode they are read only when the category popup still exists.
        if (_contestMode)
        {
            if (photoTweetCategoryPopup != null)
            {
                _lastTweet = photoTweetCategoryPopup.tweetText.text;
                _textureTitle = photoTweetCategoryPopup.contestTitleText.text;
            }
        }
        else
        {
            _lastTweet = photoTweetPopup.TweetText.text;
        }

        // With saved credentials, postMode picks the request. Without them, only onlyContest in
        // contest mode still submits; every other case swaps the popup for a login popup.
        if (HasUserData())
        {
            LoadUserData();

            InterimRecordData send_data = new InterimRecordData();
            InterimRecordDataTwitter twitter_send_data = new InterimRecordDataTwitter();
            // The MSViewController instance is created before its unit data is read.
            MSViewController.InitWithPrefab();

            // If user_unit_id is missing or not a number, the error is only logged; user_unit_id
            // keeps its default and the request is still sent.
            try
            {
                send_data.user_unit_id = long.Parse(MSViewController.Instance.unit["user_unit_id"].ToString());
            }
            catch
            {
                Debug.Log("parse error");
            }

            string json_string;
            // Contest entry and tweet together. Photo, title and text go in one interim record,
            // and InterimRecordContestTweetResponse posts the tweet afterwards.
            if(postMode == PostMode.ContestSNS && _contestMode == true)
            {
                //コンテストとSNSでの投稿
                send_data.photo_data = System.Convert.ToBase64String(imageBinary);
                // Regex.Escape puts a backslash before regex metacharacters and whitespace, so a
                // title like a.b is sent as a\.b.
                send_data.user_contest_title = System.Text.RegularExpressions.Regex.Escape(_textureTitle);
                send_data.user_tweet_text = System.Text.RegularExpressions.Regex.Escape(_lastTweet);
                send_data.contest_id = contestData.contest_id;
                json_string = JsonMapper.ToJson(send_data);

                Dictionary<string, object> send_param = new Dictionary<string, object>();
                send_param.Add("interim_record_data", json_string);
                UnityAction<ResponseBase> respAction = this.InterimRecordContestTweetResponse;
                ApiManager.AddResponseListener<interim_record_contest_twitter>(respAction);
                ApiManager.StartRequest<interim_record_contest_twitter>(send_param);

            }
            else if(postMode == PostMode.onlyContest && _contestMode == true)
            {
                string path = SingletonMonoBehaviour<SNSController>.Instance.GetScreenShotPath();
                imageBinary = System.IO.File.ReadAllBytes(path);
                send_data.photo_data = System.Convert.ToBase64String(imageBinary);
                // 画像と文章投稿
                // キャッシュにタイトルを入れる.
                _textureTitle = SingletonMonoBehaviour<SNSController>.Instance._contestCategorySelectPostPopup.titleText.text;
                send_data.user_contest_title = System.Text.RegularExpressions.Regex.Escape(_textureTitle);
                send_data.contest_id = contestData.contest_id;
                json_string = JsonMapper.ToJson(send_data);

                Dictionary<string, object> send_param = new Dictionary<string, object>();
                send_param.Add("interim_record_data", json_string);
                UnityAction<ResponseBase> respAction = this.RecordContestResponse;
                ApiManager.AddResponseListener<record_contest>(respAction);
                ApiManager.StartRequest<record_contest>(send_param);
            }
            else if (postMode == PostMode.onlySNS)
            {
                string user_tweet_text = System.Text.RegularExpressions.Regex.Escape(_lastTweet);
                InterimRecordTweetPhotoPatern send_data_photo = new InterimRecordTweetPhotoPatern();
                send_data_photo.user_tweet_text = user_tweet_text;
                string path = SingletonMonoBehaviour<SNSController>.Instance.GetScreenShotPath();
                imageBinary = System.IO.File.ReadAllBytes(path);/*基本64Base*/
                send_data_photo.photo_data = System.Convert.ToBase64String(imageBinary);

                UnityAction<ResponseBase> respAction = this.InterimRecordTweetResponse;
                ApiManager.AddResponseListener<interim_record_twitter>(respAction);
                json_string = JsonMapper.ToJson(send_data_photo);
                Dictionary<string, object> send_param = new Dictionary<string, object>();
                send_param.Add("interim_record_data", json_string);
                ApiManager.StartRequest<interim_record_twitter>(send_param);
                // 画像と文章投稿
                
                // データベースにデータをセットしてからもろもろの投稿処理を行う.
            }
            else
            {
                Debug.LogError("Unknown PostMode");
            }
        }
        else if(postMode == PostMode.onlyContest && _contestMode == true)
        {
            //コンテストのみで投稿.
            if (photoTweetCategoryPopup != null)
            {
                photoTweetCategoryPopup.tweetButton.isEnabled = true;

                CreateLoginPopup(
                    photoTweetCategoryPopup.transform.parent.gameObject,
                    null,
                    false);

                // Unity's Destroy is deferred until the end of the frame, so the next lines can
                // still read the popup's text fields.
                Destroy(
                    photoTweetCategoryPopup.gameObject);

                // キャッシュにタイトルを入れておく.
                _lastTweet = photoTweetCategoryPopup.tweetText.text;
                _textureTitle = photoTweetCategoryPopup.contestTitleText.text;
            }

            LoadUserData();

            InterimRecordData send_data = new InterimRecordData();
            InterimRecordDataTwitter twitter_send_data = new InterimRecordDataTwitter();
            MSViewController.InitWithPrefab();

            try
            {
                send_data.user_unit_id = long.Parse(MSViewController.Instance.unit["user_unit_id"].ToString());
            }
            catch
            {
                Debug.Log("parse error");
            }

            string path = SingletonMonoBehaviour<SNSController>.Instance.GetScreenShotPath();
            imageBinary = System.IO.File.ReadAllBytes(path);
            send_data.photo_data = System.Convert.ToBase64String(imageBinary);
            // 画像と文章投稿
            // キャッシュにタイトルを入れる.
            _textureTitle = SingletonMonoBehaviour<SNSController>.Instance._contestCategorySelectPostPopup.titleText.text;
            send_data.user_contest_title = System.Text.RegularExpressions.Regex.Escape(_textureTitle);
            send_data.contest_id = contestData.contest_id;
            string json_string = JsonMapper.ToJson(send_data);

            Dictionary<string, object> send_param = new Dictionary<string, object>();
            send_param.Add("interim_record_data", json_string);
            UnityAction<ResponseBase> respAction = this.RecordContestResponse;
            ApiManager.AddResponseListener<record_contest>(respAction);
            ApiManager.StartRequest<record_contest>(send_param);
        }
        else
        {
            // No account: the button is re-enabled and a login popup takes the photo popup's place
            // under the same parent, with the text kept for prefilling.
            photoTweetPopup.TweetButton.isEnabled = true;

            CreateLoginPopup(
                photoTweetPopup.transform.parent.gameObject,
                null,
                false);

            Destroy(
                photoTweetPopup.gameObject);

            _lastTweet = photoTweetPopup.TweetText.text;
        }
    }

    /// <summary>
    /// ツイート前に写真をアプロードする
    /// </summary>
    /// <param name="photoData"></param>
    public void PostPhotoTweet(byte[] photoData)
    {
        // The category popup is checked first; when neither popup exists, nothing happens. On a
        // successful upload, PhotoUploadCallback continues with PostTweet.
        if (photoTweetCategoryPopup != null)
        {
            if (HasUserData())
            {
                LoadUserData();
                // LoadUserData refreshes accessTokenResponse from PlayerPrefs just before it is
                // passed to the upload.
                StartCoroutine(
                    Twitter.API.PhotoUpload(
                        photoData,
                        CONSUMER_KEY,
                        CONSUMER_SECRET,
                        accessTokenResponse,
                        PhotoUploadCallback));
            }
            else
            {
                CreateLoginPopup(
                    photoTweetCategoryPopup.transform.parent.gameObject,
                    null,
                    false);

                Destroy(
                    photoTweetCategoryPopup.gameObject);

                _lastTweet = photoTweetCategoryPopup.tweetText.text;
                _textureTitle = photoTweetCategoryPopup.
                    contestTitleText.text;

            }
        }
        else if ( photoTweetPopup != null )
        {
            if ( HasUserData() )
            {
                LoadUserData();
                StartCoroutine(
                    Twitter.API.PhotoUpload( 
                        photoData,
                        CONSUMER_KEY, 
                        CONSUMER_SECRET,
                        accessTokenResponse, 
                        PhotoUploadCallback ) );
            }
            else
            {
                CreateLoginPopup(
                    photoTweetPopup.transform.parent.gameObject,
                    null,
                    false);

                Destroy(
                    photoTweetPopup.gameObject);

                _lastTweet = photoTweetPopup.TweetText.text;
            }
        }
    }

    /// <summary>
    /// アプロードが終わったら呼ばれる
    /// </summary>
    /// <param name="success"></param>
    /// <param name="mediaIds"></param>
    void PhotoUploadCallback( bool success, string mediaIds )
    {
        // The media id is stored before PostTweet so that the later tweet call can attach it.
        if ( success )
        {
            uploadMediaID = mediaIds;
            PostTweet();
        }
        else
        {
            CreateTwitterControllerDialog( "投稿エラーが発生しました。" );
        }
    }

    /// <summary>
    /// Runs after the contest tweet. On success it reports the tweet data with both server ids
    /// through record_contest_twitter. On failure it maps the error code to a dialog; a code not
    /// listed shows no dialog.
    /// </summary>
    private void ContestTweetCallback(bool success, string error, string tweetData = "")
    {
        uploadMediaID = string.Empty;

        if (success)
        {
            Dictionary<string, object> send_param = new Dictionary<string, object>();
            send_param.Add("contest_data_id", twitterPostDataID);
            send_param.Add("twitter_data_id", this.twitterDataID);
            send_param.Add("tweet_data", tweetData);
            UnityAction<ResponseBase> respAction = this.RecordContestTweetResponse;
            ApiManager.AddResponseListener<record_contest_twitter>(respAction);
            ApiManager.StartRequest<record_contest_twitter>(send_param);
        }
        else
        {
            switch (error)
            {
                // The dialog tells the user that input is limited to 140 characters.
                case "LONG_SENTENCE":
                    CreateTwitterControllerDialog("入力内容は140文字以内です。");
                    break;
                case "EMPTY_SENTENCE":
                    CreateTwitterControllerDialog("投稿内容が入力されておりません。");
                    break;
                // The dialog asks the user to link the account again. The login popup opens under
                // objectRoot, and the saved credentials are not cleared here.
                case "ACCOUNT_NOT_FOUND":
                    CreateTwitterControllerDialog(" 連携エラーが生じました。連携しなおしてください");

                    // The contest popup is gone already and _lastTweet keeps its text.
                    CreateLoginPopup(
                        this.objectRoot,
                        null,
                        false);

                    if (photoTweetPopup != null)
                    {
                        Destroy(
                            photoTweetPopup.gameObject);

                        _lastTweet = photoTweetPopup.TweetText.text;
                    }
                    break;
                case "POST_TEXT_ERROR":
                    CreateTwitterControllerDialog("投稿エラーが発生しました。");
                    break;
            }
        }
    }

    /// <summary>
    /// Re-enables the controls that TweetMediaAndText disabled before anything else, so the popup
    /// can be used again whether or not the tweet went through.
    /// </summary>
    void TweetCallback(bool success, string error, string tweetData = "")
    {
        uploadMediaID = string.Empty;
        // Twitter投稿ボタンを有効にします.
        if (_contestMode)
        {
            photoTweetCategoryPopup.tweetButton.isEnabled = true;
            photoTweetCategoryPopup.closeButton.isEnabled = true;
            photoTweetCategoryPopup.tweetBox.enabled = true;
            photoTweetCategoryPopup.contestTitleBox.enabled = true;
        }
        else
        {
            photoTweetPopup.TweetButton.isEnabled = true;
            photoTweetPopup.CloseButton.isEnabled = true;
            photoTweetPopup.TweetBox.enabled = true;
        }

        if (success)
        {
            Dictionary<string, object> send_param = new Dictionary<string, object>();
            // twitterPostDataID is sent as twitter_data_id; InterimRecordTweetResponse set both
            // ids to the same value.
            send_param.Add("twitter_data_id", twitterPostDataID);
            send_param.Add("tweet_data", tweetData);
            UnityAction<ResponseBase> respAction = this.RecordTweetResponse;
            ApiManager.AddResponseListener<record_twitter>(respAction);
            ApiManager.StartRequest<record_twitter>(send_param);
        }
        else
        {
            switch (error)
            {
                case "LONG_SENTENCE":
                    CreateTwitterControllerDialog("入力内容は140文字以内です。");
                    break;
                case "EMPTY_SENTENCE":
                    CreateTwitterControllerDialog("投稿内容が入力されておりません。");
                    break;
                case "ACCOUNT_NOT_FOUND":
                    CreateTwitterControllerDialog(" 連携エラーが生じました。連携しなおしてください");

                    // The login popup replaces the photo popup under the same parent, and the text
                    // is kept for the next photo popup.
                    CreateLoginPopup(
                        photoTweetPopup.transform.parent.gameObject,
                        null,
                        false);

                    Destroy(
                        photoTweetPopup.gameObject);

                    _lastTweet = photoTweetPopup.TweetText.text;
                    break;
                case "POST_TEXT_ERROR":
                    CreateTwitterControllerDialog("投稿エラーが発生しました。");
                    break;
            }
        }
    }

    /// <summary>
    /// Cleared text means the next popup opens empty. The delegate is called before EndPopup
    /// because EndPopup sets it to null.
    /// </summary>
    void EndTweetPopup()
    {
        if (tweetPopup != null)
        {
            _lastTweet = string.Empty;
            _textureTitle = string.Empty;
            if (endPopupDelegate != null)
            {
                endPopupDelegate("tweetPopup");
            }
            EndPopup( tweetPopup.gameObject);
        }
    }

    void CreatePhotoTweetPopup(GameObject obj, WebViewObject webView = null, bool hideChildFlag = false)
    {
        if (hideChildFlag)
        {
            HideWebView(webView);
        }

        // Contest mode uses the category popup, which adds a contest title box; both kinds wire
        // the tweet button to TweetMediaAndText.
        if (_contestMode)
        {
            //生成
            photoTweetCategoryPopup = Instantiate<PhotoTweetCategoryPopup>(
                photoTweetCategoryPopupPrefab);

            photoTweetCategoryPopup.transform.parent = obj.transform;
            photoTweetCategoryPopup.gameObject.transform.localScale
                = new Vector3(1, 1, 1);
            photoTweetCategoryPopup.gameObject.transform.localPosition
                = new Vector3(0, 0, 0);

            // The limit is 115 minus the phrase length; a 20-character phrase gives 95.
            photoTweetCategoryPopup.tweetBox.characterLimit
                = 115 - this.tweetPhrase.Length;

            //コールバックセット
            EventDelegate.Add(
                photoTweetCategoryPopup.closeButton.onClick
                , new EventDelegate.Callback(EndPhotoTweetPopup));
            EventDelegate.Add(
                photoTweetCategoryPopup.tweetButton.onClick
                , new EventDelegate.Callback(TweetMediaAndText));

            if (!string.IsNullOrEmpty(_lastTweet))
            {
                photoTweetCategoryPopup.tweetText.text = _lastTweet;
            }

            // Shows the contest title followed by a prompt asking for the title to post under.
            photoTweetCategoryPopup.ViewText.text
                = SingletonMonoBehaviour<SNSController>.Instance.contestTitle
                + "投稿時のタイトルを入力してください。";
        }
        else
        {
            //生成
            photoTweetPopup = Instantiate<PhotoTweetPopup>(photoTweetPopupPrefab);

            photoTweetPopup.transform.parent = obj.transform;
            photoTweetPopup.gameObject.transform.localScale = new Vector3(1, 1, 1);
            photoTweetPopup.gameObject.transform.localPosition = new Vector3(0, 0, 0);

            photoTweetPopup.TweetBox.characterLimit = 115 - this.tweetPhrase.Length;

            //コールバックセット
            EventDelegate.Add(photoTweetPopup.CloseButton.onClick, new EventDelegate.Callback(EndPhotoTweetPopup));
            EventDelegate.Add(photoTweetPopup.TweetButton.onClick, new EventDelegate.Callback(TweetMediaAndText));

            if (!string.IsNullOrEmpty(_lastTweet))
            {
                photoTweetPopup.TweetText.text = _lastTweet;
            }
        }
    }

    /// <summary>
    /// The plain photo popup is checked before the category popup. SNSController.EndSNSPopup runs
    /// inside EndPopup and once more at the end, even when neither popup exists.
    /// </summary>
    void EndPhotoTweetPopup()
    {
        if (photoTweetPopup != null)
        {
            if (this.endPopupDelegate != null)
            {
                this.endPopupDelegate("photo");
            }
            _lastTweet = string.Empty;
            _textureTitle = string.Empty;
            EndPopup(photoTweetPopup.gameObject);
        }
        else if (photoTweetCategoryPopup != null)
        {
            if (this.endPopupDelegate != null)
            {
                this.endPopupDelegate("photo");
            }
            _lastTweet = string.Empty;
            _textureTitle = string.Empty;
            EndPopup(photoTweetCategoryPopup.gameObject);
        }
        SingletonMonoBehaviour<SNSController>.Instance.EndSNSPopup();
    }

    /// <summary>
    /// Returns without disabling anything when the contest title is empty. Otherwise the controls
    /// are disabled until a callback or error path enables them again.
    /// </summary>
    public void TweetMediaAndText()
    {
        if (_contestMode)
        {
            if (photoTweetCategoryPopup.contestTitleText.text.Length == 0)
            {
                // タイトルが入力されていない場合は何もしない.
                return;
            }

            photoTweetCategoryPopup.tweetButton.isEnabled = false;
            photoTweetCategoryPopup.closeButton.isEnabled = false;
            photoTweetCategoryPopup.tweetBox.enabled = false;
            photoTweetCategoryPopup.contestTitleBox.enabled = false;
        }
        else
        {
            photoTweetPopup.TweetButton.isEnabled = false;
            photoTweetPopup.CloseButton.isEnabled = false;
            photoTweetPopup.TweetBox.enabled = false;
        }

        // The SNSController instance is created before its screenshot path is read.
        SingletonMonoBehaviour<SNSController>.InitWithPrefab();

        string file_path = SingletonMonoBehaviour<SNSController>.
            Instance.GetScreenShotPath();

        imageBinary = System.IO.File.ReadAllBytes(file_path);

        // 写真をアップロードしてからツイート.
        if (imageBinary != null)
        {
            // Uploads the photo first; PostPhotoTweet goes on to PostTweet once the upload
            // succeeds.
            PostPhotoTweet( imageBinary );
        }
        else
        {
            PostTweet();
        }
    }

    //指定したオブジェクトの下にログイン用のポップを生成する
    void CreateLoginPopup(GameObject obj, WebViewObject webView = null, bool hideChildFlag = false)
    {
        if (hideChildFlag)
        {
            HideWebView(webView);
        }

        //生成
        loginPopup = Instantiate<LoginTwitterAccountPopup>(loginPopupPrefab);
        
        loginPopup.transform.parent = obj.transform;
        loginPopup.gameObject.transform.localScale = new Vector3(1, 1, 1);
        loginPopup.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        
        //コールバックセット
        EventDelegate.Add(loginPopup.CloseButton.onClick, new EventDelegate.Callback(EndLoginPopup));
        EventDelegate.Add(loginPopup.PingGetButton.onClick, new EventDelegate.Callback(GetPinCode));
        EventDelegate.Add(loginPopup.PinInputButton.onClick, new EventDelegate.Callback(InputPinCodeInPopup));
    }

    void EndLoginPopup()
    {
        // Notifies the caller with "loginPopup" before EndPopup clears the delegate.
        if (loginPopup != null)
        {
            if (endPopupDelegate != null)
            {
                endPopupDelegate("loginPopup");
            }
            EndPopup(loginPopup.gameObject);
        }
    }
    

    //アカウント連携モード/ツイートモード/写真付きツイートモードを判断し,適切なモードに戻る
    void InputPinCodeInPopup()
    {
        // The typed PIN and the stored request token are traded for an access token. The callback
        // chosen here decides the next popup: account popup in link mode, photo tweet popup
        // otherwise.
        if (loginPopup != null)
        {
            string inputtedPinCode = loginPopup.PinCode.text;

            if (_linkAccountMode)
            {
                StartCoroutine(Twitter.API.GetAccessToken(
                CONSUMER_KEY,
                CONSUMER_SECRET,
                requestTokenResponse.Token,
                inputtedPinCode,
                InputPinCodeCallbackInLoginMode));
            }
            else
            StartCoroutine(Twitter.API.GetAccessToken(
                CONSUMER_KEY,
                CONSUMER_SECRET,
                requestTokenResponse.Token,
                inputtedPinCode,
                InputPinCodeCallbackInPhotoTweetMode));
        }
    }

    /// <summary>
    /// ツイートモードに戻る.
    /// </summary>
    /// <param name="success"></param>
    /// <param name="response"></param>
    void InputPinCodeCallbackInTweetMode(bool success,
        Twitter.AccessTokenResponse response)
    {
        if (loginPopup != null)
        {
            if (success)
            {
                accessTokenResponse = response;

                CreateTwitterControllerDialog("アカウント連携に成功しました");

                //保存
                SaveUserData(accessTokenResponse);

                //ポップを作る
                CreateTweetPopup(loginPopup.transform.parent.gameObject);

                //ログインポップを消す
                Destroy(loginPopup.gameObject);
            }
            else
            {
                CreateTwitterControllerDialog("PINコードが正しくありません。PINコードを取得しなおしてください。");
            }
        }
        
    }

    /// <summary>
    /// アカウント連携モード
    /// </summary>
    /// <param name="success"></param>
    /// <param name="response"></param>
    void InputPinCodeCallbackInLoginMode(bool success,
        Twitter.AccessTokenResponse response)
    {
        // If the login popup was closed while the exchange was running, the result is dropped and
        // nothing is saved. On success the token is saved, and an account popup replaces the login
        // popup under its parent.
        if ( loginPopup != null )
        {
            if (success)
            {
                accessTokenResponse = response;

                //保存
                SaveUserData(accessTokenResponse);

                CreateTwitterControllerDialog("アカウント連携に成功しました");

                //ポップを作る
                CreateAccountPopup(loginPopup.transform.parent.gameObject);

                //ログインポップを消す
                Destroy(loginPopup.gameObject);
            }
            else
            {
                // The dialog asks the user to get a new PIN.
                CreateTwitterControllerDialog("PINコードが正しくありません。PINコードを取得しなおしてください。");
            }
        }
    }

    /// <summary>
    /// 写真付きツイートモードに戻る
    /// </summary>
    /// <param name="success"></param>
    /// <param name="response"></param>
    void InputPinCodeCallbackInPhotoTweetMode(bool success,
        Twitter.AccessTokenResponse response)
    {
        // Same as the link-mode callback, except that the photo tweet popup, contest or plain,
        // replaces the login popup.
        if (loginPopup != null)
        {
            if (success)
            {
                accessTokenResponse = response;

                //保存
                SaveUserData(accessTokenResponse);

                CreateTwitterControllerDialog("アカウント連携に成功しました");

                //ポップを作る
                CreatePhotoTweetPopup(loginPopup.transform.parent.gameObject);

                //ログインポップを消す
                Destroy(loginPopup.gameObject);
            }
            else
            {
                CreateTwitterControllerDialog("PINコードが正しくありません。PINコードを取得しなおしてください。");
            }
        }
    }

    //指定したオブジェクトの下にアカウント管理用のポップを生成する
    public void CreateAccountPopup(GameObject obj, WebViewObject webView = null, bool hideChildFlag = false)
    {
        // Shows the saved screen name, so it should be called after credentials are stored.
        if (hideChildFlag)
        {
            HideWebView(webView);
        }

        //生成
        accountPopup = Instantiate<TwitterAccountDataPopup>(accountPopupPrefab);

        accountPopup.transform.parent = obj.transform;

        // フレームの前面に表示させます.
        accountPopup.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        accountPopup.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        // A saved screen name of example appears as ID:@example.
        accountPopup.UserIDText.text = "ID:@" + UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME);

        //コールバックセット
        EventDelegate.Add(accountPopup.CloseButton.onClick, new EventDelegate.Callback(EndAccountPopup));
        EventDelegate.Add(accountPopup.LogoutButton.onClick, new EventDelegate.Callback(LogoutAccount));
    }

    void EndAccountPopup()
    {
        // Notifies the caller with "accountPopup" before EndPopup clears the delegate.
        if (accountPopup != null)
        {
            if (endPopupDelegate != null)
            {
                endPopupDelegate("accountPopup");
            }
            EndPopup(accountPopup.gameObject);
        }
    }

    void LogoutAccount()
    {
        // Clears the four saved values and puts a login popup in the account popup's place.
        // endPopupDelegate is kept, so closing that login popup still notifies the caller.
        if (accountPopup != null)
        {
            CreateTwitterControllerDialog("アカウント連携を解除しました。");

            ClearUserData();

            CreateLoginPopup(accountPopup.transform.parent.gameObject);

            Destroy(accountPopup.gameObject);
        }
    }

    //指定したオブジェクトの下にツイートコントローラのダイアログ画面を生成する
    void CreateTwitterControllerDialog(string dialogText = "")
    {
        //生成
        twitterControllerDiarog = Instantiate<TwitterControllerDialog>(twitterControllerDialogPrefab);

        // Always parented to objectRoot. The field is overwritten on each call, so CloseDialog
        // destroys only the most recent dialog.
        twitterControllerDiarog.transform.parent = objectRoot.transform;
        twitterControllerDiarog.gameObject.transform.localScale = new Vector3(1, 1, 1);
        twitterControllerDiarog.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        //文字をセット
        twitterControllerDiarog.DialogText.text = dialogText;

        //コールバックセット
        EventDelegate.Add(twitterControllerDiarog.CloseButton.onClick, new EventDelegate.Callback(CloseDialog));
    }
    //指定したオブジェクトの下にイベントダイアログ画面を生成する
    void CreateTitleAndTextDialog(string[] texts)
    {
        //生成
        titleAndTextPopDialog = Instantiate<TitleAndTextPopDialog>(titleAndTextPopDialogPrefab);

        titleAndTextPopDialog.transform.parent = objectRoot.transform;
        titleAndTextPopDialog.gameObject.transform.localScale = new Vector3(1, 1, 1);
        titleAndTextPopDialog.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        //文字をセット
        titleAndTextPopDialog.TitleText.text = texts[0];
        // Turns each <br> in the body into a line break.
        titleAndTextPopDialog.DialogText.text = texts[1].Replace("<br>", "\n");
        titleAndTextPopDialog.ActiveTitle(true);

        //コールバックセット
        EventDelegate.Add(titleAndTextPopDialog.CloseButton.onClick, new EventDelegate.Callback(CloseDialog));
    }

    /// <summary>
    /// The close button runs the given callback instead of CloseDialog. The title and body are kept
    /// in memoryTexts for that callback to show later.
    /// </summary>
    void CreateDialogSetCallBack(string dialogText, string _titleText, string _text, EventDelegate.Callback _callback)
    {
        //書かれている情報を記憶
        memoryTexts[0] = _titleText;
        memoryTexts[1] = _text;
        
        //生成
        twitterControllerDiarog = Instantiate<TwitterControllerDialog>(twitterControllerDialogPrefab);
        twitterControllerDiarog.transform.parent = objectRoot.transform;
        twitterControllerDiarog.gameObject.transform.localScale = new Vector3(1, 1, 1);
        twitterControllerDiarog.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        //文字をセット
        twitterControllerDiarog.DialogText.text = dialogText;

        //コールバックセット
        EventDelegate.Add(twitterControllerDiarog.CloseButton.onClick, _callback);
        
    }

    /// <summary>
    /// ダイアログボタンを押した時の処理なのだが.
    /// </summary>
    void GetItemDialog()
    {
        //閉じる
        CloseDialog();
        //イベントダイアログ表示
        CreateTitleAndTextDialog(memoryTexts);
    }

    //指定したオブジェクトの下に表示されているダイアログを消す
    void CloseDialog()
    {
        // Unity objects already destroyed compare equal to null, so repeated calls only destroy
        // what is still alive.
        if (twitterControllerDiarog != null)
        {
            Destroy(twitterControllerDiarog.gameObject);
        }

        if (titleAndTextPopDialog != null)
        {
            Destroy(titleAndTextPopDialog.gameObject);
        }
    }

    void ChangeLayer(GameObject obj, string layerName)
    {
        // GetComponentsInChildren includes obj's own Transform, so the root gets the layer as well
        // as its children.
        Transform[] nodes = obj.GetComponentsInChildren<Transform>();
        foreach (Transform node in nodes)
        {
            node.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }

    //コメント取得押された時にリクエストトークンを取得し、リクエストトークンの認証ページを開く
    void GetPinCode()
    {
        // OpenPinURL receives the result and stores the token that the PIN step needs.
        StartCoroutine(Twitter.API.GetRequestToken(CONSUMER_KEY, CONSUMER_SECRET, OpenPinURL));
    }

    //リクエストトークンが取得できたら、pinコードが記載されているページを開く
    void OpenPinURL(bool success, Twitter.RequestTokenResponse response)
    {
        if (success)
        {
            requestTokenResponse = response;
            Twitter.API.OpenAuthorizationPage(response.Token);
        }
        else
        {
            // エラー
            CreateTwitterControllerDialog("PINコードが取得できません.");
        }
    }
    
    /// <summary>
    /// ポップアップを削除する
    /// </summary>
    void EndPopup(GameObject obj)
    {
        // The order matters: SNSController is notified, the delegate and link mode are reset, the
        // popup is destroyed, and last any web view hidden by HideWebView is shown again.
        SingletonMonoBehaviour<SNSController>.Instance.EndSNSPopup();
        endPopupDelegate = null;
        _linkAccountMode = false;

        Destroy(obj);

        if (_hideFlag == true)
        {
            ReturnHideWebView();
        }
    }

    /// <summary>
    /// obj must not be null; the reference is kept so ReturnHideWebView can show it again.
    /// </summary>
    void HideWebView(WebViewObject obj)
    {
        _hideWebViewObject = obj;
        _hideWebViewObject.SetVisibility(false);
        _hideFlag = true;
    }

    void ReturnHideWebView()
    {
        _hideWebViewObject.SetVisibility(true);
        _hideWebViewObject = null;
        _hideFlag = false;
    }

    /// <summary>
    /// PlayerPrefs.GetString returns an empty string for a missing key, so missing and cleared
    /// values both give false.
    /// </summary>
    bool HasUserData()
    {
        bool result = false;
        if (UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_ID) != null
            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_ID) != string.Empty

            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME) != null
            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME) != string.Empty

            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN) != null
            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN) != string.Empty

            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET) != null
            && UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET) != string.Empty
            )
        {
            result = true;
        }

        return result;
    }

    bool HasUserDataKey()
    {
        bool result = false;
        // Checks only that the keys exist, so after ClearUserData this is true while HasUserData
        // is false.
        if (UnityEngine.PlayerPrefs.HasKey(PLAYER_PREFS_TWITTER_USER_ID)
            && UnityEngine.PlayerPrefs.HasKey(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME)
            && UnityEngine.PlayerPrefs.HasKey(PLAYER_PREFS_TWITTER_USER_TOKEN)
            && UnityEngine.PlayerPrefs.HasKey(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET)
            )
        {
            result = true;
        }

        return result;
    }

    public void ClearUserData()
    {
        // Keys are kept with empty values instead of being deleted, which keeps Init from treating
        // the next run as a first run.
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_ID, string.Empty);
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME, string.Empty);
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_TOKEN, string.Empty);
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET, string.Empty);
    }

    void SaveUserData(Twitter.AccessTokenResponse userData)
    {
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_ID, userData.UserId);
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME, userData.ScreenName);
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_TOKEN, userData.Token);
        UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET, userData.TokenSecret);
    }

    /// <summary>
    /// Builds a new token object from PlayerPrefs on each call; the result is true only when all
    /// four values are non-empty.
    /// </summary>
    bool LoadUserData()
    {
        bool result = false;

        accessTokenResponse = new Twitter.AccessTokenResponse();

        accessTokenResponse.UserId = UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_ID);
        accessTokenResponse.ScreenName = UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME);
        accessTokenResponse.Token = UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN);
        accessTokenResponse.TokenSecret = UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET);

        if (IsNullOrEmptyAccessToken(accessTokenResponse) == false)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns true when any one of the four fields is null or empty.
    /// </summary>
    private bool IsNullOrEmptyAccessToken(Twitter.AccessTokenResponse accessToken)
    {
        bool result = true;
        if (accessToken.UserId != null && accessToken.UserId != string.Empty
            && accessToken.ScreenName != null && accessToken.ScreenName != string.Empty
            && accessToken.Token != null && accessToken.Token != string.Empty
            && accessToken.TokenSecret != null && accessToken.TokenSecret != string.Empty
            )
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Twitter専用のAPI。リクエスト2回目。
    /// 画像も含めた投稿こちらで行う。
    /// </summary>
    private void InterimRecordContestTweetResponse( ResponseBase response_ )
    {
        // The tweet is the saved text, a space and the phrase; "Hi (1)" with phrase "#tag" becomes
        // "Hi （1） #tag" after ASCII parentheses become full-width ones.
        string postText = _lastTweet + " ";
        string postTweetText = postText + _tweetPhrase;

        postTweetText = postTweetText.Replace("(", "（");
        postTweetText = postTweetText.Replace(")", "）");

        interim_record_contest_twitter response
            = response_ as interim_record_contest_twitter;

        // The category popup is destroyed and the caller notified before the outcome is checked,
        // so the popup closes on success and on failure.
        Destroy(photoTweetCategoryPopup.gameObject);
        endPopupDelegate("PhotoTweetCategoryPopup");

        if (response_.error.error_code != 0
            && !string.IsNullOrEmpty(response_.error.error_message))
        {
            // 失敗したので再度入力できるようにしておく.
            CreateTwitterControllerDialog( "投稿エラーが発生しました。" );
            uploadMediaID = string.Empty;
            _lastTweet = string.Empty;
            _textureTitle = string.Empty;
            twitterPostDataID = -1;
            twitterDataID = -1;
        }
        // 正常に終了したので、twitter投稿処理を行う.
        else if (response.contest_data_id != -1)
        {
            twitterPostDataID = response.contest_data_id;
            twitterDataID = response.twitter_data_id;
            StartCoroutine(Twitter.API.PostTweet(
                postTweetText,
                uploadMediaID,
                CONSUMER_KEY,
                CONSUMER_SECRET,
                accessTokenResponse,
                ContestTweetCallback));
        }
        else
        {
            CreateTwitterControllerDialog( "ID:" + response.contest_data_id + "は、不正です。" );
            uploadMediaID = string.Empty;
        }

        ApiManager.RemoveResponseListener<interim_record_contest_twitter>(InterimRecordContestTweetResponse);
    }

    /// <summary>
    /// Twitter専用のAPI。リクエスト2回目。
    /// 画像も含めた投稿こちらで行う。
    /// </summary>
    private void InterimRecordTweetResponse( ResponseBase response_ )
    {
        string postText = _lastTweet + " ";
        string postTweetText = postText + _tweetPhrase;

        postTweetText = postTweetText.Replace("(", "（");
        postTweetText = postTweetText.Replace(")", "）");

        interim_record_twitter response
            = response_ as interim_record_twitter;

        // On failure the popup controls are enabled again so the user can retry; the popup itself
        // stays open.
        if (response_.error.error_code != 0
            && !string.IsNullOrEmpty(response_.error.error_message))
        {
            // 失敗したので再度入力できるようにしておく.
            if (_contestMode)
            {
                photoTweetCategoryPopup.tweetButton.isEnabled = true;
                photoTweetCategoryPopup.closeButton.isEnabled = true;
                photoTweetCategoryPopup.tweetBox.enabled = true;
                photoTweetCategoryPopup.contestTitleBox.enabled = true;
            }
            else
            {
                photoTweetPopup.TweetButton.isEnabled = true;
                photoTweetPopup.CloseButton.isEnabled = true;
                photoTweetPopup.TweetBox.enabled = true;
            }
            CreateTwitterControllerDialog( "投稿エラーが発生しました。" );
            uploadMediaID = string.Empty;
        }
        // 正常に終了したので、twitter投稿処理を行う.
        else if ( response.twitter_data_id != -1 )
        {
            twitterPostDataID = response.twitter_data_id;
            twitterDataID = response.twitter_data_id;
            StartCoroutine( Twitter.API.PostTweet(
                postTweetText,
                uploadMediaID,
                CONSUMER_KEY,
                CONSUMER_SECRET,
                accessTokenResponse,
                TweetCallback ) );
        }
        else
        {
            // 失敗したので再度入力できるようにしておく.
            if (_contestMode)
            {
                photoTweetCategoryPopup.tweetButton.isEnabled = true;
                photoTweetCategoryPopup.closeButton.isEnabled = true;
                photoTweetCategoryPopup.tweetBox.enabled = true;
                photoTweetCategoryPopup.contestTitleBox.enabled = true;
            }
            else
            {
                photoTweetPopup.TweetButton.isEnabled = true;
                photoTweetPopup.CloseButton.isEnabled = true;
                photoTweetPopup.TweetBox.enabled = true;
            }
            CreateTwitterControllerDialog( "ID:" + response.twitter_data_id + "は、不正です。" );
            uploadMediaID = string.Empty;
        }

        ApiManager.RemoveResponseListener<interim_record_twitter>(InterimRecordTweetResponse);
    }

    /// <summary>
    /// Runs only after a failed record, so a successful cancel still tells the user the post
    /// failed, and a failed cancel is only logged.
    /// </summary>
    void CancelRecordContestTweetResponse( ResponseBase response_ )
    {
        cancel_record_contest_twitter response
            = response_ as cancel_record_contest_twitter;

        if ( response_.error.error_code != 0
            && !string.IsNullOrEmpty(response_.error.error_message))
        {
            Debug.Log( "データベースのセットに失敗しました。" );
        }
        else
        {
            CreateTwitterControllerDialog( "投稿に失敗しました。" );
        }

        SingletonMonoBehaviour<SNSController>.Instance.EndSNSPopup();

        ApiManager.RemoveResponseListener<cancel_record_contest_twitter>(CancelRecordContestTweetResponse);
    }

    /// <summary>
    /// Same as the contest cancel handler, for the tweet-only record.
    /// </summary>
    void CancelRecordTweetResponse( ResponseBase response_ )
    {
        cancel_record_twitter response
            = response_ as cancel_record_twitter;

        if ( response_.error.error_code != 0
            && !string.IsNullOrEmpty(response_.error.error_message))
        {
            Debug.Log( "データベースのセットに失敗しました。" );
        }
        else
        {
            CreateTwitterControllerDialog( "投稿に失敗しました。" );
        }

        SingletonMonoBehaviour<SNSController>.Instance.EndSNSPopup();

        ApiManager.RemoveResponseListener<cancel_record_twitter>(CancelRecordTweetResponse);
    }

    /// <summary>
    /// On error the server entry is cancelled with both ids. On success the cached screenshot is
    /// deleted, the photo popup closes and a completion dialog appears; a present swaps in a dialog
    /// whose close button opens the present details.
    /// </summary>
    void RecordContestTweetResponse( ResponseBase response_ )
    {
        record_contest_twitter response
            = response_ as record_contest_twitter;

        if ( response_.error.error_code != 0
            && !string.IsNullOrEmpty(response_.error.error_message))
        {
            Dictionary<string, object> send_param = new Dictionary<string, object>();
            send_param.Add("contest_data_id", twitterPostDataID);
            send_param.Add("twitter_data_id", twitterDataID);
            UnityAction<ResponseBase> respAction = this.CancelRecordContestTweetResponse;
            ApiManager.AddResponseListener<cancel_record_contest_twitter>(respAction);
            ApiManager.StartRequest<cancel_record_contest_twitter>(send_param);
        }
        else
        {
            // キャッシュの画像を削除する.
            SingletonMonoBehaviour<SNSController>.InitWithPrefab();

            string file_path = SingletonMonoBehaviour<SNSController>.
                Instance.GetScreenShotPath();

            if (System.IO.File.Exists(file_path))
            {
                // ファイルが存在したら削除する.
                System.IO.File.Delete(file_path);
            }

            EndPhotoTweetPopup();
            if (response.is_send_present == 1)
            {
                CreateDialogSetCallBack("投稿が完了しました。", response.present_title, response.present_explain, new EventDelegate.Callback(GetItemDialog));
            }
            else
            {
                CreateTwitterControllerDialog("投稿が完了しました。");
            }
        }

        // Cached text and ids are reset on both paths, so the next post starts from -1.
        _lastTweet = string.Empty;
        _textureTitle = string.Empty;
        twitterPostDataID = -1;
        twitterDataID = -1;

        ApiManager.RemoveResponseListener<record_contest_twitter>(RecordContestTweetResponse);
    }

    /// <summary>
    /// SNSController's confirmation popup is removed and cached values reset before the outcome is
    /// checked. Unlike the other handlers, either a non-zero code or a non-empty message counts as
    /// failure here.
    /// </summary>
    void RecordContestResponse(ResponseBase response_)
    {
        // 投稿確認ポップアップを削除する.
        SingletonMonoBehaviour<SNSController>.Instance.
            endSNSDelegate("ContestCategorySelectPostPopup");
        Destroy(SingletonMonoBehaviour<SNSController>.Instance.
            _contestCategorySelectPostPopup.gameObject);

        // キャッシュにいれていた情報をリセットしておく.
        _lastTweet = string.Empty;
        _textureTitle = string.Empty;
        twitterPostDataID = -1;
        twitterDataID = -1;

        record_contest response
            = response_ as record_contest;

        if (response_.error.error_code != 0
            || !string.IsNullOrEmpty(response_.error.error_message))
        {
            Debug.LogError("error record_contest");
            SingletonMonoBehaviour<SNSController>.Instance.EndSNSPopup();
        }
        else
        {
            // キャッシュの画像を削除する.
            SingletonMonoBehaviour<SNSController>.InitWithPrefab();

            string file_path = SingletonMonoBehaviour<SNSController>.
                Instance.GetScreenShotPath();

            // The screenshot file is deleted only after a successful record, so a failed
            // submission keeps the image.
            if (System.IO.File.Exists(file_path))
            {
                // ファイルが存在したら削除する.
                System.IO.File.Delete(file_path);
            }

            EndPhotoTweetPopup();
            if (response.is_send_present == 1)
            {
                CreateDialogSetCallBack("コンテストに投稿が完了しました。", response.present_title, response.present_explain, new EventDelegate.Callback(GetItemDialog));
            }
            else
            {
                CreateTwitterControllerDialog("コンテストに投稿が完了しました。");
            }
        }

        ApiManager.RemoveResponseListener<record_contest>(RecordContestResponse);
    }

    /// <summary>
    /// Either a non-zero code or a message counts as failure; the photo popup is then closed and
    /// the server entry cancelled using twitterDataID.
    /// </summary>
    void RecordTweetResponse( ResponseBase response_ )
    {
        record_twitter response
            = response_ as record_twitter;

        if ( response_.error.error_code != 0
            || !string.IsNullOrEmpty(response_.error.error_message))
        {
            Destroy(photoTweetPopup.gameObject);
            endPopupDelegate("PhotoTweetPopup");
            Dictionary<string, object> send_param = new Dictionary<string, object>();
            send_param.Add("twitter_data_id", twitterDataID);
            UnityAction<ResponseBase> respAction = this.CancelRecordTweetResponse;
            ApiManager.AddResponseListener<cancel_record_twitter>(respAction);
            ApiManager.StartRequest<cancel_record_twitter>(send_param);
        }
        else
        {
            // キャッシュの画像を削除する.
            SingletonMonoBehaviour<SNSController>.InitWithPrefab();

            string file_path = SingletonMonoBehaviour<SNSController>.
                Instance.GetScreenShotPath();

            // The screenshot is deleted only on success, and the photo popup closes before the
            // completion dialog appears.
            if (System.IO.File.Exists(file_path))
            {
                // ファイルが存在したら削除する.
                System.IO.File.Delete(file_path);
            }

            EndPhotoTweetPopup();
            CreateTwitterControllerDialog("投稿が完了しました。");
        }

        _lastTweet = string.Empty;
        _textureTitle = string.Empty;
        twitterPostDataID = -1;
        twitterDataID = -1;

        ApiManager.RemoveResponseListener<record_twitter>(RecordTweetResponse);
    }

    private static readonly string apiURL_saveTweet
        = "/api/sns/twitter/save_tweet";

    /// <summary>
    /// Values start at 1, so a field left at 0 matches no member and reaches the Unknown PostMode
    /// branch of PostTweet when credentials are saved.
    /// </summary>
    public enum PostMode
    {
        onlySNS = 1,
        onlyContest,
        ContestSNS
    }
}
