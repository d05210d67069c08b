using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FenvaTo
{
  /// <summary>
  /// Gundam aw mission のゲーム設定ユーティリティクラス
  /// </summary>
  public static class GameConfig
  {
    
    /// <summary>
    /// プラットホーム文字列
    /// </summary>
    public const string PLATFORM_STR = 
#if UNITY_EDITOR
      "Editor";
#elif UNITY_STANDALONE_WIN
      "Win";
#elif UNITY_STANDALONE_OSX
      "OSX";
#elif UNITY_WEBPLAYER
      "Webplayer";
#elif UNITY_WII
      "Wii";
#elif UNITY_IPHONE
      "iOS";
#elif UNITY_IOS
      "iOS";
#elif UNITY_IOS_NATIVE
      "iOS_Native";
#elif UNITY_ANDROID
      "Android";
#elif UNITY_PS3
      "PS3";
#elif UNITY_XBOX360
      "XBOX360";
#else 
      "NoPlatform";
#endif

    /// <summary>
    /// 実際のサーバードメイン
    /// </summary>
    [SerializeField]
    private static string m_serverDomain = "https://api.game-server.example";
    /// <summary>
    /// 起動時に実行するアクション (JSON); empty or "none" when nothing is queued.
    /// </summary>
    public static string exec_symbolic;

    /// <summary>
    /// サーバードメイン
    /// </summary>
    public static string ServerDomain
    {
      get { return m_serverDomain; }
      set {
        m_serverDomain = value;
      }
    }

    /// <summary>
    /// ユーザー使用のUnityバージョン
    /// ユーザーのAssetBundleを取得するときに使う
    /// nullならApplication.unityVersionを返す。
    /// メンテナンスシーン時に使われる
    /// </summary>
    private static string _UserUnityVersion;
    public static string UserUnityVersion {
      get { return _UserUnityVersion; }
      set {
        _UserUnityVersion = value;
        if (string.IsNullOrEmpty(_UserUnityVersion)) {
          _UserUnityVersion = Application.unityVersion;
        }
        UNITY_SHORT_VERSION = Regex.Match(_UserUnityVersion, @"^(\d+\.\d+)").Groups[1].Value;
      }
    }
    
    private static string _AssetBaseDir;
    public static string AssetBaseDir {
      get { return _AssetBaseDir; }
      set { _AssetBaseDir = value; }
    }

    /// <summary>
    /// アセットが保存されているドメイン
    /// </summary>
    [SerializeField]
    private static string _AssetBundleDomain = "http://assets.game-server.example";
    public static string AssetBundleDomain
    {
      get { return _AssetBundleDomain; }
      set {
        _AssetBundleDomain = value;

        _AssetHome = _AssetBundleDomain + "/unity/";
        if(!string.IsNullOrEmpty(UAB_VER)) {
          _AssetHome += UAB_VER + "/";
        }
        if(!string.IsNullOrEmpty(_AssetBaseDir)) {
          _AssetHome += _AssetBaseDir + "/";
        }
        _AssetHome += "Bundle/";
        _AssetHome += "Android/";
      }
    }
    private static string _AssetHome;
    public static string AssetHome {
      get {
        return _AssetHome;
      }
    }

    private static string UabVer = "20010519";
    public static string UAB_VER {
      get
      {
        return UabVer;
      }
      set
      {
        UabVer = value.Trim(new char[]{'/'});
      }
    }

    private static string ImgVer = "20010519/";
    public static string IMG_VER {
      get
      {
        return ImgVer;
      }
      set
      {
        ImgVer = value;
      }
    }

    public static string AudioAssetHome {
      get {
        return string.Format("{0}Sound/", AssetHome);
      }
    }

    public static string SoundAssetHome {
      get {
        return AssetHome;
      }
    }

    public static void Init()
    {
      _UserUnityVersion = Application.unityVersion;
      UNITY_SHORT_VERSION = Regex.Match(UserUnityVersion, @"^(\d+\.\d+)").Groups[1].Value;

      if(string.IsNullOrEmpty(_AssetBaseDir)) {
        _AssetBaseDir = string.Join("/", UNITY_SHORT_VERSION.Split(new char[]{'.'}));
        Debug.LogWarning(string.Format("some how _AssetBaseDir is null.  Setting _AssetBaseDir to [{0}]", _AssetBaseDir));
        AssetBundleDomain = _AssetBundleDomain;
      }
    }

    /// <summary>
    /// 開発環境設定
    /// </summary>
    /// <param name="serverDomain">server domain.</param>
    public static void SetDevelopEnviroment(string serverDomain)
    {
      ServerDomain = serverDomain;
      AssetBundleDomain = "http://dev-assets.game-server.example";
      WebViewController.Host = serverDomain;
    }

    public static void SetHttpsEnviroment(string serverDomain)
    {
      ServerDomain = serverDomain;
      WebViewController.Host = serverDomain;
    }

    /// <summary>
    /// 開発サーバー用のドメイン設定
    /// </summary>
    /// <param name="serverDomain">server domain.</param>
    public static void SetDevelopServer(string serverDomain)
    {
      ServerDomain = serverDomain;
      AssetBundleDomain = "http://dev-assets.game-server.example";
      WebViewController.Host = serverDomain;
    }
    
    /// <summary>
    /// 開発サーバ用のアセットパス
    /// 例: static/domgears/asset
    /// </summary>
    /// <param name="assetDomain">asset domain.</param>
    public static void SetDevelopAssetServer(string assetDomain)
    {
      AssetBundleDomain = assetDomain;
    }

    /// <summary>
    /// サーバ、クライアント間通信のkey以外で使用する
    /// タイムゾーン情報
    /// </summary>
    public static TimeZoneInfo DEFAULT_TIMEZONEINFO
      = TimeZoneInfo.CreateCustomTimeZone("Asia/Tokyo", new TimeSpan(9,0,0), @"(GMT+09:00) Asia/Tokyo", "Asia/Tokyo");

    /// <summary>
    /// UnityEngine.Applicationのバージョン
    /// </summary>
    public static string UNITY_SHORT_VERSION;

    /// <summary>
    /// バトルmetaデータをキャッシュするかどうか
    /// ※キャッシュしていない動作が確認できていないので, TRUEで動作させています
    /// </summary>
    public static readonly bool CACHE_BATTLE_META = true;

    /// <summary>
    /// バトル背景や汎用攻撃エフェクトなどのゲームオブジェクトをキャッシュするかどうか
    /// ※キャッシュしていない動作が確認できていないので, TRUEで動作させています
    /// </summary>
    public static readonly bool CACHE_BATTLE_GAMEOBJECT = true;

		public const string KEY_APPLICATION_TARGET_FRAME_RATE = "Application.targetFrameRate";
    public const int VALUE_APPLICATION_FPS_HIGH = 60;
    public const int VALUE_APPLICATION_FPS_NORMAL = 30;
    public const int VALUE_APPLICATION_FPS_LOW = 20;
    public const string KEY_QUALITY_SETTING = "QualitySettings";
    public const string VALUE_QUALITY_SETTING_NORMAL = "GAW Normal";
    public const string VALUE_QUALITY_SETTING_HIGH = "GAW High";

    /// <summary>
    /// HTTPタイムアウトミリ秒(送)
    /// </summary>
    public const int HTTP_SEND_TIMEOUT_MILLISECONDS = 30000;
    /// <summary>
    /// HTTPタイムアウトミリ秒(受)
    /// </summary>
    public const int HTTP_RECEIVE_TIMEOUT_MILLISECONDS = 30000;

    /// <summary>
    /// Prefabのベースパス
    /// </summary>
    public const string PREFAB_BASE_PATH = "Prefabs/Common/";
    /// <summary>
    /// ダイアログPrefabのベースパス
    /// </summary>
    public const string DIALOG_PREFAB_BASE_PATH = "Prefabs/Common/Dialogs/";

    /// <summary>
    /// アセットバージョン文字列
    /// アセットの仕様が変わり、再ダウンロードしてほしい場合にインクリメントする。
    /// </summary>
    public const string ASSET_BUNDLE_CODE_VERSION = "1";
    
    /// <summary>
    /// マイページのキャッシュキー
    /// </summary>
    public const string API_MYPAGE = "/api/user/index";
    
    /// <summary>
    /// ログイン時のマイページのキャッシュキー
    /// </summary>
    public const string API_STUB_MYPAGE = "/api/stub/user/index";
    
    /// <summary>
    /// ログインボーナスのキャッシュキー
    /// </summary>
    public const string API_LOGIN_BONUS = "/api/user/login_bonus";
    
    /// <summary>
    /// ログイン時のログインボーナスのキャッシュキー
    /// </summary>
    public const string API_STUB_LOGIN_BONUS = "/api/stub/user/login_bonus";
    
    /// <summary>
    /// スペシャルログインボーナスのキャッシュキー
    /// </summary>
    public const string API_SPECIAL_LOGIN_BONUS = "/api/user/limited_login_bonus";

    /// <summary>
    /// ログイン時のスペシャルログインボーナスのキャッシュキー
    /// </summary>
    public const string API_STUB_SPECIAL_LOGIN_BONUS = "/api/user/limited_login_bonus/1/3";
    
    /// <summary>
    /// マイページ画像のキャッシュキー
    /// </summary>
    public const string API_MYPAGE_MSIMAGE = "/img_gundam/card/leader_2/";
    
    /// <summary>
    /// マイページ画像のキャッシュキー
    /// </summary>
    public const string API_MYPAGE_PILOTIMAGE = "/img_gundam/card/gasha/";
    
    /// <summary>
    /// ドック_ミッション のキャッシュキー
    /// </summary>
    public const string API_DOCK_MISSION = "/api/dock/mission";
    
    /// <summary>
    /// ドック_ミッション のキャッシュキー (ログイン時のADVで呼ぶ分のキャッシュ)
    /// </summary>
    public const string API_STUB_DOCK_MISSION = "/api/stub/dock/mission";
    
    /// <summary>
    /// ドック_モビルスーツ詳細 のキャッシュキー (参照のみ、変更はAPI_DOCK_INDEXを削除する必要あり)
    /// </summary>
    public const string API_UNIT = "/api/unit";
    
    /// <summary>
    /// ドック_モビルスーツ分解、パイロットスキル合体 のキャッシュキー ( Clear部分を入れ替えてください )
    /// </summary>
    public const string API_DOCK_MIX_PILOT = "/api/unit/mix_pilot";
    
    /// <summary>
    /// ドック_モビルスーツ合体 のキャッシュキー ( Clear部分を入れ替えてください )
    /// </summary>
    public const string API_DOCK_MIX_MS = "/api/unit/mix_ms";
    
    /// <summary>
    /// ドック_モビルスーツ覚醒 のキャッシュキー ( Clear部分を入れ替えてください )
    /// </summary>
    public const string API_DOCK_AWAKE_MS = "/api/unit/awake";
    /// <summary>
    /// ドック のキャッシュキー
    /// </summary>
    public const string API_DOCK = "/api/dock";
    
    /// <summary>
    /// ショップエンドポイントAPIパス
    /// </summary>
    public const string SHOP_API_PATH = "/api/gp/android/getgplist";

    public const string PAYMENT_VERIFY_API_PATH = "/api/gp/android/checkPayment";
    
    /// <summary>
    /// 生年月日登録APIパス
    /// </summary>
    public const string REGISTER_BIRTHDAY = "/api/gp/setBirthday";
    
    /// <summary>
    /// チュートリアルのPlayerPrefsキー群
    /// </summary>
    public const string KEY_DOCK_LIST_TUTO = "Dock_List_Tutorial";
    /// <summary>
    /// チュートリアルのPlayerPrefsキー群
    /// </summary>
    public const string KEY_DOCK_SALE_TUTO = "Dock_Sale_Tutorial";
    /// <summary>
    /// チュートリアルのPlayerPrefsキー群
    /// </summary>
    public const string KEY_DOCK_PILOT_SALE_TUTO = "Dock_PilotSale_Tutorial";
    /// <summary>
    /// チュートリアルのPlayerPrefsキー群
    /// </summary>
    public const string KEY_DOCK_MISSION_PARTY_TUTO = "Dock_MissionParty_Tutorial";
    /// <summary>
    /// チュートリアルのPlayerPrefsキー群
    /// </summary>
    public const string KEY_DOCK_PARTY_TUTO = "Dock_Party_Tutorial";
    /// <summary>
    /// チュートリアルのPlayerPrefsキー群
    /// </summary>
    public const string KEY_DOCK_MIXLIST_TUTO = "Dock_MixList_Tutorial";
    
    /// <summary>
    /// 共通ダイアログの時刻表示
    /// </summary>
    public const string FORMAT_COMMON_TIME = "{0:D2}:{1:D2}:{2:D2}";
    
    /// <summary>
    /// レイド_挑戦ボタン表示用時刻
    /// </summary>
    public const string FORMAT_RAID_TIME_REST = "{0:D2}:{1:D2}:{2:D2}";
    
    //
    // Webview 関連の定数定義
    //
    /// <summary>
    /// 横幅
    /// </summary>
    public const int TARGET_WIDTH  = 640;
    /// <summary>
    /// 縦幅
    /// </summary>
    public const int TARGET_HEIGHT = 1136;
    
    /// <summary>
    /// webviewの上辺からのマージン
    /// </summary>
    public const int WEBVIEW_TOP_MARGIN = 170;
    /// <summary>
    /// webviewの下辺からのマージン
    /// </summary>
    public const int WEBVIEW_BOTTOM_MARGIN = 110;

    /// <summary>
    /// 基準日時
    /// </summary>
    public static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0); 
  }  
}
